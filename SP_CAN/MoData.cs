/*
 * Holds view-model state for a device panel as fixed-size arrays of input states, output states,
 * counters and ports, each element raising its own change notifications. MoData raises
 * PropertyChanged only when a whole array is replaced. Assigning an array element, or changing a
 * property of an element, raises the event on that element or nowhere at all. Every setter here
 * raises its event even when the new value equals the old one.
 */
using System.ComponentModel;

namespace SP_CAN
{
    public class MoData : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing values are private auto-properties, not fields. The arrays start with 16, 9,
        /// 8 and 3 slots, and every slot is null until an element is created, so code reading them
        /// must fill or null-check each slot first.
        /// </summary>
        private StateModel[] _InputStateArray { get; set; } = new StateModel[16];
        /// <summary>
        /// Replacing the array notifies listeners, but writing InputStateArray[i] = x does not, so
        /// bound views see that change only through the element's own events.
        /// </summary>
        public StateModel[] InputStateArray
        {
            get { return _InputStateArray; }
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

        /// <summary>
        /// Eight counter slots to begin with; the setter accepts a replacement array of any length.
        /// </summary>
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

        /// <summary>
        /// Each setter raises this with its property name written as a string literal. Renaming a
        /// property means changing the matching literal too, or bindings stop updating.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising a no-op when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// A single on/off flag held in one PortArray slot, notifying on every set.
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
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Counter entry: a current value plus step, delay and close parameters, each notifying
    /// separately.
    /// </summary>
    public class CountModel : INotifyPropertyChanged
    {
        private uint _Values { get; set; }
        public uint Values
        {
            get { return _Values; }
            set
            {
                _Values = value;
                OnPropertyChanged("Values");
            }
        }

        private uint _ParamStepValues { get; set; }
        public uint ParamStepValues
        {
            get { return _ParamStepValues; }
            set
            {
                _ParamStepValues = value;
                OnPropertyChanged("ParamStepValues");
            }
        }

        private double _ParamDelayValues { get; set; }
        public double ParamDelayValues
        {
            get { return _ParamDelayValues; }
            set
            {
                _ParamDelayValues = value;
                OnPropertyChanged("ParamDelayValues");
            }
        }

        private double _ParamCloseValues { get; set; }
        public double ParamCloseValues
        {
            get { return _ParamCloseValues; }
            set
            {
                _ParamCloseValues = value;
                OnPropertyChanged("ParamCloseValues");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Input or output entry holding a state code, a save flag, the TwinkON and TwinkOFF doubles
    /// and a color string.
    /// </summary>
    public class StateModel : INotifyPropertyChanged
    {
        private int _State { get; set; }
        public int State
        {
            get { return _State; }
            set
            {
                _State = value;
                OnPropertyChanged("State");
            }
        }

        private uint _SaveFlag { get; set; }
        public uint SaveFlag
        {
            get { return _SaveFlag; }
            set
            {
                _SaveFlag = value;
                OnPropertyChanged("SaveFlag");
            }
        }

        private double _TwinkON { get; set; }
        public double TwinkON
        {
            get { return _TwinkON; }
            set
            {
                _TwinkON = value;
                OnPropertyChanged("TwinkON");
            }
        }

        private double _TwinkOFF { get; set; }
        public double TwinkOFF
        {
            get { return _TwinkOFF; }
            set
            {
                _TwinkOFF = value;
                OnPropertyChanged("TwinkOFF");
            }
        }

        private string _Color { get; set; }
        public string Color
        {
            get { return _Color; }
            set
            {
                _Color = value;
                OnPropertyChanged("Color");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }


}
