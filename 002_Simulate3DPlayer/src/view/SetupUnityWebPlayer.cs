/*
 * A fixed-size dialog, centred on screen, with a message and an Install button. Clicking the
 * button starts the installer file named by CommonFileDefine.UnityWebPlayerSetup, looked for in
 * the program's own folder, and then closes the dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Simulate3DPlayer.appCode;

namespace Simulate3DPlayer.view
{
    /// <summary>
    /// Shown when the web player is missing: its button starts the installer that App.config names.
    /// </summary>
    public class SetupUnityWebPlayer : Form
    {
        public SetupUnityWebPlayer()
        {
            Text = "3D web player";
            ClientSize = new Size(380, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;

            var message = new Label { Text = "The 3D web player is needed to open experiments.", AutoSize = true, Location = new Point(16, 20) };
            var install = new Button { Text = "Install", AutoSize = true, Location = new Point(16, 56) };
            install.Click += (sender, e) =>
            {
                // Process.Start returns without waiting, so the dialog closes while the installer
                // may still be running.
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CommonFileDefine.UnityWebPlayerSetup));
                Close();
            };
            Controls.Add(message);
            Controls.Add(install);
        }
    }
}
