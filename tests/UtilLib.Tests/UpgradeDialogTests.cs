/*
 * Drives LorraTo's upgrade dialogs and UtilLib's control helpers on a single background UI thread.
 * StartUiThread creates one STA thread that runs queued actions in order. OnUiThread and Run post
 * work to it and block on a ManualResetEvent until that work ends. Run shows a dialog modally and
 * uses a 100 ms Windows Forms timer to fill in the fields, click the upgrade button, and close the
 * dialog once the button is enabled again. Each UpgradeDialogTests instance writes its own image
 * file, and Run deletes it, so a test can call Run only once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorraTo;
using UtilLib;
using Xunit;

namespace UtilLib.Tests
{
    /// <summary>
    /// LorraTo's dialogs, driven through their controls as a user would, against the adapter
    /// stand-in on the host's serial link.
    /// </summary>
    public class UpgradeDialogTests : HostLinkTest
    {
        private readonly string imageFile = Path.GetTempFileName();
        /// <summary>
        /// Only 0x2000–0x20FFF carries data, byte i being (byte)(i * 13), so 0x2001 holds 13; every
        /// other byte is 0xFF.
        /// </summary>
        private readonly byte[] image = Enumerable.Range(0, 0xE0000).Select(i => i < 0x2000 || i >= 0x21000 ? (byte)0xFF : (byte)(i * 13)).ToArray();

        /// <summary>
        /// Mono's Windows Forms keeps to one UI thread, so every dialog is shown from this one.
        /// </summary>
        private static readonly BlockingCollection<Action> UiThread = StartUiThread();

        /// <summary>
        /// Runs f on the UI thread and gives back its result (or its failure, on this thread).
        /// </summary>
        internal static T OnUiThread<T>(Func<T> f)
        {
            // The closure writes the result or the exception into these locals on the UI thread.
            // The Set in finally wakes this thread even when f throws.
            T result = default(T);
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            UiThread.Add(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            // Waits at most 10 seconds; a hung action fails here instead of blocking the test run.
            Assert.True(done.WaitOne(10000));
            // A failure inside f surfaces as this assertion failing, with the exception shown as
            // the unexpected value.
            Assert.Null(error);
            return result;
        }

        /// <summary>
        /// The thread is a background thread, so it never keeps the process alive, and it is STA,
        /// as Windows Forms requires for its dialogs.
        /// </summary>
        private static BlockingCollection<Action> StartUiThread()
        {
            BlockingCollection<Action> work = new BlockingCollection<Action>();
            Thread ui = new Thread(() =>
            {
                // GetConsumingEnumerable blocks until an action is queued and runs actions one at
                // a time in the order added, so no two dialogs or control calls overlap.
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            return work;
        }

        public UpgradeDialogTests()
        {
            // xUnit builds a new instance for each test, and the base constructor has already
            // opened the link, so every test starts with a fresh image file.
            File.WriteAllBytes(imageFile, image);
        }

        /// <summary>
        /// Shows the dialog, sets its image and repeat count, clicks its upgrade button, and closes
        /// it when the button is enabled again (the run has ended); returns the pass and fail counts.
        /// </summary>
        private string[] Run(Func<Form> newDialog, string fileBox, string upgradeButton, int repeat, Action<Form> choose)
        {
            // Stays null if the dialog closes before the upgrade button is seen enabled after the
            // click.
            string[] counts = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            UiThread.Add(() =>
            {
                Form dialog = newDialog();
                // Searches child controls recursively and takes the first match; a wrong name
                // throws IndexOutOfRangeException.
                Func<string, Control> find = name => dialog.Controls.Find(name, true)[0];
                System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer { Interval = 100 };
                bool started = false;
                poll.Tick += (s, e) =>
                {
                    // The first tick does the setup. choose runs before the fields are filled, so
                    // a picked interface is already in place when the click starts the run.
                    if (!started)
                    {
                        started = true;
                        choose(dialog);
                        find(fileBox).Text = imageFile;
                        find("mEditBoxRepeatCount").Text = repeat.ToString();
                        ((Button)find(upgradeButton)).PerformClick();
                    }
                    else if (find(upgradeButton).Enabled)
                    {
                        // Later ticks poll until the button is enabled again, then read both count
                        // boxes and close the dialog, which lets ShowDialog return.
                        counts = new[] { find("mEditBoxPassCount").Text, find("mEditBoxFailCount").Text };
                        poll.Stop();
                        dialog.Close();
                    }
                };
                // Starting the timer on Shown makes the first tick come after the dialog is
                // visible and its modal loop is running.
                dialog.Shown += (s, e) => poll.Start();
                dialog.ShowDialog();
                // ShowDialog returns only after dialog.Close, so this Set marks the end of the
                // run.
                shown.Set();
            });
            // The whole upgrade, closing included, must finish within 60 seconds.
            Assert.True(shown.WaitOne(60000));
            // Deleting the image here means a second Run in the same test would find no file.
            File.Delete(imageFile);
            return counts;
        }

        [Fact]
        public void HostDialogProgramsTheImageAsOftenAsAsked()
        {
            // The host image is the 0x1000 data bytes from 0x20000, written over the full image
            // file before Run opens it.
            byte[] hostImage = image.Skip(0x20000).Take(0x1000).ToArray();
            File.WriteAllBytes(imageFile, hostImage);

            // Repeat count 2 with nothing to choose: both runs must pass and none may fail.
            string[] counts = Run(() => new DlgHostFirmwareUpgrade(), "mEditBoxUpgradeHostSoftware", "mBtnUpgradeHost", 2, d => { });

            Assert.Equal(new[] { "2", "0" }, counts);
            Assert.Equal(hostImage, adapter.HostFlash.Take(hostImage.Length));
        }

        [Theory]
        [InlineData(EMBEDDED_PROGRAMMING_INTF.HOST_UART)]
        [InlineData(EMBEDDED_PROGRAMMING_INTF.EMBEDDED_UART)]
        [InlineData(EMBEDDED_PROGRAMMING_INTF.EMBEDDED_UART_RAW)]
        public void EmbeddedDialogProgramsTheImageOverEachUart(EMBEDDED_PROGRAMMING_INTF intf)
        {
            // SelectedIndex is set to the enum's numeric value, so this relies on the combo box
            // listing the interfaces in the enum's order.
            string[] counts = Run(() => new DlgEmbeddedFirmwareUpgrade(), "mEditBoxUpgradeEmbeddedSoftware", "mBtnUpgradeEmbedded", 1,
                d => ((ComboBox)d.Controls.Find("mComboBoxProgrammingInterface", true)[0]).SelectedIndex = (int)intf);

            Assert.Equal(new[] { "1", "0" }, counts);
            // Only the 0x20000–0x20FFF window is compared.
            Assert.Equal(image.Skip(0x20000).Take(0x1000), adapter.BasebandFlash.Skip(0x20000).Take(0x1000));
        }
    }

    /// <summary>
    /// The dialogs' edit boxes and log boxes, on the dialogs' UI thread.
    /// </summary>
    public class ControlTests
    {
        [Fact]
        public void MisalignedEditBoxValuesAreRefused()
        {
            // The TextBoxes and the ErrorProvider are created and used on the shared UI thread, as
            // the dialogs' own controls are.
            ERROR_CODE[] results = UpgradeDialogTests.OnUiThread(() =>
            {
                // 4098 (written as 0x1002 and as plain digits) and 6 are not multiples of the last
                // argument, 4, so they are refused. -8 is a multiple and lies in -100..100, so
                // only it gives OK.
                TextBox hex = new TextBox { Text = "0x1002" }, dec = new TextBox { Text = "4098", Tag = "10" };
                TextBox six = new TextBox { Text = "6", Tag = "10" }, minusEight = new TextBox { Text = "-8", Tag = "10" };
                ErrorProvider errors = new ErrorProvider();
                uint address = 0;
                int count = 0;
                return new[]
                {
                    Util.CommonCodeForEditBoxLeave(ref hex, ref errors, 0, 0xFFFF, ref address, 4),
                    Util.CommonCodeForEditBoxLeave(ref dec, ref errors, 0, 0xFFFF, ref address, 4),
                    Util.CommonCodeForEditBoxLeave(ref six, ref errors, -100, 100, ref count, 4),
                    Util.CommonCodeForEditBoxLeave(ref minusEight, ref errors, -100, 100, ref count, 4),
                };
            });
            Assert.Equal(new[] { ERROR_CODE.ERROR, ERROR_CODE.ERROR, ERROR_CODE.ERROR, ERROR_CODE.OK }, results);
        }

        [Fact]
        public void TaggedLogLinesAreColouredAndTheUsersSelectionIsNot()
        {
            Color[] colours = UpgradeDialogTests.OnUiThread(() =>
            {
                RichTextBox log = new RichTextBox();
                // The earlier line's colour is read before AppendText, so the test can show that
                // it stays unchanged.
                log.AppendText("earlier line\r\n");
                log.Select(0, 7);
                Color earlier = log.SelectionColor;
                string text = "(1)UE: failed\r\n(2)UI: noted";
                TextWriter noFile = null;

                Util.AppendText(ref log, ref text, false, false, false, true, ref noFile, 0, 0, true);

                // Selects the first occurrence of s and reads its colour; this moves the
                // selection, so it runs only after the append.
                Func<string, Color> colourOf = s => { log.Select(log.Text.IndexOf(s), s.Length); return log.SelectionColor; };
                return new[] { earlier, colourOf("earlier"), colourOf("(1)UE"), colourOf("(2)UI") };
            });
            Assert.Equal(colours[0], colours[1]);
            Assert.Equal(Color.Red, colours[2]);
            Assert.Equal(Color.Blue, colours[3]);
        }
    }

    public class HostProgrammerTests : HostLinkTest
    {
        /// <summary>
        /// The Adapter gets LockedFromPage 2; with that setting, programming a 0x400-byte image
        /// must fail.
        /// </summary>
        public HostProgrammerTests() : base(new NameValueCollection { { "LockedFromPage", "2" } })
        {
        }

        [Fact]
        public void ALockedPageOrAMissingImageFails()
        {
            string imageFile = Path.GetTempFileName();
            File.WriteAllBytes(imageFile, new byte[0x400]);
            Atmel91SambaWithStage1BootLoader programmer = new Atmel91SambaWithStage1BootLoader(imageFile, null);

            // Program returns -1 and mFlashStatusRegister2 reads 0x05. The first 0x200 bytes of
            // host flash equal the image's zero bytes.
            Assert.Equal(-1, programmer.Program(false));
            Assert.Equal(0x05u, programmer.mFlashStatusRegister2);
            Assert.Equal(new byte[0x200], adapter.HostFlash.Take(0x200));

            File.Delete(imageFile);
            // Once the file is deleted, Program on the same object fails again with -1.
            Assert.Equal(-1, programmer.Program(false));
        }
    }
}
