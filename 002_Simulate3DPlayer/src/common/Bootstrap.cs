using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Simulate3DPlayer.common
{
    internal static class Bootstrap
    {
        internal static class StartupHelper
        {
            /// <summary>
            /// Lets an exception thrown while a form runs leave Application.Run, so that Main's
            /// message box shows it. Runs before the first window.
            /// </summary>
            internal static void Initialize()
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                // Mono ignores the mode; rethrowing from ThreadException does the same there.
                Application.ThreadException += (sender, e) => ExceptionDispatchInfo.Capture(e.Exception).Throw();
            }
        }
    }
}
