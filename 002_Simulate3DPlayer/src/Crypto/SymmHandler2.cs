/*
 * Applies the same CBC/PKCS7 symmetric cipher as SymmHandler, but writes directly from one stream
 * to another and stands alone instead of joining a handler chain. Decrypt also passes the Position
 * and Length of the attached SignInfo to CryptographyHelper, so SignInfo must be set before
 * decrypting. Encrypt does not use SignInfo. Key and IV must be the same in both directions.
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
    public class SymmHandler2
    {
        #region 构造函数
        public SymmHandler2()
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


        public ISignInfo SignInfo
        {
            get;
            set;
        }

        /// <summary>
        /// These forward to SignInfo, so reading either one throws NullReferenceException while
        /// SignInfo is null.
        /// </summary>
        private int SignInfo_Pos { get { return SignInfo.Position; } set { SignInfo.Position = value; } }
        private int SignInfo_Len { get { return SignInfo.Length; } set { SignInfo.Length = value; } }


        #endregion


        #region 方式
        /// <summary>
        /// 生成密匙
        /// </summary>
        public virtual void GenerateKey()
        {
            SymmetricAlgorithm provider = CryptographyHelper.GetSymmetricAlgorithmProvider(AlgorithmType);
            provider.GenerateKey();
            Key = provider.Key;
            IV = provider.IV;
        }
        #endregion

        public void Decrypt(Stream inputStream, Stream outputStream)
        {
            
            // Position and Length are read at call time, so changes made to SignInfo after it was
            // assigned are picked up.
            CryptographyHelper.SymmetricDecrypt2(inputStream, outputStream, AlgorithmType, Key, IV, SignInfo_Pos, SignInfo_Len, CipherMode.CBC, PaddingMode.PKCS7);
        }

        //使用AlgorithmType加密
        public void Encrypt(Stream inputStream, Stream outputStream)
        {
           
            // Unlike Decrypt, no position or length is passed here.
            CryptographyHelper.SymmetricEncrypt2(inputStream, outputStream, AlgorithmType, Key, IV, CipherMode.CBC, PaddingMode.PKCS7);
        }
    }
}
