/*
 * Adds a layer to a chain of CryptoHandlerBase handlers by passing data through
 * CryptographyHelper.XorStream with the string held in Key. Encrypt runs XorStream before
 * base.Encrypt, and Decrypt runs base.Decrypt before XorStream. As a result, each side removes the
 * layers in the reverse of the order the other side added them.
 */
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using Simulate3DPlayer.ICore;
namespace Simulate3DPlayer.Crypto
{
    /// <summary>
    /// 异或加密处理器
    /// </summary>
    public class XorHandler : CryptoHandlerBase
    {
        #region 构造函数
        public XorHandler(CryptoHandlerBase provider)
            : base(provider)
        {
            Trace.WriteLine("XORHandler构造");
        }
        public XorHandler() : base() { Trace.WriteLine("XORHandler构造"); }
        #endregion
        #region 解密
        /// <summary>
        /// Backing field for Key; the same string must be set on the encrypting and decrypting
        /// sides.
        /// </summary>
        private string mkey;//解密字串
        
        public override Stream Decrypt(Stream inputStream)
        {
            if (inputStream == null)
            {
                return null;
            }
            Stream innerStream = base.Decrypt(inputStream);
            // A null from the inner layer is returned as it is, so XorStream is never called with
            // null.
            if (innerStream == null)
            {
                return null;
            }
            return CryptographyHelper.XorStream(innerStream,Key);
        }
        #endregion

        #region 加密
        public override Stream Encrypt(Stream inputStream)
        {
            return base.Encrypt(CryptographyHelper.XorStream(inputStream, Key));
        }
        #endregion

        public string Key
        {
            get
            {
                return mkey;
            }
            set
            {
                mkey = value;
            }
        }
    }
}
