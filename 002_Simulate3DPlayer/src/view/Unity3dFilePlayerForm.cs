using System;
using UCBook.Simulate;

namespace Simulate3DPlayer.view
{
    /// <summary>
    /// The 3D player window: its key is the activation code, and the password starts the scene.
    /// </summary>
    public class Unity3dFilePlayerForm : UnityPlayerForm
    {
        public Unity3dFilePlayerForm(string file, string key, string password)
            : base(file, password)
        {
            UnityUntil1.LaunchKey = key;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            unityCtrl.Activeted();
        }
    }
}
