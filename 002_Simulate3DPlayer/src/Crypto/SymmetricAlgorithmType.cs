/*
 * Lists four symmetric cipher choices, named after .NET cryptography algorithm classes.
 */
namespace Simulate3DPlayer.Crypto
{
    public enum SymmetricAlgorithmType
    {
        RC2,
        Rijndael,
        DES,
        TripleDES
    }
}
