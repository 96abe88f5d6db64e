/*
 * A bindable model of counts and parameters. Each public property stores into a private backing
 * member and then raises PropertyChanged with its own name. The event fires on every assignment,
 * even when the value is unchanged, so bound views refresh each time.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SOLLEVEX
{
    public class CountModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing members are private auto-properties. Writing to them directly raises no
        /// notification, so only the public setters reach a listener.
        /// </summary>
        private uint _Values { get; set; }
        public uint Values
        {
            set
            {
                this._Values = value;
                // The name is a string literal, so renaming the property also means changing this
                // text, or bindings stop updating.
                this.OnPropertyChanged("Values");
            }
            get
            {
                return _Values;
            }
        }

        private uint _jinValues { get; set; }
        /// <summary>
        /// jinValues and chuValues are stored separately from Values, and nothing here keeps the
        /// three consistent.
        /// </summary>
        public uint jinValues
        {
            set
            {
                this._jinValues = value;
                this.OnPropertyChanged("jinValues");
            }
            get
            {
                return _jinValues;
            }
        }

        private uint _chuValues { get; set; }
        public uint chuValues
        {
            set
            {
                this._chuValues = value;
                this.OnPropertyChanged("chuValues");
            }
            get
            {
                return _chuValues;
            }
        }

        private uint _ParamStepValues { get; set; }
        public uint ParamStepValues
        {
            set
            {
                this._ParamStepValues = value;
                this.OnPropertyChanged("ParamStepValues");
            }
            get
            {
                return _ParamStepValues;
            }
        }

        /// <summary>
        /// Delay and close parameters are double while the step is uint, and none of them are range
        /// checked.
        /// </summary>
        private double _ParamDelayValues { get; set; }
        public double ParamDelayValues
        {
            set
            {
                this._ParamDelayValues = value;
                this.OnPropertyChanged("ParamDelayValues");
            }
            get
            {
                return _ParamDelayValues;
            }
        }

        private double _ParamCloseValues { get; set; }
        public double ParamCloseValues
        {
            set
            {
                this._ParamCloseValues = value;
                this.OnPropertyChanged("ParamCloseValues");
            }
            get
            {
                return _ParamCloseValues;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter in this class calls this helper.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber the event is null, and ?. skips the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
