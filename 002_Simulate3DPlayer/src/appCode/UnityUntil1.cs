using System.IO;

namespace UCBook.Simulate
{
    /// <summary>
    /// What the web player is sent: the activation code and the scene code of an experiment file.
    /// </summary>
    public class UnityUntil1
    {
        /// <summary>
        /// The key of this launch, handed on by the 3D window.
        /// </summary>
        public static string LaunchKey { get; set; }

        public string ActivateCode()
        {
            return LaunchKey ?? string.Empty;
        }

        public string LoadSceneCode(string file)
        {
            return File.ReadAllText(file);
        }
    }
}
