using System;
using System.Windows;
using ZalleVia.WAC.PL.Common;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.PL.MainForm
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : ISingleInstanceApp
	{
		#region variables
		/// <summary>
		/// Every copy must pass this same identifier to SingleInstance so that a second launch can
		/// find the one already running.
		/// </summary>
		private const string Unique = "96868f5c-a3ff-4a50-9656-9ae0b92aba17";
		#endregion

		#region overrides
		/// <summary>
		/// OnStartup
		/// </summary>
		/// <param name="e"></param>
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// Add the event handler for handling unhandled exceptions to the event.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			System.Windows.ResourceDictionary p_resources = WiHDConfig.WiHDLocalization.LoadLanguage(WiHDConfig.WiHDLocalization.GetLanguage());
			if (p_resources!=null)
			{
				if(Resources.MergedDictionaries!=null)
				{
					// This relies on App.xaml declaring one empty placeholder dictionary at index
					// 0. The loaded language dictionary takes its place.
					Resources.MergedDictionaries.RemoveAt(0);
					Resources.MergedDictionaries.Add(p_resources);
				}
				// The business layer's labels are read from the same dictionary.
				ZalleVia.WAC.Common.WiHDLocalization.Strings = p_resources;
			}

			// Logging setup failures are swallowed, so the application still starts without a log.
			try
			{
				LogHelpers.SetupLogging();
				LogHelpers.LogInformation("Application Started");
			}
			catch (Exception)
			{
				//Ignore
			}
		} 
		#endregion

		#region Events
		private void Application_Startup(object sender, StartupEventArgs e)
		{

		}
		
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception exception = e.ExceptionObject as Exception;
			// If ExceptionObject is not an Exception, the message is still shown, with exception
			// passed as null.
			MessageBoxExtensions.ShowErrorMessage(WacMessageId.CONFIG_UNEXPECTED_ERROR, exception);

			try
			{
				if (exception != null)
				{
					LogHelpers.LogError(exception);
				}
			}
			//Ignore error in logging
			catch{}
		}
		#endregion

		[STAThread]
		public static void Main()
		{
			// Only the first copy builds and runs App. Any later launch falls straight through and
			// exits.
			if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
			{
				var application = new App();

				application.InitializeComponent();
				application.Run();

				// Allow single instance code to perform cleanup operations
				SingleInstance<App>.Cleanup();
			}
		}

		//-----------------------------------------------------------------------
		#region ISingleInstanceApp Members

		public bool SignalExternalCommandLineArgs(System.Collections.Generic.IList<string> args)
		{
			// Re-activate already running instance of the application
			if (this.MainWindow.WindowState == WindowState.Minimized)
			{
				// The window is restored first because Activate alone does not bring a minimized
				// window back.
				this.MainWindow.WindowState = WindowState.Normal;
			}
			this.MainWindow.Activate();
			
			return true;
		}

		#endregion
		//-----------------------------------------------------------------------


	}
}
