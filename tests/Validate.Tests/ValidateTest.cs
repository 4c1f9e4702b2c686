using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AdapterStandIn;
using UtilLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Validate.Tests
{
    /// <summary>
    /// Each test starts the adapter stand-in under the port name the PortDiscoveryMethod setting
    /// gives (a link in the working directory, where the devcon stand-in finds it too), then runs
    /// WiHDValidate's Main on a UI thread of its own and works its window through its controls.
    /// </summary>
    public abstract class ValidateTest : IDisposable
    {
        /// <summary>
        /// One UI thread runs every start of the program: Mono's Windows Forms hands the
        /// background workers' reports to the thread where Windows Forms first ran.
        /// </summary>
        private static readonly BlockingCollection<string[]> starts = new BlockingCollection<string[]>();
        private static readonly ManualResetEvent ended = new ManualResetEvent(true);

        protected readonly Adapter adapter;
        protected Form form;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "validate-tests");

        static ValidateTest()
        {
            Thread ui = new Thread(() =>
            {
                foreach (string[] commandLine in starts.GetConsumingEnumerable())
                {
                    typeof(WiHDValidate.Form1).Assembly.EntryPoint.Invoke(null, new object[] { commandLine });
                    ended.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
        }

        protected ValidateTest(NameValueCollection settings)
        {
            adapter = new Adapter(settings);
            adapter.Start(ConfigurationManager.AppSettings["PortDiscoveryMethod"], null);
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Runs Main with the command line, as the program starts, and waits for its window.
        /// </summary>
        protected void Start(params string[] commandLine)
        {
            ended.Reset();
            starts.Add(commandLine);
            form = WaitFor(() => Application.OpenForms.OfType<WiHDValidate.Form1>().FirstOrDefault(f => f.IsHandleCreated), 20);
            // Form1_Load has filled the list once the window is shown.
            WaitFor(() => OnUi(() => form.Visible) ? (object)true : null, 20);
        }

        protected T OnUi<T>(Func<T> f)
        {
            return (T)form.Invoke(f);
        }

        protected Control Find(string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        protected void Click(string button)
        {
            OnUi(() => { ((Button)Find(button)).PerformClick(); return 0; });
        }

        protected void SetText(string box, string text)
        {
            OnUi(() => Find(box).Text = text);
        }

        protected string Text(string control)
        {
            return OnUi(() => Find(control).Text);
        }

        /// <summary>
        /// Clicks an Open ... button and chooses the file in the dialog it opens.
        /// </summary>
        protected void ChooseFile(string button, string fileName)
        {
            form.BeginInvoke((Action)(() => ((Button)Find(button)).PerformClick()));
            Form dialog = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Text == "Open" && f.Visible), 20);
            dialog.Invoke((Action)(() =>
            {
                // The file name box: the plain combo box that does not show the file type.
                dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text != "Text Files (*.txt)").Text = fileName;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            }));
            // The click has ended once the file's box shows the name (mBtnOpenTestFile: mEditBoxTestFileName).
            string box = button.Replace("mBtnOpen", "mEditBox") + "Name";
            WaitFor(() => Text(box) == fileName ? (object)true : null, 20);
        }

        /// <summary>
        /// A file in the tests' folder with the given lines.
        /// </summary>
        protected string WriteFile(string name, params string[] lines)
        {
            string fileName = Path.Combine(folder, name);
            File.WriteAllLines(fileName, lines);
            return fileName;
        }

        /// <summary>
        /// Clicks Start Test and waits until the run has ended: PASS or FAIL.
        /// </summary>
        protected string RunTest(int seconds)
        {
            Click("mBtnStartTest");
            return WaitFor(() => OnUi(() => Find("mBtnStartTest").Enabled) ? Text("mLabelResult") : null, seconds);
        }

        /// <summary>
        /// The list's rows: task, result and colour.
        /// </summary>
        protected Tuple<string, string, Color>[] Rows()
        {
            return OnUi(() => ((ListView)Find("mListView")).Items.Cast<ListViewItem>()
                .Select(i => Tuple.Create(i.SubItems[1].Text, i.SubItems[2].Text, i.BackColor)).ToArray());
        }

        protected string Report(string serialNo)
        {
            return File.ReadAllText(Util.mReportFolderPath + @"\" + serialNo + ".csv");
        }

        /// <summary>
        /// True once the program has ended (its window closed, Main returned).
        /// </summary>
        protected bool Ended(int seconds)
        {
            return ended.WaitOne(seconds * 1000);
        }

        protected static T WaitFor<T>(Func<T> value, int seconds) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            T result;
            while ((result = value()) == null)
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(100);
            }
            return result;
        }

        /// <summary>
        /// Closes the window: the program ends.
        /// </summary>
        protected void Close()
        {
            if (!ended.WaitOne(0))
            {
                form.Invoke((Action)(() => form.Close()));
                ended.WaitOne(10000);
            }
        }

        public void Dispose()
        {
            Close();
            Util.mCommandFromShell = "";
            // The closed port ends the API's reader before the next test opens the port again.
            if (Util.mNxpSerialPort != null && Util.mNxpSerialPort.IsOpen)
                Util.mNxpSerialPort.Close();
            Thread.Sleep(500);
            adapter.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
