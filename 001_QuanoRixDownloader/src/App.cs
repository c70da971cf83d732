/*
 * Starts the WPF application only as a single, elevated instance, and holds a shared toast
 * notifier. OnStartup first looks for another process with the same name and shuts down if it
 * finds one. Otherwise it runs the base startup and then CheckAdministrator, which relaunches the
 * program elevated when needed and ends this process. Only a process already running as
 * administrator reaches the line that sets the main window to load.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Security.Principal;
using System.Reflection;
using System.Linq;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader
{
    public partial class App : Application
    {
        public static ViewModelLocator Locator => ViewModelLocator.Locator;

        protected override void OnStartup(StartupEventArgs e)
        {
            var current = Process.GetCurrentProcess();
            // Any other process with this process name counts, so a separate program that shares
            // the executable name also blocks startup.
            var runningProcess = Process.GetProcessesByName(current.ProcessName)
                .FirstOrDefault(process => process.Id != current.Id);
            if (runningProcess != null)
            {
                MessageBox.Show("您的程序已经启动！");
                Current.Shutdown();
                return;
            }
            base.OnStartup(e);
            CheckAdministrator();
            StartupUri = new Uri("MainWindow.xaml", UriKind.RelativeOrAbsolute);
        }

        private void CheckAdministrator()
        {
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                var sinfo = new ProcessStartInfo(Assembly.GetExecutingAssembly().CodeBase);
                sinfo.UseShellExecute = true;
                sinfo.Verb = "runas";
                try
                {
                    Process.Start(sinfo);
                }
                catch (Exception ex)
                {
                }
                // Exit runs whether or not the elevated start succeeded, so if the elevation
                // prompt is refused or fails, the program simply ends.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Toasts appear at the bottom-right of the main window, offset by 10 pixels, each lasting
        /// 3 seconds, with at most 5 shown at once. The settings read Current.MainWindow and
        /// Current.Dispatcher inside the configuration callback.
        /// </summary>
        public static ToastNotifications.Notifier notifier =
           new ToastNotifications.Notifier(cfg =>
           {
               cfg.PositionProvider = new WindowPositionProvider(
                   parentWindow: Current.MainWindow,
                   corner: Corner.BottomRight,
                   offsetX: 10,
                   offsetY: 10);

               cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
                   notificationLifetime: TimeSpan.FromSeconds(3),
                   maximumNotificationCount: MaximumNotificationCount.FromCount(5));

               cfg.Dispatcher = Current.Dispatcher;
           });
    }
}
