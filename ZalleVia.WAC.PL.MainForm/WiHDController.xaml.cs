/*
 * Hosts the main configuration window and ties its lifetime to the controller services. When
 * initialised, it starts a 200 ms polling timer and starts the USB registration, the controller
 * and the suspend/resume monitor on a pool thread. When closing, it asks before quitting while a
 * routed command runs, then stops and disposes those services. The timer keeps
 * GetDeviceStatusCommand.bDisplaySwitch true while a process named "DisplaySwitch" runs and for
 * about five seconds after it ends. Upgrade progress and status arrive from a worker thread and
 * are posted to the UI through Dispatcher.BeginInvoke.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using ZalleVia.WAC.PL.Common;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.BL.Controller;
using ZalleVia.WAC.BL.UpgradeManager;
using ZalleVia.WAC.PL.RoutedCommands;
using System.Configuration;
using System.Diagnostics;
using ZalleVia.WAC.BL.WACCommands;

namespace ZalleVia.WAC.PL.MainForm
{
    /// <summary>
    /// Interaction logic for WiHDController.xaml
    /// config GUI
    /// </summary>
    public partial class WiHDController: Window
    {
        public WiHDController()
        {
            InitializeComponent();
            timer.Tick += new EventHandler(timer_Tick);
            // Field initializers run before the constructor body, so Timer_Interval already holds
            // 200 here.
            timer.Interval = new TimeSpan(0, 0, 0, 0, Timer_Interval);

            // The package picked on the Advanced tab is the upgrade's command parameter; the
            // upgrade reports its progress from a worker thread.
            ((OpenPackageCommand)FindResource("OpenPackageCommand")).PackageSelected += packageFilename => packageFile.Text = packageFilename;
            UpgradeManager.Instance.PercentTransfered += percent => Dispatcher.BeginInvoke(new Action(() => upgradeProgress.Value = percent));
            UpgradeManager.Instance.ReportUpdateStatus += status => Dispatcher.BeginInvoke(new Action(() => upgradeStatus.Text = status));
        }

        /// <summary>
        /// This is both the tick period in milliseconds and the amount added to the elapsed count
        /// on each tick without the process.
        /// </summary>
        private int Timer_Interval = 200;
        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Milliseconds counted since the process was last seen.
        /// </summary>
        private int __elapseTime = 0;
        /// <summary>
        /// Set when the process is seen and cleared once the five-second grace period runs out.
        /// While it is false, missing ticks are not counted.
        /// </summary>
        private bool __bCountStart = false;
        

        /// <summary>
        /// Trace with 200 ms ticks: the process vanishes, the first missing tick takes the count
        /// from 0 to 200, and each later tick adds 200. On the 25th missing tick the count reaches
        /// 5000 and the flag is cleared. Seeing the process again at any point resets the count to
        /// 0.
        /// </summary>
        void timer_Tick(object sender, EventArgs args)
        {
            bool found = FindDisplaySwitchApp();
            if(found)
            {
                __bCountStart = true;
                __elapseTime = 0;
                GetDeviceStatusCommand.bDisplaySwitch = true;
            }
            else
            {
                if(__bCountStart)
                {
                    if (__elapseTime == 0)
                    {
                        __elapseTime += Timer_Interval;
                    }
                    else
                    {
                        __elapseTime += Timer_Interval;
                        if (__elapseTime >= 5000)
                        {
                            GetDeviceStatusCommand.bDisplaySwitch = false;
                            __bCountStart = false;
                            __elapseTime = 0;
                        }
                    }
                }
            }



        }

        bool FindDisplaySwitchApp()
        {
            // All running processes are enumerated on every tick and matched by exact process
            // name.
            Process[] processCollection = Process.GetProcesses();
            foreach (Process item in processCollection)
            {
                if(item.ProcessName == "DisplaySwitch")
                {
                    return true;
                }
            }

            return false;
        }


        private void WiHD_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Point p = e.GetPosition(this);
                // Only a press inside the top 30-pixel strip, within the window's width, starts a
                // drag. Exceptions from DragMove are swallowed.
                if (p.X > 0 && p.X < ActualWidth && p.Y > 0 && p.Y < 30)
                {
                    DragMove();
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The timer starts before the services start, and it runs even if they fail.
            timer.Start();
            try
            {
                // Only the exact appSettings value "Simulator" for key "Container" shows the
                // simulation label.
                if (ConfigurationManager.AppSettings["Container"] == "Simulator")
                {
                    currentStatus.Visibility = Visibility.Visible;
                    currentStatus.Content = "In Simulation Mode";
                }

                // Dispatch and Fire reach the UI thread through this context.
                DelegateExtensions.UIContext = System.Threading.SynchronizationContext.Current;

                // The AppStarting cursor stays until the worker's finally block clears it, whether
                // startup succeeds or fails.
                Mouse.OverrideCursor = Cursors.AppStarting;
                // The window's Dispatcher is passed as the work item's state, so the worker can
                // marshal back. Invoke blocks the worker until the UI thread has run the action.
                System.Threading.ThreadPool.QueueUserWorkItem(o =>
                    {
                        System.Windows.Threading.Dispatcher dispatcher = o as System.Windows.Threading.Dispatcher;
                        try
                        {
                            // The USB port class is registered before the controller's first command.
                            ZalleVia.WAC.RA.UsbPort.ZalleviaUSBPortRegistration.Register();
                            // These run in order, so an exception skips every later step and goes
                            // straight to the error message.
                            WacController.Instance.Start();
                            ZalleVia.MonitorSuspendResume.MonitorSuspendResume.Start();
                        }
                        catch (Exception ex)
                        {
                            LogHelpers.LogError(ex);
                            dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBoxExtensions.ShowErrorMessage(WacMessageId.CONFIG_START_FAILED, ex);
                                }));
                        }
                        finally
                        {
                            dispatcher.Invoke(new Action(() =>
                                {
                                    Mouse.OverrideCursor = null;
                                }));
                        }

                    }
                        , Dispatcher);
            }
            catch (Exception ex)
            {
                LogHelpers.LogError(ex);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // While any routed command is executing, any answer other than Yes cancels the close,
            // and cleanup is skipped.
            if (BaseRoutedCommand.IsAnyCommandExecuting &&
                MessageBoxExtensions.ShowQuestion(WacMessageId.WA_PL_PROMPTBOX_COMMON_INFO_02) != MessageBoxResult.Yes)
            {
                // Cancel exit
                e.Cancel = true;
                return;
            }
            base.OnClosing(e);
            Mouse.OverrideCursor = Cursors.Wait;
            LogHelpers.LogVerbose("Cleaning up for close...");

            // Services are torn down in the order suspend/resume monitor, controller, upgrade
            // manager, under a wait cursor.
            using (new WaitCursor())
            {
                //Cleanup the controller before exit
                ZalleVia.MonitorSuspendResume.MonitorSuspendResume.Stop();
                WacController.Instance.Dispose();
                UpgradeManager.Instance.Dispose();
            }
            LogHelpers.LogVerbose("Closing");
            timer.Stop();
        }

        private void WindowControlBar_HelpEvent(object sender, EventArgs e)
        {
            AboutDlg aboutDlg = new AboutDlg();
            // The about dialog is modal and blocks this window until closed.
            aboutDlg.ShowDialog();
        }
    }
}
