/*
 * Contract for decrypting a source file path into a target file path.
 */
namespace Simulate3DPlayer.ICore
{
    public interface ICryptoService
    {
        /// <summary>
        /// Because of params, callers may pass any number of ISignInfo entries, including none.
        /// </summary>
        void Decrypt2(string srcFilePath, string tarFilePath, params ISignInfo[] signInfo);
    }
}
