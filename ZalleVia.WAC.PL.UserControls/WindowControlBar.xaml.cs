using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalleVia.WAC.PL.UserControls
{
    /// <summary>
    /// The window's title row: the window's title and a help button, which raises HelpEvent.
    /// </summary>
    public partial class WindowControlBar : UserControl
    {
        public event EventHandler HelpEvent;

        public WindowControlBar()
        {
            InitializeComponent();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            EventHandler handler = HelpEvent;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
