/*
 * Base class for notifying entities. SetPropertyCustom stores the new value into the caller's
 * field and then raises PropertyChanged under the name of the calling property.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    public abstract class EFBaseNotifyPropertyChangedInstance : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetPropertyCustom<T>(ref T oldValue, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string callerProperty = "")
        {
            // There is no equality check, so every set raises the event even when the value is
            // unchanged.
            oldValue = newValue;
            OnPropertyChanged(callerProperty);
        }

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string callerProperty = "")
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(callerProperty));
        }
    }
}
