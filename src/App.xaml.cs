/*
 * Allows a single running instance of the program and sets the process error mode before normal
 * WPF startup. Its Shutdown also releases the main window's unmanaged resources.
 */
using System.Diagnostics;
using System.Windows;

namespace GarlaVio.DesktopSearch
{
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            var current = Process.GetCurrentProcess();
            // The current process is counted too, so a length above one means another process with
            // the same name is already running.
            if (Process.GetProcessesByName(current.ProcessName).Length > 1)
            {
                Shutdown();
                return;
            }
            // The inner call sets the system default and returns the previous mode, so those flags
            // are kept and the three named flags are added.
            NativeMethods.SetErrorMode(NativeMethods.SetErrorMode(ErrorModes.SYSTEM_DEFAULT)
                          | ErrorModes.SEM_NOGPFAULTERRORBOX
                          | ErrorModes.SEM_FAILCRITICALERRORS
                          | ErrorModes.SEM_NOOPENFILEERRORBOX);

            base.OnStartup(e);
        }

        /// <summary>
        /// This hides Application.Shutdown, so only calls made through an App reference, like the
        /// one above, reach it.
        /// </summary>
        internal new void Shutdown()
        {
            var mainWindow = this.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.ReleaseUnmanagedResources();
            }
            base.Shutdown();
        }
    }
}
