using System.Windows;

namespace ZalleVia.WAC.PL.CustomControls
{
    /// <summary>
    /// Shows the user guide: the text under the key UserGuideText in the application's language
    /// dictionary.
    /// </summary>
    public partial class UserGuide : Window
    {
        public UserGuide()
        {
            InitializeComponent();
        }
    }
}
