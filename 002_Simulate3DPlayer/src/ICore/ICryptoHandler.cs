/*
 * Contract that turns one stream into its encrypted or decrypted stream.
 */
using System.IO;

namespace Simulate3DPlayer.ICore
{
    public interface ICryptoHandler
    {
        /// <summary>
        /// Dispose is declared here directly, since the interface does not extend IDisposable.
        /// </summary>
        void Dispose();
        Stream Decrypt(Stream inputMemory);
        Stream Encrypt(Stream inputMemory);
    }
}
