using System.ComponentModel;
using SOLLEVEX;

namespace SPYJZDW100B
{
    /// <summary>
    /// 页面数据：SOLLEVEX.MoData 的计数、输入、输出之外，还有方向计数和AD（数组在设置 DataContext 之前填好）
    /// </summary>
    public class MoData : SOLLEVEX.MoData
    {
        /// <summary>
        /// Exactly four slots, and the array is never replaced. Only its elements change, so
        /// bindings must index 0 to 3.
        /// </summary>
        public CountModel[] CountFxArray { get; } = new CountModel[4];

        public ADModel[] ADArray { get; } = new ADModel[4];
    }

    public class ADModel : INotifyPropertyChanged
    {
        private uint _values { get; set; }
        /// <summary>
        /// The change notice names "values", matching this property's own name, so bindings to it
        /// refresh on every set.
        /// </summary>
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
