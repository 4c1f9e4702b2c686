using System.ComponentModel;

namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// Base of the models that views bind to.
    /// </summary>
    public abstract class WacModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
