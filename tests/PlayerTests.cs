/*
 * Opens the player windows on a temporary experiment file and checks, in order, the calls the
 * player control reports on the console. Play redirects Console.Out, shows the form and pumps its
 * messages until a SendNextMsg line appears. It then returns only the lines that start with the
 * player's prefix, with the prefix removed, for the tests to compare with the expected
 * WebPlayerTemplate calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Simulate3DPlayer.appCode;
using Simulate3DPlayer.controls;
using Simulate3DPlayer.view;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        private const string Player = "AxUnityWebPlayer ";

        /// <summary>
        /// Shows the window on an experiment file until the player got the scene, and returns
        /// what the player wrote.
        /// </summary>
        private static List<string> Play(Func<string, Form> open, Action<Form> then = null)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "scene code");
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                using (Form form = open(file))
                {
                    form.Show();
                    var watch = Stopwatch.StartNew();
                    // Pumping messages on this thread lets the form's events run; the 10 s cap
                    // keeps a stuck window from hanging the run, and the asserts then fail.
                    while (!output.ToString().Contains("SendNextMsg") && watch.ElapsedMilliseconds < 10000)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    if (then != null)
                        then(form);
                }
            }
            finally
            {
                // Restored in finally so that a failure doesn't leave later tests writing into
                // this capture.
                Console.SetOut(console);
            }
            Assert.True(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CommonFileDefine.UnityWebPlayer)));
            File.Delete(file);
            // Splitting on \n and trimming \r handles both \r\n and \n line ends.
            return output.ToString().Split('\n').Where(line => line.StartsWith(Player)).Select(line => line.Substring(Player.Length).TrimEnd('\r')).ToList();
        }

        [Fact]
        public void PlayerWindowSendsTheSceneAndDeletesOnlyTheCopy()
        {
            List<string> lines = Play(file => new Unity3dFilePlayerForm(file, "key-1", "secret"),
                form => form.Controls.OfType<UnityCtrl>().Single().Activeted());

            int start = lines.FindIndex(line => line.StartsWith("src "));
            // The src line names the copy the player loaded; it is gone afterwards, while the
            // original still exists.
            Assert.False(File.Exists(lines[start].Substring(4)));
            Assert.Equal(new[]
            {
                "WebPlayerTemplate.SendInfo(key-1)",
                "WebPlayerTemplate.ChangeTab(change)",
                "WebPlayerTemplate.LoadScene(begin)",
                "WebPlayerTemplate.SendCheckMsg(secret)",
                "WebPlayerTemplate.SendNextMsg(scene code)",
                "WebPlayerTemplate.SendInfo(key-1)"
            }, lines.Skip(start + 1).Take(6));
        }

        [Fact]
        public void MainWindowWithoutSceneSendsNoCheckMessage()
        {
            // With an empty second argument the scene is still sent, but no SendCheckMsg is.
            List<string> lines = Play(file => new MainForm(file, ""));

            Assert.Equal("WebPlayerTemplate.SendNextMsg(scene code)", lines.Last());
            Assert.DoesNotContain(lines, line => line.Contains("SendCheckMsg"));
        }
    }
}
