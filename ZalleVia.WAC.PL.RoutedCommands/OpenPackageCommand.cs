/*
 * Lets the user pick a package file in a dialog, tells PackageSelected subscribers the chosen
 * path, and saves that path in the application settings. Unlike the other commands, it runs
 * synchronously on the calling thread and never calls BeginExecuting, so it only reads the shared
 * executing flag and never sets it.
 */
using System;
using System.Windows.Forms;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.PL.Common;
using ZalleVia.WAC.PL.RoutedCommands.Properties;

namespace ZalleVia.WAC.PL.RoutedCommands
{
    public class OpenPackageCommand : BaseRoutedCommand
    {
        /// <summary>
        /// Raised with the full path of the chosen file; cancelling the dialog raises nothing.
        /// </summary>
        public event Action<string> PackageSelected;

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        public override bool CanExecute(object parameter)
        {
            // Outside BootLoader mode it also needs user mode, a Disconnected or Connected WAC
            // state and baseband WiHDOn; any exception while reading state counts as false.
            try
            {
                // In BootLoader host mode a package can be picked in any state, even while another
                // command runs.
                if (WacCache.Instance.VersionInfo.HostMode == HostMode.BootLoader)
                    return true;
                else 
                    return CanExecute() &&
                           ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.OperationalMode == ZalleVia.WAC.BL.StateMachine.OperationalModes.UserMode &&
                            ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.WACState != null &&
                           ((ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.WACState != null && ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.WACState == ZalleVia.WAC.BL.StateMachine.WACStates.Disconnected) ||
                           (ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.WACState != null && ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.WACState == ZalleVia.WAC.BL.StateMachine.WACStates.Connected)) &&
                           ZalleVia.WAC.BL.StateMachine.WacStateMachine.Instance.BasebandState == ZalleVia.WAC.BL.StateMachine.BasebandStates.WiHDOn;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void Execute(object parameter)
        {
            // The wait cursor and the dialog are both disposed when the block exits, whether or
            // not a file was chosen.
            using (new WaitCursor())
            using (OpenFileDialog of = new OpenFileDialog())
            {
                // The dialog opens on the last accepted path.
                if (!String.IsNullOrEmpty(Settings.Default.package))
                    of.FileName = Settings.Default.package;
                if (of.ShowDialog() == DialogResult.OK)
                {
                    DelegateExtensions.Fire(PackageSelected, of.FileName, false, false);

                    // Stored only after subscribers have been told, and saved at once.
                    Settings.Default.package = of.FileName;
                    Settings.Default.Save();
                }
            }
        }
    }
}
