/*
 * Holds observable state for data binding: arrays of input states, output states, counters and
 * ports. Each array raises PropertyChanged only when the whole array is replaced through its
 * public setter. PortModel raises its own PropertyChanged when its State flag changes. Listeners
 * on MoData alone therefore do not see changes to individual elements.
 */
using System.ComponentModel;
using SOLLEVEX;

namespace SP_WG200C_JD
{
    public class MoData : INotifyPropertyChanged
    {

        /// <summary>
        /// The initial sizes are 16 inputs, 9 outputs, 8 counters and 3 ports. The setters accept
        /// arrays of any length.
        /// </summary>
        private StateModel[] _InputStateArray { get; set; } = new StateModel[16];
        public StateModel[] InputStateArray
        {
            get { return _InputStateArray; }
            // Notifies only when the array is reassigned. Writing InputStateArray[i] does not
            // raise this event.
            set
            {
                _InputStateArray = value;
                OnPropertyChanged("InputStateArray");
            }
        }
        private StateModel[] _OutputStateArray { get; set; } = new StateModel[9];
        public StateModel[] OutputStateArray
        {
            get { return _OutputStateArray; }
            set
            {
                _OutputStateArray = value;
                OnPropertyChanged("OutputStateArray");
            }
        }
        private CountModel[] _CountArray { get; set; } = new CountModel[8];
        public CountModel[] CountArray
        {
            get { return _CountArray; }
            set
            {
                _CountArray = value;
                OnPropertyChanged("CountArray");
            }
        }
        /// <summary>
        /// PortModel is a class, so the three entries start as null until code assigns them.
        /// </summary>
        private PortModel[] _PortArray { get; set; } = new PortModel[3];
        public PortModel[] PortArray
        {
            get { return _PortArray; }
            set
            {
                _PortArray = value;
                OnPropertyChanged("PortArray");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends this object as the sender and the changed property's name.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Reports each assignment of State, even when the value is unchanged.
    /// </summary>
    public class PortModel : INotifyPropertyChanged
    {
        private bool _State { get; set; }
        public bool State
        {
            get { return _State; }
            set
            {
                _State = value;
                OnPropertyChanged("State");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
