// Stand-in for the Unity web player's installer: it installs nothing and only marks the player
// installed, writing the registry value that PlayerLauncher's IsWebPlayerMissing reads.
using System;
using Microsoft.Win32;
using Simulate3DPlayer.Properties;

namespace UnityWebPlayerSetup
{
    internal static class Program
    {
        private static void Main()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Resources2.StringDecoder.Decode(86)))
            {
                key.SetValue(Resources2.StringDecoder.Decode(222), AppDomain.CurrentDomain.BaseDirectory);
            }
            Console.WriteLine("The 3D web player is marked installed.");
        }
    }
}
