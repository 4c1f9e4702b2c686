using System;
using System.Windows.Input;

namespace ZalleVia.WAC.PL.Common
{
    /// <summary>
    /// Shows the wait cursor over the whole program until disposed, then puts back the cursor that
    /// was set before. Create and dispose it on the UI thread.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
