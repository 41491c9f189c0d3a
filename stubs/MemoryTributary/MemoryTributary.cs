// Replacement for MemoryTributary, a memory stream class that no registry serves: the members
// that CryptographyHelper calls, handed on to MemoryStream.
using System.IO;

public class MemoryTributary : MemoryStream
{
    public MemoryTributary()
    {
    }

    public MemoryTributary(byte[] source)
        : base(source)
    {
    }
}
