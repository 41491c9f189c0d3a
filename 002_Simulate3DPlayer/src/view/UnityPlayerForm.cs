using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Simulate3DPlayer.appCode;
using Simulate3DPlayer.controls;

namespace Simulate3DPlayer.view
{
    /// <summary>
    /// A window that plays an experiment file in the web player, which fills it.
    /// </summary>
    public class UnityPlayerForm : Form
    {
        protected readonly UnityCtrl unityCtrl = new UnityCtrl();

        protected UnityPlayerForm(string file, string scn)
        {
            Text = Path.GetFileName(file);
            ClientSize = new Size(800, 600);
            unityCtrl.Dock = DockStyle.Fill;
            Controls.Add(unityCtrl);

            // The player deletes the content it loads, so it gets a copy.
            string copy = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CommonFileDefine.UnityWebPlayer), copy, true);
            unityCtrl.loadUnity3D(file, scn, copy);
        }
    }
}
