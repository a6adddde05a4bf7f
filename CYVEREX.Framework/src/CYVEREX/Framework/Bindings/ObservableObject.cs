/*
 * Raises PropertyChanged with a given property name so that subclasses can notify
 * INotifyPropertyChanged listeners.
 */
using System.ComponentModel;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Bindings
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [UsedImplicitly]
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
