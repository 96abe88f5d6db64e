/*
 * Groups the device state into fixed-size arrays: 16 input and 9 output StateModel entries, 8
 * CountModel and 3 PortModel.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SOLLEVEX
{
    public class MoData : INotifyPropertyChanged
    {
        /// <summary>
        /// The array is allocated, but every slot is null until filled, so readers must fill the
        /// slots before touching an element's members.
        /// </summary>
        private StateModel[] _InputStateArray { get; set; } = new StateModel[16];
        public StateModel[] InputStateArray
        {
            set
            {
                this._InputStateArray = value;
                // This fires only when the whole array is replaced. Assigning an element such as
                // InputStateArray[0] raises nothing here; changes inside an element come through
                // that element's own PropertyChanged.
                this.OnPropertyChanged("InputStateArray");
            }
            get
            {
                return _InputStateArray;
            }
        }
        private StateModel[] _OutputStateArray { get; set; } = new StateModel[9];
        public StateModel[] OutputStateArray
        {
            set
            {
                this._OutputStateArray = value;
                this.OnPropertyChanged("OutputStateArray");
            }
            get
            {
                return _OutputStateArray;
            }
        }
        /// <summary>
        /// It holds eight CountModel slots, each starting null.
        /// </summary>
        private CountModel[] _CountArray { get; set; } = new CountModel[8];
        public CountModel[] CountArray
        {
            set
            {
                this._CountArray = value;
                this.OnPropertyChanged("CountArray");
            }
            get
            {
                return _CountArray;
            }
        }
        /// <summary>
        /// Its three PortModel slots, like the other arrays, start as null.
        /// </summary>
        private PortModel[] _PortArray { get; set; } = new PortModel[3];
        public PortModel[] PortArray
        {
            set
            {
                this._PortArray = value;
                this.OnPropertyChanged("PortArray");
            }
            get
            {
                return _PortArray;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
