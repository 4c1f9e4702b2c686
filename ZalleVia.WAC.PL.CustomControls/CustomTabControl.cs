using System.Windows.Controls;

namespace ZalleVia.WAC.PL.CustomControls
{
    /// <summary>
    /// The main window's tab control; it keeps TabControl's look and behaviour.
    /// </summary>
    public class CustomTabControl : TabControl
    {
    }
}
