/*
 * Static stream and byte helpers for the crypto handlers. They cover RSA encryption split into
 * key-sized blocks, symmetric encryption and decryption through CryptoStream, a repeating
 * four-byte XOR keyed by a hash of a string, and MD5 or SHA1 hex digests of files. The RSA,
 * symmetric and XOR stream methods read the whole input and close the caller's input stream, so it
 * cannot be reused afterwards. The symmetric and XOR methods leave their output rewound to
 * position 0. Every symmetric method picks its algorithm through GetSymmetricAlgorithmProvider and
 * sets key, IV, mode and padding before creating the transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;

namespace Simulate3DPlayer.Crypto
{
    public static class CryptographyHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream RSAEncrypt(Stream inputStream, string publicKey)
        {
            // 创建RSA加密对象
            System.Security.Cryptography.RSACryptoServiceProvider crypto = new System.Security.Cryptography.RSACryptoServiceProvider();
            // 导入公钥
            crypto.FromXmlString(publicKey);
            // 执行加密
            BufferedStream bufStream = new BufferedStream(inputStream);
            // The whole input is buffered in memory first, since RSABlocks works on one array.
            MemoryTributary mem = new MemoryTributary();
            bufStream.CopyTo(mem);

            // 11 bytes of each block are left for PKCS#1 v1.5 padding (the false argument), so a
            // 1024-bit key takes 117-byte plaintext blocks and turns each into 128 bytes.
            byte[] cryptoBytes = RSABlocks(mem.ToArray(), crypto.KeySize / 8 - 11, block => crypto.Encrypt(block, false));

            mem.Close();
            bufStream.Close();
            // The caller's stream is closed here; the result is a new stream over the joined
            // ciphertext blocks.
            inputStream.Close();

            crypto.Clear();

            return new MemoryTributary(cryptoBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream RSADecrypt(Stream inputStream, string privateKey)
        {
            // 创建RSA解密对象
            System.Security.Cryptography.RSACryptoServiceProvider crypto = new System.Security.Cryptography.RSACryptoServiceProvider();
            // 导入密钥
            crypto.FromXmlString(privateKey);
            // Decryption cuts the ciphertext into whole key-sized blocks (128 bytes for a 1024-bit
            // key), matching what RSAEncrypt emits per block, so the input must be a run of full
            // blocks made with the matching public key.
            BufferedStream bufStream = new BufferedStream(inputStream);
            MemoryTributary mem = new MemoryTributary();
            bufStream.CopyTo(mem);

            // 执行解密
            byte[] cryptoBytes = RSABlocks(mem.ToArray(), crypto.KeySize / 8, block => crypto.Decrypt(block, false));

            mem.Close();
            bufStream.Close();
            inputStream.Close();

            crypto.Clear();

            return new MemoryTributary(cryptoBytes);
        }

        // RSA takes one block at a time, so the data goes through in blocks of blockSize bytes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] RSABlocks(byte[] data, int blockSize, Func<byte[], byte[]> transform)
        {
            MemoryTributary output = new MemoryTributary();
            int offset = 0;
            // The do-while runs the transform at least once, so empty data still goes through as
            // one zero-length block.
            do
            {
                // Min trims the last block: 300 bytes in 117-byte blocks give offsets 0, 117 and
                // 234 and sizes 117, 117 and 66, so the result is 384 bytes.
                byte[] block = new byte[Math.Min(blockSize, data.Length - offset)];
                Array.Copy(data, offset, block, 0, block.Length);
                CopyTo(transform(block), output);
                // Stepping by the full blockSize ends the loop right after the short last block.
                offset += blockSize;
            } while (offset < data.Length);

            return output.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SymmetricAlgorithm GetSymmetricAlgorithmProvider(SymmetricAlgorithmType algo)
        {
            // Values not matched by the switch return null.
            SymmetricAlgorithm symAlgorithm = null;
            switch (algo)
            {
                case SymmetricAlgorithmType.RC2:
                    symAlgorithm = System.Security.Cryptography.RC2.Create();
                    break;
                case SymmetricAlgorithmType.Rijndael:
                    symAlgorithm = System.Security.Cryptography.Rijndael.Create();
                    break;
                case SymmetricAlgorithmType.DES:
                    symAlgorithm = System.Security.Cryptography.DES.Create();
                    break;
                case SymmetricAlgorithmType.TripleDES:
                    symAlgorithm = System.Security.Cryptography.TripleDES.Create();
                    break;
            }

            return symAlgorithm;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream SymmetricEncrypt(Stream inputStream, SymmetricAlgorithmType algType, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cipherMode = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode paddingMode = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            System.Security.Cryptography.SymmetricAlgorithm symAlgorithm = GetSymmetricAlgorithmProvider(algType);

            // Key and IV lengths must suit the chosen algorithm, or these setters throw.
            symAlgorithm.Key = key;
            symAlgorithm.IV = iv;
            symAlgorithm.Mode = cipherMode;
            symAlgorithm.Padding = paddingMode;

            MemoryTributary outStream = new MemoryTributary();
            System.Security.Cryptography.CryptoStream encMemStream = new System.Security.Cryptography.CryptoStream(outStream, symAlgorithm.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);

            CopyTo(inputStream, encMemStream);
            // The input is closed once it has been fully written into the encryptor.
            inputStream.Close();

            // FlushFinalBlock writes the padded last block; without it the output would lack its
            // final bytes. Closing the CryptoStream would also close outStream, which is returned.
            encMemStream.FlushFinalBlock();
            // Rewinding lets the caller read the ciphertext from the start.
            outStream.Seek(0, SeekOrigin.Begin);

            return outStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SymmetricEncrypt2(Stream inputStream, Stream outputStream, SymmetricAlgorithmType algType, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cipherMode = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode paddingMode = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            System.Security.Cryptography.SymmetricAlgorithm symAlgorithm = GetSymmetricAlgorithmProvider(algType);

            symAlgorithm.Key = key;
            symAlgorithm.IV = iv;
            symAlgorithm.Mode = cipherMode;
            symAlgorithm.Padding = paddingMode;

            // Unlike SymmetricEncrypt, the input is rewound first, so it must be seekable and is
            // encrypted in full whatever its position.
            inputStream.Seek(0, SeekOrigin.Begin);
            System.Security.Cryptography.CryptoStream encMemStream = new System.Security.Cryptography.CryptoStream(outputStream, symAlgorithm.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);

            CopyTo(inputStream, encMemStream);
            inputStream.Close();

            encMemStream.FlushFinalBlock();
            // The caller's output must be seekable; it is left at position 0 for reading.
            outputStream.Seek(0, SeekOrigin.Begin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream SymmetricDecrypt(Stream inputStream, SymmetricAlgorithmType algType, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cipherMode = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode paddingMode = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            System.Security.Cryptography.SymmetricAlgorithm symAlgorithm = GetSymmetricAlgorithmProvider(algType);

            symAlgorithm.Key = key;
            symAlgorithm.IV = iv;
            symAlgorithm.Mode = cipherMode;
            symAlgorithm.Padding = paddingMode;

            MemoryTributary outStream = new MemoryTributary();
            // In Read mode the decryptor pulls ciphertext from inputStream as CopyTo reads, and
            // strips the padding at the end of the data.
            using (System.Security.Cryptography.CryptoStream encMemStream = new System.Security.Cryptography.CryptoStream(inputStream, symAlgorithm.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
            {
                CopyTo(encMemStream, outStream);

                inputStream.Close();
            }

            // Rewound so the caller reads the plaintext from the start.
            outStream.Seek(0, SeekOrigin.Begin);

            return outStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SymmetricDecrypt2(Stream inputStream, Stream outputStream, SymmetricAlgorithmType algType, byte[] key, byte[] iv, int cryptoPostion, int cryptoLength, System.Security.Cryptography.CipherMode cipherMode = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode paddingMode = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            System.Security.Cryptography.SymmetricAlgorithm symAlgorithm = GetSymmetricAlgorithmProvider(algType);

            symAlgorithm.Key = key;
            symAlgorithm.IV = iv;
            symAlgorithm.Mode = cipherMode;
            symAlgorithm.Padding = paddingMode;

            // Only the encrypted part, cryptoLength bytes from cryptoPostion, is decrypted.
            inputStream.Seek(cryptoPostion, SeekOrigin.Begin);
            // With cryptoPostion 16 and cryptoLength 32, only bytes 16 to 47 are decrypted;
            // ReadBytes returns fewer bytes if the stream ends first.
            byte[] cryptoBytes = new BinaryReader(inputStream).ReadBytes(cryptoLength);
            using (System.Security.Cryptography.CryptoStream encMemStream = new System.Security.Cryptography.CryptoStream(new MemoryTributary(cryptoBytes), symAlgorithm.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
            {
                // Plaintext is written at outputStream's current position, then the stream is
                // rewound.
                CopyTo(encMemStream, outputStream);

                inputStream.Close();
            }
            outputStream.Seek(0, SeekOrigin.Begin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyTo(Stream inputStream, Stream outStream)
        {
            // Copies in 4096-byte chunks from the input's current position until Read returns 0;
            // neither stream is flushed or closed.
            int size = 4096;
            byte[] bytes = new byte[size];

            int numBytes = 0;
            while ((numBytes = inputStream.Read(bytes, 0, size)) > 0)
                outStream.Write(bytes, 0, numBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyTo(byte[] inputStream, Stream outStream)
        {
            // Writes the whole array at the output's current position.
            outStream.Write(inputStream, 0, inputStream.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] XorByte(byte[] inputBytes, string key)
        {
            // BitConverter gives the hash's four bytes in machine byte order, and byte i uses
            // keyByte[i % 4], so inputs 0 to 5 use key bytes 0, 1, 2, 3, 0, 1. XOR is its own
            // inverse, so a second call with the same key restores the input.
            byte[] keyByte = BitConverter.GetBytes(StableHashCode(key));

            byte[] output = new byte[inputBytes.Length];
            int postion = 0;
            for (int i = 0; i < inputBytes.Length; i++)
            {
                postion = i % 4;
                output[i] = (byte)(inputBytes[i] ^ keyByte[postion]);
            }

            return output;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream XorStream(Stream inputStream, string key)
        {
            byte[] keyByte = BitConverter.GetBytes(StableHashCode(key));

            MemoryTributary memoryStream = new MemoryTributary();
            long postion = 0;
            // Reads as many bytes as Length reports, starting from the current position, so the
            // stream must support Length and should be at its start.
            for (int i = 0; i < inputStream.Length; i++)
            {
                postion = i % 4;
                memoryStream.WriteByte((byte)(Convert.ToByte(inputStream.ReadByte()) ^ keyByte[postion]));
            }
            inputStream.Close();
            // Rewound so the caller reads the result from the start.
            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;
        }

        // The .NET Framework's 32-bit string hash, written out so that the XOR key is the same on
        // every runtime and bitness.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int StableHashCode(string key)
        {
            int hash1 = (5381 << 16) + 5381;
            int hash2 = hash1;
            // Each step takes four characters as two pairs: hash1 takes chars i and i+1, and hash2
            // takes chars i+2 and i+3. For "abc", hash1 mixes 'a'|'b'<<16 and hash2 mixes 'c'
            // alone.
            for (int i = 0; i < key.Length; i += 4)
            {
                hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ CharPair(key, i);
                if (i + 2 < key.Length)
                    hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ CharPair(key, i + 2);
            }
            // The arithmetic wraps on overflow in the default unchecked context, and the result
            // depends on that wrapping.
            return hash1 + (hash2 * 1566083941);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int CharPair(string key, int index)
        {
            // Packs two UTF-16 chars into one int with the first in the low 16 bits; a missing
            // second char counts as 0.
            return key[index] | ((index + 1 < key.Length ? key[index + 1] : 0) << 16);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MD5File(string fileName)
        {
            return MD5AndSHA1File(fileName, "MD5");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SHA1File(string fileName)
        {
            return MD5AndSHA1File(fileName, "SHA1");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string MD5AndSHA1File(string fileName, string hashType)
        {
            // A missing file yields an empty string rather than an exception.
            if (!File.Exists(fileName))
            {
                return string.Empty;
            }

            // The hash covers the whole file, read from offset 0.
            FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            byte[] hash = ComputeStreamHash(stream, hashType);

            stream.Close();
            return ToHexString(hash);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] ComputeStreamHash(Stream stream, string hashType)
        {
            if (hashType == null)
            {
                throw new ArgumentNullException("hashType");
            }

            System.Security.Cryptography.HashAlgorithm hash;

            // Names are compared case-insensitively, so "md5" or "Sha1" also work; any other name
            // throws.
            if (string.Compare(hashType, "SHA1", true) == 0)
            {
                hash = System.Security.Cryptography.SHA1.Create();
            }
            else if (string.Compare(hashType, "MD5", true) == 0)
            {
                hash = System.Security.Cryptography.MD5.Create();
            }
            else
            {
                //不支持类型
                throw new Exception("hashType只支持MD5，SHA1类型的哈希算法");
            }
            // ComputeHash reads the stream from its current position to the end.
            return hash.ComputeHash(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ToHexString(byte[] hash)
        {
            // Gives uppercase hex without separators; for example, bytes 0A FF become "0AFF".
            return BitConverter.ToString(hash).Replace("-", "");
        }
    }
}
