/*
 * Wraps a chained handler with an RSA layer whose keys are held as UTF-8 bytes of RSA XML key
 * strings. Encrypt applies RSA with PublicKey before handing the result to the wrapped provider.
 * Decrypt lets the provider unwrap first and then applies RSA with PrivateKey, so the two layers
 * come off in reverse order. Keys must be set or generated before either call.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Simulate3DPlayer.Crypto
{
    /// <summary>
    /// 非对称加密
    /// </summary>
    public class ASymmHandler : CryptoHandlerBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ASymmHandler(CryptoHandlerBase provider, byte[] publicKey = null, byte[] privateKey = null)
            : base(provider)
        {
            PublicKey = publicKey;
            PrivateKey = privateKey;
            Trace.WriteLine("[ASymmHandler::ASymmHandler]");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ASymmHandler()
        {
            Trace.WriteLine("[ASymmHandler::ASymmHandler]");
        }

        public byte[] PublicKey { get; set; }
        public byte[] PrivateKey { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateKey(bool publicOnly = false)
        {
            //创建加密对象
            System.Security.Cryptography.RSACryptoServiceProvider crypto = new System.Security.Cryptography.RSACryptoServiceProvider();

            // A new provider object makes a fresh key pair. With publicOnly, PrivateKey keeps its
            // old value (or stays null), so it does not belong to the new PublicKey.
            if (!publicOnly)
            {
                PrivateKey = Encoding.UTF8.GetBytes(crypto.ToXmlString(true));
            }

            PublicKey = Encoding.UTF8.GetBytes(crypto.ToXmlString(false));

            crypto.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Stream Decrypt(Stream inputStream)
        {
            if (inputStream == null)
            {
                return null;
            }

            Stream pyaloadStream = base.Decrypt(inputStream);
            // A null from the wrapped provider is passed on as null rather than decrypted.
            if (pyaloadStream == null)
            {
                return null;
            }

            return CryptographyHelper.RSADecrypt(pyaloadStream, Encoding.UTF8.GetString(PrivateKey));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Stream Encrypt(Stream inputStream)
        {
            return base.Encrypt(CryptographyHelper.RSAEncrypt(inputStream, Encoding.UTF8.GetString(PublicKey)));
        }
    }
}
