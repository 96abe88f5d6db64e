/*
 * Holds the values the page binds to, and every property setter raises PropertyChanged under its
 * own name so bound controls refresh. MainPage's reply handlers change the two
 * ObservableCollection properties in place, which notifies bindings through the collections' own
 * change events. Replacing a whole collection through its setter raises a property change instead.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SP_ANWG_LORA100A
{
    public class MoData : INotifyPropertyChanged
    {
        /// <summary>
        /// The private auto-properties serve as backing stores; the public wrappers add the change
        /// notification.
        /// </summary>
        private int _State { get; set; } 
        /// <summary>
        /// 0000-0004代表红、绿、黄、白、蓝灯显示，通道可选， 
        /// 0xFF 代表彩虹灯显示 
        /// 若在0x11指令置 0x01 保存则在指令里可查看
        /// </summary>
        public int State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
                // The string must match the property name exactly, or bindings to State will not
                // refresh.
                OnPropertyChanged("State");
            }
        }
        private uint _SaveFlag { get; set; } 
        /// <summary>
        /// 置 0x01 保存
        /// </summary>
        public uint SaveFlag
        {
            get
            {
                return _SaveFlag;
            }
            set
            {
                _SaveFlag = value;
                OnPropertyChanged("SaveFlag");
            }
        }
        private double _TwinkON { get; set; } 
        /// <summary>
        /// 0-99.9 秒， 警灯状态4（蓝色）时，本参数无效
        /// </summary>
        public double TwinkON
        {
            get
            {
                return _TwinkON;
            }
            set
            {
                _TwinkON = value;
                OnPropertyChanged("TwinkON");
            }
        }
        private double _TwinkOFF { get; set; } 
        /// <summary>
        /// 0-99.9 秒， 警灯状态4（蓝色）时，本参数无效
        /// </summary>
        public double TwinkOFF
        {
            get
            {
                return _TwinkOFF;
            }
            set
            {
                _TwinkOFF = value;
                OnPropertyChanged("TwinkOFF");
            }
        }
        private string _Color{ get; set; } 
        /// <summary>
        /// 具体颜色
        /// </summary>
        public string Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
                OnPropertyChanged("Color");
            }
        }
        /// <summary>
        /// Public despite the underscore, so code can reach this same instance directly; assigning
        /// it here raises no notification, unlike the Equipment setter.
        /// </summary>
        public ObservableCollection<string> _equinment { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// 设备信息的返回
        /// </summary>
        public ObservableCollection<string> Equipment
        {
            get
            {
                return _equinment;
            }
            set
            {
                _equinment = value;
                OnPropertyChanged("Equipment");
            }
        }
        public ObservableCollection<string> _deviceAddress { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// 设备地址返回
        /// </summary>
        public ObservableCollection<string> DeviceAddress
        {
            get
            {
                return _deviceAddress;
            }
            set
            {
                _deviceAddress = value;
                OnPropertyChanged("DeviceAddress");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when some binding or handler has subscribed; with none, the
            // setters just store the value.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
