using System.ComponentModel;
using SOLLEVEX;

namespace SPYJZDW100B
{
    public class MoData : INotifyPropertyChanged
    {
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
        private CountModel[] _CountFxArray { get; set; } = new CountModel[4];
        public CountModel[] CountFxArray
        {
            set
            {
                this._CountFxArray = value;
                this.OnPropertyChanged("CountFxArray");
            }
            get
            {
                return _CountFxArray;
            }
        }
        private StateModel[] _InputStateArray { get; set; } = new StateModel[16];
        public StateModel[] InputStateArray
        {
            set
            {
                this._InputStateArray = value;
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
        private ADModel[] _ADArray { get; set; } = new ADModel[4];
        public ADModel[] ADArray
        {
            set
            {
                this._ADArray = value;
                this.OnPropertyChanged("ADArray");
            }
            get
            {
                return _ADArray;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ADModel : INotifyPropertyChanged
    {
        private uint _values { get; set; }
        public uint values
        {
            set
            {
                this._values = value;
                this.OnPropertyChanged("values");
            }
            get
            {
                return _values;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ADPatternModel
    {
        public uint PatternValues { get; set; }
        public string PatternName { get; set; }
    }
}
