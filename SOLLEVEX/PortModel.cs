/*
 * Holds a single bindable on/off State that raises PropertyChanged on every assignment.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SOLLEVEX
{
    public class PortModel : INotifyPropertyChanged
    {
        private bool _State { get; set; }
        public bool State
        {
            set
            {
                this._State = value;
                this.OnPropertyChanged("State");
            }
            get
            {
                return _State;
            }
        }
        /// <summary>
        /// The event stays null until something subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
