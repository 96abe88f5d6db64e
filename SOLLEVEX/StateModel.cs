/*
 * A bindable state entry holding a State value, a SaveFlag, on and off durations and a Color
 * string. Each setter stores the value and then notifies under the property's literal name, even
 * when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SOLLEVEX
{
    public class StateModel : INotifyPropertyChanged
    {
        /// <summary>
        /// State is an int, so negative values are accepted.
        /// </summary>
        private int _State { get; set; }
        public int State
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

        private uint _SaveFlag { get; set; }
        public uint SaveFlag
        {
            set
            {
                this._SaveFlag = value;
                this.OnPropertyChanged("SaveFlag");
            }
            get
            {
                return _SaveFlag;
            }
        }

        /// <summary>
        /// TwinkON and TwinkOFF are doubles with no check against negative values or zero.
        /// </summary>
        private double _TwinkON { get; set; }
        public double TwinkON
        {
            set
            {
                this._TwinkON = value;
                this.OnPropertyChanged("TwinkON");
            }
            get
            {
                return _TwinkON;
            }
        }

        private double _TwinkOFF { get; set; }
        public double TwinkOFF
        {
            set
            {
                this._TwinkOFF = value;
                this.OnPropertyChanged("TwinkOFF");
            }
            get
            {
                return _TwinkOFF;
            }
        }

        /// <summary>
        /// Color is free text and stays null until assigned.
        /// </summary>
        private string _Color { get; set; }
        public string Color
        {
            set
            {
                this._Color = value;
                this.OnPropertyChanged("Color");
            }
            get
            {
                return _Color;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // If nothing is subscribed, the ?. call skips raising the event.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
