/*
 * Launches a desktop 3D player from a single command-line file path. Main first checks a registry
 * value under the current user's hive, and if it is missing shows a setup dialog and exits without
 * playing anything. Otherwise it enables Windows Forms styling, runs
 * Bootstrap.StartupHelper.Initialize, and picks a form from the file name's ending. It opens
 * either MainForm with an empty second argument, or Unity3dFilePlayerForm with a time-derived key
 * from GetKey and a per-file password from GetPassword. GetKey and GetPassword keep no state
 * between calls and are only evaluated while that second form's arguments are built.
 */
namespace PlayerLauncher {
using System;
using Simulate3DPlayer.Properties;
using System.Collections.Generic;
using Simulate3DPlayer.common;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.IO;
using Simulate3DPlayer.view;
using UCBook.Simulate;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

    /// <summary>
    /// Holds the entry point and its three helpers; nothing here is instance state, so every helper
    /// result is rebuilt on each call.
    /// </summary>
    internal static class Startup {
        /// <summary>
        /// NoInlining makes the JIT keep this method as its own call frame instead of merging it
        /// into a caller; the same attribute sits on every method in this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(string[] args) {
            // The registry check runs before any Windows Forms setup, so a missing value never
            // reaches the argument handling below.
            if (IsWebPlayerMissing())
            {
                // ShowDialog blocks until the setup form closes, and the unconditional return
                // means the player is not started in this run even if setup finishes; the user has
                // to launch again.
                SetupUnityWebPlayer setup = new SetupUnityWebPlayer();
                setup.ShowDialog();
                return;
            }

            // These two calls set application-wide rendering defaults and need to happen before
            // the forms below are created; the setup path above returns before reaching them.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs before the argument check, so it happens even when the argument count or path
            // is rejected and only a message box follows.
            Bootstrap.StartupHelper.Initialize();
            // Accepts exactly one argument naming an existing file; zero arguments, two or more,
            // or a path that File.Exists reports as absent all fall to the else branch.
            // args.Count() is the LINQ form of args.Length and gives the same number.
            if (args.Count() == 1 && File.Exists(args[0]))
            {
                // Exceptions thrown while building the form arguments or constructing a form land
                // in the catch below and are shown instead of ending the process with an unhandled
                // error.
                try
                {
                    // Tests the name without directory or extension, so for a path like
                    // C:\data\lesson.u3d only "lesson" is compared against the decoded suffix. The
                    // string overload of EndsWith compares using the current culture.
                    if (Path.GetFileNameWithoutExtension(args[0]).EndsWith(Resources2.StringDecoder.Decode(0)))
                    {
                        // Application.Run blocks until MainForm closes; the return afterwards
                        // keeps the second form from opening once the first is closed.
                        Application.Run(new MainForm(args[0], ""));
                        return;
                    }
                    // Arguments are evaluated left to right: the path, then a fresh key from
                    // GetKey, then the password for the file name. Unlike the check above, this
                    // name includes the extension, so "lesson.u3d" is the lookup key. A name
                    // absent from the table yields an empty password, not an exception.
                    Application.Run(new Unity3dFilePlayerForm(args[0], GetKey(), GetPassword(Path.GetFileName(args[0]))));
                }
                catch (Exception ex)
                {
                    // The decoded text is a format template whose {0} receives the exception
                    // message; after the box closes, Main ends.
                    MessageBox.Show(string.Format(Resources2.StringDecoder.Decode(8), ex.Message));
                }

            }
            else {
                // Same pattern as the catch, but {0} is the argument count, so launching with no
                // arguments shows 0 and launching with two shows 2.
                MessageBox.Show(string.Format(Resources2.StringDecoder.Decode(30), args.Count()));
            }

           
        }



        /// <summary>
        /// Reports true when the registry key under HKEY_CURRENT_USER is absent, or when the named
        /// value under it is absent or turns into an empty string; only a non-empty value makes it
        /// return false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool IsWebPlayerMissing() {

            // OpenSubKey with only a name opens the key read-only and returns null when the key
            // does not exist, which is the first missing case.
            Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Resources2.StringDecoder.Decode(86));

            if (localKey == null)
            {

                return true;
            }
            else
            {
                // GetValue returns null when the value name is not present under the key, which is
                // the second missing case checked below.
                Object value = localKey.GetValue(Resources2.StringDecoder.Decode(222));
                // The key is closed once the value has been read; the value object stays usable
                // after closing.
                localKey.Close();
                // Writes the value read to standard output; when the value is null, string.Format
                // inserts an empty string in its place.
                Console.WriteLine(string.Format(Resources2.StringDecoder.Decode(254), value));
                // A value whose ToString is "" counts as missing, the same as no value at all; any
                // other content, such as a path string, counts as present.
                return value == null || string.IsNullOrEmpty(value.ToString());
            }
        }


        /// <summary>
        /// Builds a one-time key string: three tick-count characters in clear, then one decimal
        /// number per XORed byte of the formatted current time plus the tick string, each number
        /// preceded by a decoded separator. Each call differs because both the clock and the tick
        /// count move.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetKey() {
            // Environment.TickCount is milliseconds since system start as a signed 32-bit int and
            // wraps to negative values after about 24.9 days, so the string can begin with a minus
            // sign. Substring below needs at least three characters here.
            string time = Environment.TickCount.ToString();
            // Takes the last three characters as the repeating XOR key; for a tick count of
            // 123456789 the string is "123456789" and keyCode is "789".
            string keyCode = time.Substring(time.Length - 3, 3);
            // The current local time is formatted with the decoded pattern, and the full tick
            // string is appended. With the example above, the source ends in "123456789".
            string source = DateTime.Now.ToString(Resources2.StringDecoder.Decode(274)) + time;
            // Digits and other ASCII characters become one byte each under Encoding.Default; any
            // non-ASCII characters produced by the time pattern depend on the encoding in use.
            Byte[] strBytes = Encoding.Default.GetBytes(source);
            Byte[] codeBytes = Encoding.Default.GetBytes(keyCode);
            // i indexes keyCode bytes and cycles independently of k, so the three key bytes repeat
            // across the whole source.
            int i = 0;
            for (int k = 0; k < strBytes.Length; k++) {
                // The wrap happens before the read, so with "789" the bytes used for k = 0, 1, 2,
                // 3, 4 are '7', '8', '9', '7', '8'.
                if (i >= codeBytes.Length)
                {
                    i = 0;
                }
                // Applying ^ to two bytes yields an int, so the cast is needed to store it back.
                // Example: source '1' (0x31) with key '7' (0x37) gives 0x06, stored as 6. XOR-ing
                // again with the same key byte restores 0x31, which is why the key is carried in
                // clear below.
                strBytes[k] = (byte)(strBytes[k] ^ codeBytes[i++]);
            }
            // The result starts with the three key characters unchanged, so whatever reads it can
            // take the key from the front and undo the XOR byte by byte.
            string secret = keyCode;

            // One field is appended per source byte, so the number of separator-led fields equals
            // strBytes.Length.
            for (int j = 0; j < strBytes.Length; j++)
            {
                // Each byte is written as a decimal number from 0 to 255, with no padding.
                // Continuing the example, the result begins "789" + separator + "6", and each
                // remaining field follows in the same way.
                secret += Resources2.StringDecoder.Decode(298) + strBytes[j];
            }
            return secret;
        }

        /// <summary>
        /// Maps a file name, including its extension, to a password string by exact match against a
        /// fixed table of decoded pairs. A name that is not in the table gives an empty string. The
        /// table is rebuilt and every entry decoded on each call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static string GetPassword(string fileName)
        {
            // Keys are the decoded file names and values the decoded passwords returned to the
            // caller. The default string comparer is ordinal and case-sensitive, so "Lesson.u3d"
            // and "lesson.u3d" are different keys.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException if a key is added twice. A repeated decoded
            // key anywhere in this list would make every call fail, and Main would catch that and
            // show its error box.
            dict.Add(Resources2.StringDecoder.Decode(304), Resources2.StringDecoder.Decode(338));
            dict.Add(Resources2.StringDecoder.Decode(604), Resources2.StringDecoder.Decode(638));
            dict.Add(Resources2.StringDecoder.Decode(904), Resources2.StringDecoder.Decode(938));
            dict.Add(Resources2.StringDecoder.Decode(1204), Resources2.StringDecoder.Decode(1238));
            dict.Add(Resources2.StringDecoder.Decode(1504), Resources2.StringDecoder.Decode(1538));
            dict.Add(Resources2.StringDecoder.Decode(1804), Resources2.StringDecoder.Decode(1838));
            dict.Add(Resources2.StringDecoder.Decode(2104), Resources2.StringDecoder.Decode(2138));
            dict.Add(Resources2.StringDecoder.Decode(2404), Resources2.StringDecoder.Decode(2438));
            dict.Add(Resources2.StringDecoder.Decode(2704), Resources2.StringDecoder.Decode(2738));
            dict.Add(Resources2.StringDecoder.Decode(3004), Resources2.StringDecoder.Decode(3038));
            dict.Add(Resources2.StringDecoder.Decode(3304), Resources2.StringDecoder.Decode(3338));
            dict.Add(Resources2.StringDecoder.Decode(3604), Resources2.StringDecoder.Decode(3638));
            dict.Add(Resources2.StringDecoder.Decode(3904), Resources2.StringDecoder.Decode(3938));
            dict.Add(Resources2.StringDecoder.Decode(4204), Resources2.StringDecoder.Decode(4238));
            dict.Add(Resources2.StringDecoder.Decode(4504), Resources2.StringDecoder.Decode(4538));
            dict.Add(Resources2.StringDecoder.Decode(4804), Resources2.StringDecoder.Decode(4838));
            dict.Add(Resources2.StringDecoder.Decode(5104), Resources2.StringDecoder.Decode(5138));
            dict.Add(Resources2.StringDecoder.Decode(5404), Resources2.StringDecoder.Decode(5438));
            dict.Add(Resources2.StringDecoder.Decode(5704), Resources2.StringDecoder.Decode(5738));
            dict.Add(Resources2.StringDecoder.Decode(6004), Resources2.StringDecoder.Decode(6038));
            dict.Add(Resources2.StringDecoder.Decode(6304), Resources2.StringDecoder.Decode(6338));
            dict.Add(Resources2.StringDecoder.Decode(6604), Resources2.StringDecoder.Decode(6638));
            dict.Add(Resources2.StringDecoder.Decode(6904), Resources2.StringDecoder.Decode(6938));
            dict.Add(Resources2.StringDecoder.Decode(7204), Resources2.StringDecoder.Decode(7238));
            dict.Add(Resources2.StringDecoder.Decode(7504), Resources2.StringDecoder.Decode(7538));
            dict.Add(Resources2.StringDecoder.Decode(7804), Resources2.StringDecoder.Decode(7838));
            dict.Add(Resources2.StringDecoder.Decode(8104), Resources2.StringDecoder.Decode(8138));
            dict.Add(Resources2.StringDecoder.Decode(8404), Resources2.StringDecoder.Decode(8438));
            dict.Add(Resources2.StringDecoder.Decode(8704), Resources2.StringDecoder.Decode(8738));
            dict.Add(Resources2.StringDecoder.Decode(9004), Resources2.StringDecoder.Decode(9038));
            dict.Add(Resources2.StringDecoder.Decode(9304), Resources2.StringDecoder.Decode(9338));
            dict.Add(Resources2.StringDecoder.Decode(9604), Resources2.StringDecoder.Decode(9638));
            dict.Add(Resources2.StringDecoder.Decode(9904), Resources2.StringDecoder.Decode(9938));
            dict.Add(Resources2.StringDecoder.Decode(10204), Resources2.StringDecoder.Decode(10238));
            dict.Add(Resources2.StringDecoder.Decode(10504), Resources2.StringDecoder.Decode(10538));
            dict.Add(Resources2.StringDecoder.Decode(10804), Resources2.StringDecoder.Decode(10838));
            dict.Add(Resources2.StringDecoder.Decode(11104), Resources2.StringDecoder.Decode(11138));
            dict.Add(Resources2.StringDecoder.Decode(11404), Resources2.StringDecoder.Decode(11438));
            dict.Add(Resources2.StringDecoder.Decode(11704), Resources2.StringDecoder.Decode(11738));
            dict.Add(Resources2.StringDecoder.Decode(12004), Resources2.StringDecoder.Decode(12038));
            dict.Add(Resources2.StringDecoder.Decode(12304), Resources2.StringDecoder.Decode(12338));
            dict.Add(Resources2.StringDecoder.Decode(12604), Resources2.StringDecoder.Decode(12638));
            dict.Add(Resources2.StringDecoder.Decode(12904), Resources2.StringDecoder.Decode(12940));
            dict.Add(Resources2.StringDecoder.Decode(13206), Resources2.StringDecoder.Decode(13242));
            dict.Add(Resources2.StringDecoder.Decode(13508), Resources2.StringDecoder.Decode(13544));
            dict.Add(Resources2.StringDecoder.Decode(13810), Resources2.StringDecoder.Decode(13846));
            dict.Add(Resources2.StringDecoder.Decode(14112), Resources2.StringDecoder.Decode(14148));
            dict.Add(Resources2.StringDecoder.Decode(14414), Resources2.StringDecoder.Decode(14450));
            dict.Add(Resources2.StringDecoder.Decode(14716), Resources2.StringDecoder.Decode(14752));
            dict.Add(Resources2.StringDecoder.Decode(15018), Resources2.StringDecoder.Decode(15054));
            dict.Add(Resources2.StringDecoder.Decode(15320), Resources2.StringDecoder.Decode(15356));
            dict.Add(Resources2.StringDecoder.Decode(15622), Resources2.StringDecoder.Decode(15658));
            dict.Add(Resources2.StringDecoder.Decode(15924), Resources2.StringDecoder.Decode(15960));
            dict.Add(Resources2.StringDecoder.Decode(16226), Resources2.StringDecoder.Decode(16262));
            dict.Add(Resources2.StringDecoder.Decode(16528), Resources2.StringDecoder.Decode(16564));
            dict.Add(Resources2.StringDecoder.Decode(16830), Resources2.StringDecoder.Decode(16866));
            dict.Add(Resources2.StringDecoder.Decode(17132), Resources2.StringDecoder.Decode(17168));
            dict.Add(Resources2.StringDecoder.Decode(17434), Resources2.StringDecoder.Decode(17470));
            dict.Add(Resources2.StringDecoder.Decode(17736), Resources2.StringDecoder.Decode(17772));
            dict.Add(Resources2.StringDecoder.Decode(18038), Resources2.StringDecoder.Decode(18074));
            dict.Add(Resources2.StringDecoder.Decode(18340), Resources2.StringDecoder.Decode(18376));
            dict.Add(Resources2.StringDecoder.Decode(18642), Resources2.StringDecoder.Decode(18678));
            dict.Add(Resources2.StringDecoder.Decode(18944), Resources2.StringDecoder.Decode(18980));
            dict.Add(Resources2.StringDecoder.Decode(19246), Resources2.StringDecoder.Decode(19282));
            dict.Add(Resources2.StringDecoder.Decode(19548), Resources2.StringDecoder.Decode(19584));
            dict.Add(Resources2.StringDecoder.Decode(19850), Resources2.StringDecoder.Decode(19886));
            dict.Add(Resources2.StringDecoder.Decode(20152), Resources2.StringDecoder.Decode(20188));
            dict.Add(Resources2.StringDecoder.Decode(20454), Resources2.StringDecoder.Decode(20490));
            dict.Add(Resources2.StringDecoder.Decode(20756), Resources2.StringDecoder.Decode(20792));
            dict.Add(Resources2.StringDecoder.Decode(21058), Resources2.StringDecoder.Decode(21094));
            dict.Add(Resources2.StringDecoder.Decode(21360), Resources2.StringDecoder.Decode(21394));
            dict.Add(Resources2.StringDecoder.Decode(21660), Resources2.StringDecoder.Decode(21694));
            dict.Add(Resources2.StringDecoder.Decode(21960), Resources2.StringDecoder.Decode(21994));
            dict.Add(Resources2.StringDecoder.Decode(22260), Resources2.StringDecoder.Decode(22294));
            dict.Add(Resources2.StringDecoder.Decode(22560), Resources2.StringDecoder.Decode(22594));
            dict.Add(Resources2.StringDecoder.Decode(22860), Resources2.StringDecoder.Decode(22894));
            dict.Add(Resources2.StringDecoder.Decode(23160), Resources2.StringDecoder.Decode(23194));
            dict.Add(Resources2.StringDecoder.Decode(23460), Resources2.StringDecoder.Decode(23494));
            dict.Add(Resources2.StringDecoder.Decode(23760), Resources2.StringDecoder.Decode(23794));
            dict.Add(Resources2.StringDecoder.Decode(24060), Resources2.StringDecoder.Decode(24094));
            dict.Add(Resources2.StringDecoder.Decode(24360), Resources2.StringDecoder.Decode(24394));
            dict.Add(Resources2.StringDecoder.Decode(24660), Resources2.StringDecoder.Decode(24694));
            dict.Add(Resources2.StringDecoder.Decode(24960), Resources2.StringDecoder.Decode(24994));
            dict.Add(Resources2.StringDecoder.Decode(25260), Resources2.StringDecoder.Decode(25294));
            dict.Add(Resources2.StringDecoder.Decode(25560), Resources2.StringDecoder.Decode(25594));
            dict.Add(Resources2.StringDecoder.Decode(25860), Resources2.StringDecoder.Decode(25894));
            dict.Add(Resources2.StringDecoder.Decode(26160), Resources2.StringDecoder.Decode(26194));
            dict.Add(Resources2.StringDecoder.Decode(26460), Resources2.StringDecoder.Decode(26494));
            dict.Add(Resources2.StringDecoder.Decode(26760), Resources2.StringDecoder.Decode(26794));
            dict.Add(Resources2.StringDecoder.Decode(27060), Resources2.StringDecoder.Decode(27094));
            dict.Add(Resources2.StringDecoder.Decode(27360), Resources2.StringDecoder.Decode(27394));
            dict.Add(Resources2.StringDecoder.Decode(27660), Resources2.StringDecoder.Decode(27694));
            dict.Add(Resources2.StringDecoder.Decode(27960), Resources2.StringDecoder.Decode(27994));
            dict.Add(Resources2.StringDecoder.Decode(28260), Resources2.StringDecoder.Decode(28294));
            dict.Add(Resources2.StringDecoder.Decode(28560), Resources2.StringDecoder.Decode(28594));
            dict.Add(Resources2.StringDecoder.Decode(28860), Resources2.StringDecoder.Decode(28894));
            dict.Add(Resources2.StringDecoder.Decode(29160), Resources2.StringDecoder.Decode(29194));
            dict.Add(Resources2.StringDecoder.Decode(29460), Resources2.StringDecoder.Decode(29494));
            dict.Add(Resources2.StringDecoder.Decode(29760), Resources2.StringDecoder.Decode(29794));
            dict.Add(Resources2.StringDecoder.Decode(30060), Resources2.StringDecoder.Decode(30094));
            dict.Add(Resources2.StringDecoder.Decode(30360), Resources2.StringDecoder.Decode(30394));
            dict.Add(Resources2.StringDecoder.Decode(30660), Resources2.StringDecoder.Decode(30694));
            dict.Add(Resources2.StringDecoder.Decode(30960), Resources2.StringDecoder.Decode(30994));
            dict.Add(Resources2.StringDecoder.Decode(31260), Resources2.StringDecoder.Decode(31294));
            dict.Add(Resources2.StringDecoder.Decode(31560), Resources2.StringDecoder.Decode(31594));
            dict.Add(Resources2.StringDecoder.Decode(31860), Resources2.StringDecoder.Decode(31894));
            dict.Add(Resources2.StringDecoder.Decode(32160), Resources2.StringDecoder.Decode(32194));
            dict.Add(Resources2.StringDecoder.Decode(32460), Resources2.StringDecoder.Decode(32494));
            dict.Add(Resources2.StringDecoder.Decode(32760), Resources2.StringDecoder.Decode(32794));
            dict.Add(Resources2.StringDecoder.Decode(33060), Resources2.StringDecoder.Decode(33094));
            dict.Add(Resources2.StringDecoder.Decode(33360), Resources2.StringDecoder.Decode(33394));
            dict.Add(Resources2.StringDecoder.Decode(33660), Resources2.StringDecoder.Decode(33694));
            dict.Add(Resources2.StringDecoder.Decode(33960), Resources2.StringDecoder.Decode(33994));
            dict.Add(Resources2.StringDecoder.Decode(34260), Resources2.StringDecoder.Decode(34294));
            dict.Add(Resources2.StringDecoder.Decode(34560), Resources2.StringDecoder.Decode(34594));
            dict.Add(Resources2.StringDecoder.Decode(34860), Resources2.StringDecoder.Decode(34894));
            dict.Add(Resources2.StringDecoder.Decode(35160), Resources2.StringDecoder.Decode(35194));
            dict.Add(Resources2.StringDecoder.Decode(35460), Resources2.StringDecoder.Decode(35494));
            dict.Add(Resources2.StringDecoder.Decode(35760), Resources2.StringDecoder.Decode(35794));
            dict.Add(Resources2.StringDecoder.Decode(36060), Resources2.StringDecoder.Decode(36094));
            dict.Add(Resources2.StringDecoder.Decode(36360), Resources2.StringDecoder.Decode(36394));
            dict.Add(Resources2.StringDecoder.Decode(36660), Resources2.StringDecoder.Decode(36694));
            dict.Add(Resources2.StringDecoder.Decode(36960), Resources2.StringDecoder.Decode(36994));
            dict.Add(Resources2.StringDecoder.Decode(37260), Resources2.StringDecoder.Decode(37294));
            dict.Add(Resources2.StringDecoder.Decode(37560), Resources2.StringDecoder.Decode(37594));
            dict.Add(Resources2.StringDecoder.Decode(37860), Resources2.StringDecoder.Decode(37894));
            dict.Add(Resources2.StringDecoder.Decode(38160), Resources2.StringDecoder.Decode(38194));
            dict.Add(Resources2.StringDecoder.Decode(38460), Resources2.StringDecoder.Decode(38494));
            dict.Add(Resources2.StringDecoder.Decode(38760), Resources2.StringDecoder.Decode(38794));
            dict.Add(Resources2.StringDecoder.Decode(39060), Resources2.StringDecoder.Decode(39094));
            dict.Add(Resources2.StringDecoder.Decode(39360), Resources2.StringDecoder.Decode(39394));
            dict.Add(Resources2.StringDecoder.Decode(39660), Resources2.StringDecoder.Decode(39694));
            dict.Add(Resources2.StringDecoder.Decode(39960), Resources2.StringDecoder.Decode(39994));
            dict.Add(Resources2.StringDecoder.Decode(40260), Resources2.StringDecoder.Decode(40294));
            dict.Add(Resources2.StringDecoder.Decode(40560), Resources2.StringDecoder.Decode(40594));
            dict.Add(Resources2.StringDecoder.Decode(40860), Resources2.StringDecoder.Decode(40894));
            dict.Add(Resources2.StringDecoder.Decode(41160), Resources2.StringDecoder.Decode(41194));
            dict.Add(Resources2.StringDecoder.Decode(41460), Resources2.StringDecoder.Decode(41494));
            dict.Add(Resources2.StringDecoder.Decode(41760), Resources2.StringDecoder.Decode(41794));
            dict.Add(Resources2.StringDecoder.Decode(42060), Resources2.StringDecoder.Decode(42094));
            dict.Add(Resources2.StringDecoder.Decode(42360), Resources2.StringDecoder.Decode(42394));
            dict.Add(Resources2.StringDecoder.Decode(42660), Resources2.StringDecoder.Decode(42694));
            dict.Add(Resources2.StringDecoder.Decode(42960), Resources2.StringDecoder.Decode(42994));
            dict.Add(Resources2.StringDecoder.Decode(43260), Resources2.StringDecoder.Decode(43294));
            dict.Add(Resources2.StringDecoder.Decode(43560), Resources2.StringDecoder.Decode(43594));
            dict.Add(Resources2.StringDecoder.Decode(43860), Resources2.StringDecoder.Decode(43894));
            dict.Add(Resources2.StringDecoder.Decode(44160), Resources2.StringDecoder.Decode(44194));
            dict.Add(Resources2.StringDecoder.Decode(44460), Resources2.StringDecoder.Decode(44494));
            dict.Add(Resources2.StringDecoder.Decode(44760), Resources2.StringDecoder.Decode(44794));
            dict.Add(Resources2.StringDecoder.Decode(45060), Resources2.StringDecoder.Decode(45094));
            dict.Add(Resources2.StringDecoder.Decode(45360), Resources2.StringDecoder.Decode(45394));
            dict.Add(Resources2.StringDecoder.Decode(45660), Resources2.StringDecoder.Decode(45694));
            dict.Add(Resources2.StringDecoder.Decode(45960), Resources2.StringDecoder.Decode(45994));
            dict.Add(Resources2.StringDecoder.Decode(46260), Resources2.StringDecoder.Decode(46294));
            dict.Add(Resources2.StringDecoder.Decode(46560), Resources2.StringDecoder.Decode(46594));
            dict.Add(Resources2.StringDecoder.Decode(46860), Resources2.StringDecoder.Decode(46894));
            dict.Add(Resources2.StringDecoder.Decode(47160), Resources2.StringDecoder.Decode(47194));
            dict.Add(Resources2.StringDecoder.Decode(47460), Resources2.StringDecoder.Decode(47494));
            dict.Add(Resources2.StringDecoder.Decode(47760), Resources2.StringDecoder.Decode(47794));
            dict.Add(Resources2.StringDecoder.Decode(48060), Resources2.StringDecoder.Decode(48094));
            dict.Add(Resources2.StringDecoder.Decode(48360), Resources2.StringDecoder.Decode(48394));
            dict.Add(Resources2.StringDecoder.Decode(48660), Resources2.StringDecoder.Decode(48694));
            dict.Add(Resources2.StringDecoder.Decode(48960), Resources2.StringDecoder.Decode(48994));
            dict.Add(Resources2.StringDecoder.Decode(49260), Resources2.StringDecoder.Decode(49294));
            dict.Add(Resources2.StringDecoder.Decode(49560), Resources2.StringDecoder.Decode(49594));
            dict.Add(Resources2.StringDecoder.Decode(49860), Resources2.StringDecoder.Decode(49894));
            dict.Add(Resources2.StringDecoder.Decode(50160), Resources2.StringDecoder.Decode(50194));
            dict.Add(Resources2.StringDecoder.Decode(50460), Resources2.StringDecoder.Decode(50494));
            dict.Add(Resources2.StringDecoder.Decode(50760), Resources2.StringDecoder.Decode(50794));
            dict.Add(Resources2.StringDecoder.Decode(51060), Resources2.StringDecoder.Decode(51094));
            dict.Add(Resources2.StringDecoder.Decode(51360), Resources2.StringDecoder.Decode(51394));
            dict.Add(Resources2.StringDecoder.Decode(51660), Resources2.StringDecoder.Decode(51694));
            dict.Add(Resources2.StringDecoder.Decode(51960), Resources2.StringDecoder.Decode(51994));
            dict.Add(Resources2.StringDecoder.Decode(52260), Resources2.StringDecoder.Decode(52294));
            dict.Add(Resources2.StringDecoder.Decode(52560), Resources2.StringDecoder.Decode(52594));
            dict.Add(Resources2.StringDecoder.Decode(52860), Resources2.StringDecoder.Decode(52894));
            // Keys.Contains on the dictionary's key collection uses its own hashed lookup rather
            // than a scan, and dict[fileName] below then looks the same key up a second time.
            if (dict.Keys.Contains(fileName))
            {
                return dict[fileName];
            }

            // An unlisted file name gets an empty password rather than null, and Main passes it to
            // the player form as is.
            return string.Empty;
        }
    }
}
