/*
 * Adds a symmetric cipher layer, in CBC mode with PKCS7 padding, to a chain of CryptoHandlerBase
 * handlers. Encrypt applies this cipher first and then hands the result to base.Encrypt. Decrypt
 * lets base.Decrypt run first and deciphers its output, so layers come off in the reverse order
 * they went on. Key and IV must match on both sides, and GenerateKey can fill both.
 */
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using Simulate3DPlayer.ICore;
namespace Simulate3DPlayer.Crypto
{
    /// <summary>
    /// 对称加密处理器
    /// </summary>
    public class SymmHandler : CryptoHandlerBase
    {
        #region 构造函数

        /// <summary>
        /// The given handler goes to the base class as the next layer in the chain.
        /// </summary>
        public SymmHandler(CryptoHandlerBase provider)
            : base(provider)
        {
            Trace.WriteLine("SymmHandler构造");
        }

        public SymmHandler()
        {
            Trace.WriteLine("SymmHandler构造");
        }

        #endregion
        #region 属性
        public SymmetricAlgorithmType AlgorithmType
        {
            get;
            set;
        }
        public byte[] Key
        {
            get;
            set;
        }

        public byte[] IV
        {
            get;
            set;
        }
        #endregion
        #region 方式
        /// <summary>
        /// 生成密匙
        /// </summary>
        public virtual void GenerateKey()
        {
            SymmetricAlgorithm provider = CryptographyHelper.GetSymmetricAlgorithmProvider(AlgorithmType);
            // The key size is the provider's default for AlgorithmType. The IV is read from the
            // same provider, which creates a random one when none has been set.
            provider.GenerateKey();
            Key = provider.Key;
            IV = provider.IV;
        }
        #endregion
        #region 解密
        public override Stream Decrypt(Stream inputStream)
        {
            if (inputStream == null)
            {
                return null;
            }
            Stream innerStream = base.Decrypt(inputStream);
            // A null from the inner layer stops here rather than being passed to the cipher.
            if (innerStream == null)
            {
                return null;
            }
            return CryptographyHelper.SymmetricDecrypt(innerStream, AlgorithmType, Key, IV, CipherMode.CBC, PaddingMode.PKCS7);
        }
        #endregion
        #region 加密
        public override Stream Encrypt(Stream inputStream)
        {
            return base.Encrypt(CryptographyHelper.SymmetricEncrypt(inputStream, AlgorithmType, Key, IV, CipherMode.CBC, PaddingMode.PKCS7));
        }
        #endregion
    }
}
