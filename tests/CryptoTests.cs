/*
 * Checks the Simulate3DPlayer.Crypto handlers through helpers that wrap a byte array in a
 * MemoryStream, run Encrypt or Decrypt and read the resulting stream out. It covers a round trip
 * for each symmetric type, XOR and RSA, handlers nested as providers, SymmHandler2 writing into a
 * span of a larger stream, the file hash helpers, SignInfo serialization and validation, and, by
 * reflection, the launcher's key. The assembly attribute turns off parallel runs for all tests
 * here, since PlayerTests redirects the process-wide Console.Out and CefRuntime keeps static
 * state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Simulate3DPlayer.Crypto;
using Simulate3DPlayer.ICore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CryptoTests
    {
        private static readonly byte[] Plain = Encoding.UTF8.GetBytes("an experiment file of a few dozen bytes");

        private static byte[] Read(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        private static byte[] Encrypt(CryptoHandlerBase handler, byte[] data)
        {
            return Read(handler.Encrypt(new MemoryStream(data)));
        }

        private static byte[] Decrypt(CryptoHandlerBase handler, byte[] data)
        {
            return Read(handler.Decrypt(new MemoryStream(data)));
        }

        /// <summary>
        /// A non-null provider becomes the inner handler, whose encryption runs after this one's,
        /// as the chain test shows.
        /// </summary>
        private static SymmHandler Symm(SymmetricAlgorithmType type, byte[] key, byte[] iv, CryptoHandlerBase provider = null)
        {
            return new SymmHandler(provider) { AlgorithmType = type, Key = key, IV = iv };
        }

        [Fact]
        public void EachHandlerDecryptsWhatItEncrypted()
        {
            foreach (SymmetricAlgorithmType type in Enum.GetValues(typeof(SymmetricAlgorithmType)))
            {
                var symm = new SymmHandler { AlgorithmType = type };
                symm.GenerateKey();
                // Each type gets a freshly generated key; the cipher must differ from the plain
                // bytes and still decrypt back to them.
                byte[] cipher = Encrypt(symm, Plain);
                Assert.NotEqual(Plain, cipher);
                Assert.Equal(Plain, Decrypt(symm, cipher));
            }

            var xor = new XorHandler { Key = "xor key" };
            Assert.NotEqual(Plain, Encrypt(xor, Plain));
            Assert.Equal(Plain, Decrypt(xor, Encrypt(xor, Plain)));

            var rsa = new ASymmHandler();
            rsa.GenerateKey();
            Assert.Equal(Plain, Decrypt(rsa, Encrypt(rsa, Plain)));
            // Longer than one RSA block.
            byte[] longer = Enumerable.Repeat(Plain, 10).SelectMany(bytes => bytes).ToArray();
            // Plain is 39 bytes, so ten copies make 390, which the handler must carry across
            // several blocks both ways.
            Assert.Equal(longer, Decrypt(rsa, Encrypt(rsa, longer)));
        }

        [Fact]
        public void ChainEncryptsOuterFirstAndDecryptsInReverse()
        {
            var symm = new SymmHandler { AlgorithmType = SymmetricAlgorithmType.DES };
            symm.GenerateKey();
            var rsa = new ASymmHandler();
            rsa.GenerateKey();
            // From the inside out: an RSA handler built from rsa's keys, a DES handler with symm's
            // key and IV over it, and XOR keyed "outer" outermost.
            var chain = new XorHandler(Symm(SymmetricAlgorithmType.DES, symm.Key, symm.IV, new ASymmHandler(null, rsa.PublicKey, rsa.PrivateKey))) { Key = "outer" };

            byte[] cipher = Encrypt(chain, Plain);
            // The innermost provider, RSA, ran last: under it lie DES over XOR.
            byte[] byHand = Encrypt(symm, Encrypt(new XorHandler { Key = "outer" }, Plain));
            // DES with the same key and IV gives the same bytes each time, so undoing only the RSA
            // layer must match XOR then DES done by hand.
            Assert.Equal(byHand, Decrypt(rsa, cipher));
            Assert.Equal(Plain, Decrypt(chain, cipher));
        }

        [Fact]
        public void WrongKeyFailsToDecrypt()
        {
            byte[] iv = new byte[16];
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            // The two 32-byte keys, 1 to 32 and 2 to 33, differ in every byte; ThrowsAny also
            // accepts subclasses of CryptographicException.
            byte[] wrong = Enumerable.Range(2, 32).Select(i => (byte)i).ToArray();
            byte[] cipher = Encrypt(Symm(SymmetricAlgorithmType.Rijndael, key, iv), Plain);
            Assert.ThrowsAny<CryptographicException>(() => Decrypt(Symm(SymmetricAlgorithmType.Rijndael, wrong, iv), cipher));
        }

        [Fact]
        public void SymmHandler2EncryptsIntoAStreamAndDecryptsItsPartBack()
        {
            foreach (SymmetricAlgorithmType type in Enum.GetValues(typeof(SymmetricAlgorithmType)))
            {
                var handler = new SymmHandler2 { AlgorithmType = type, SignInfo = new SignInfo3() };
                handler.GenerateKey();
                var cipher = new MemoryStream();
                cipher.Write(Plain, 0, 5);
                handler.Encrypt(new MemoryStream(Plain), cipher);
                handler.SignInfo.Position = 5;
                // Position and Length tell Decrypt where the cipher lies: after the 5 prefix bytes
                // and before the 7 trailing ones, in a stream read from its start.
                handler.SignInfo.Length = (int)cipher.Length - 5;
                // Seeking to the end puts the trailing bytes after the cipher, whatever position
                // Encrypt left.
                cipher.Seek(0, SeekOrigin.End);
                cipher.Write(Plain, 0, 7);
                var plain = new MemoryStream();
                handler.Decrypt(new MemoryStream(cipher.ToArray()), plain);
                Assert.Equal(Plain, plain.ToArray());
            }
        }

        [Fact]
        public void Md5AndSha1HashAFileAndAMissingFileHashesEmpty()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            // These are the standard MD5 and SHA-1 digests of "abc", in upper-case hex without
            // separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CryptographyHelper.MD5File(file));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", CryptographyHelper.SHA1File(file));
            File.Delete(file);
            // A file that no longer exists gives an empty string, not an exception.
            Assert.Equal(string.Empty, CryptographyHelper.MD5File(file));
            Assert.Equal(string.Empty, CryptographyHelper.SHA1File(file));
        }

        [Fact]
        public void DeserializeBringsBackSerializedMembersAndLeavesIgnoredOnes()
        {
            var source = new SignInfo3 { UserAccount = "ann", RegionName = "north", OrgName = "school", KeyWord = "k", Position = 5, Length = 9 };
            System.Linq.Expressions.Expression<Func<SignInfo, bool>> criteria = s => s.UserAccount == "ann";
            var target = new SignInfo { Position = 1, Length = 2, Criteria = criteria };

            target.Deserialize(source.Serialize());

            Assert.Equal("test-mydomain", target.UserPlatformID);
            // As the .NET Framework wrote it.
            Assert.Equal("kWE488hpMuOKaSruiw==", target.Key);
            // Deserialize leaves Position, Length and the Criteria instance as they were on the
            // target.
            Assert.Equal(1, target.Position);
            Assert.Equal(2, target.Length);
            Assert.Same(criteria, target.Criteria);
            source.Position = 1;
            source.Length = 2;
            // With the target's Position and Length, both serialize to the same text, though one
            // is a SignInfo3 and the other a SignInfo.
            Assert.Equal(Encoding.UTF8.GetString(source.Serialize()), Encoding.UTF8.GetString(target.Serialize()));
        }

        [Fact]
        public void ValidatePassesWithoutCriteriaAndOtherwiseRunsThem()
        {
            var info = new SignInfo { UserAccount = "ann" };
            // With no Criteria, Validate passes; once Criteria is set, the expression runs against
            // the info itself, so only the "ann" test passes.
            Assert.True(info.Validate());
            info.Criteria = s => s.UserAccount == "bob";
            Assert.False(info.Validate());
            info.Criteria = s => s.UserAccount == "ann";
            Assert.True(info.Validate());
        }

        [Fact]
        public void LaunchKeyCombinesEachByteWithTheKeyCodeInTurn()
        {
            Assembly launcher = typeof(Simulate3DPlayer.view.MainForm).Assembly;
            string separator = (string)launcher.GetType("Simulate3DPlayer.Properties.Resources2+StringDecoder")
                .GetMethod("Decode", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { 298 });
            string key = (string)launcher.GetType("PlayerLauncher.Startup")
                .GetMethod("GetKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // parts[0] is the key code and the remaining parts are decimal numbers, one for each
            // byte of the source.
            string[] parts = key.Split(new[] { separator }, StringSplitOptions.None);
            byte[] code = Encoding.Default.GetBytes(parts[0]);
            // Number k is XORed with code byte k % code.Length, so with a three-byte code the
            // fourth number reuses the first byte.
            byte[] source = parts.Skip(1).Select((value, k) => (byte)(int.Parse(value) ^ code[k % code.Length])).ToArray();
            // The source ends with the tick count, whose last three digits are the key code.
            Assert.EndsWith(parts[0], Encoding.Default.GetString(source));
        }
    }
}
