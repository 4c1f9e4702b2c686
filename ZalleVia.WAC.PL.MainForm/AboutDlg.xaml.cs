using System;
using System.Windows;
using System.Windows.Controls;
using ZalleVia.WAC.PL.CustomControls;
using System.Reflection;


namespace ZalleVia.WAC.PL.MainForm
{
    /// <summary>
    /// Interaction logic for AboutDlg.xaml
    /// </summary>
    public partial class AboutDlg : Window
    {
        public AboutDlg()
        {
            InitializeComponent();
            lblCopyRight.Content = GetCopyRight() + Environment.NewLine + Environment.NewLine +
                                        " All Rights Reserved." + Environment.NewLine +
                                        " Fabrikam Devices and the Fabrikam Devices logo are the trademarks of Fabrikam Devices, Inc." + Environment.NewLine +
                                        " The WiHD™ logo is licensed for use by WirelessHD, LLC." + Environment.NewLine +
                                        " The Software is protected by copyright and other intellectual property laws and treaties." + Environment.NewLine +
                                        " Fabrikam Devices owns the title, copyright, and other intellectual property rights in the Software." + Environment.NewLine +
                                        Environment.NewLine +
                                        " The Software is licensed, not sold.  www.fabrikam.example." + Environment.NewLine +
                                        " Unauthorized reproduction of this program, or any portion of it, may result in " + Environment.NewLine +
                                        " civil or criminal penalties." +
                                        "You may not reverse engineer, decompile, or disassemble " + Environment.NewLine +
                                        " the Software except and only to the extent that such activity is expressly permitted " + Environment.NewLine +
                                        " by applicable law notwithstanding this limitation.";
            lblVersion.Content = "V" + GetVersion();
        }

        public static string GetVersion()
        {
            string version = "";
            Assembly asm = System.Reflection.Assembly.GetEntryAssembly();
            // Version.ToString() yields all four parts: major.minor.build.revision.
            version = asm.GetName().Version.ToString();

            return version;
        }
        public static string GetCopyRight()
        {
            string cr = "";
            Assembly asm = System.Reflection.Assembly.GetEntryAssembly();
            // Passing true includes inherited attributes. The loop keeps the first
            // AssemblyCopyrightAttribute it meets and stops there.
            object[] myAttributes = asm.GetCustomAttributes(true);
            foreach (object atr in myAttributes)
            {
                if (atr is AssemblyCopyrightAttribute)
                {
                    AssemblyCopyrightAttribute copyright = atr as AssemblyCopyrightAttribute;
                    cr = copyright.Copyright;
                    break;
                }
            }

            return cr;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The guide opens modelessly with this dialog as owner. Any exception from
                // creating or showing it is swallowed, so the about dialog stays open.
                new UserGuide() { Owner = this }.Show();
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
