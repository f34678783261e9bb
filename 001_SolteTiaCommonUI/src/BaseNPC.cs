/*
 * Base for bindable objects: SetPropertyCustom writes a new value into a backing field and then
 * raises PropertyChanged named after the calling property. It raises the event on every set, even
 * when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace SolteTia.CommonUI
{
    abstract class BaseNPC : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal void SetPropertyCustom<T>(ref T oldValue, T newValue, [CallerMemberName] string callerProperty = "")
        {
            oldValue = newValue;
            OnPropertyChanged(callerProperty);
        }


        public void OnPropertyChanged([CallerMemberName] string callerProperty = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(callerProperty));
        }
    }
}
