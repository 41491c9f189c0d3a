namespace Simulate3DPlayer.view
{
    /// <summary>
    /// The main window, for experiment files that need no key.
    /// </summary>
    public class MainForm : UnityPlayerForm
    {
        public MainForm(string file, string scn)
            : base(file, scn)
        {
        }
    }
}
