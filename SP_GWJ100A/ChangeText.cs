using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SP_GWJ100A {
    /// <summary>
    /// 页面绑定的数据（MainPage 构造时先设 DataContext，再给各集合赋值，故属性需通知）
    /// </summary>
    public static class ChangeText {
        public static DataListModel dataListModel = new DataListModel();
    }

    public class NotifyBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null) {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class DataListModel : NotifyBase {
        private ObservableCollection<int> stateWcOne;
        private ObservableCollection<int> stateWcTwo;
        private ObservableCollection<JiShuParam> jsParams;
        private ObservableCollection<ShuChuParam> scParams;
        private ObservableCollection<HuJiaoZhuangTai> hjStates;
        /// <summary>计数值（两路）</summary>
        public ObservableCollection<int> StateWcOne { get => stateWcOne; set => Set(ref stateWcOne, value); }
        /// <summary>输出状态（四路）：-1 未知，0 断开，1 导通，2 闪烁</summary>
        public ObservableCollection<int> StateWcTwo { get => stateWcTwo; set => Set(ref stateWcTwo, value); }
        /// <summary>计数参数（两路）</summary>
        public ObservableCollection<JiShuParam> JsParams { get => jsParams; set => Set(ref jsParams, value); }
        /// <summary>输出参数（四路）</summary>
        public ObservableCollection<ShuChuParam> ScParams { get => scParams; set => Set(ref scParams, value); }
        /// <summary>呼叫状态（五路）</summary>
        public ObservableCollection<HuJiaoZhuangTai> HjStates { get => hjStates; set => Set(ref hjStates, value); }
    }

    /// <summary>计数参数：步长、间隔时间、闭合时间</summary>
    public class JiShuParam : NotifyBase {
        private int stepsValue;
        private string jianGesValue;
        private string biHesValue;
        public int StepsValue { get => stepsValue; set => Set(ref stepsValue, value); }
        public string JianGesValue { get => jianGesValue; set => Set(ref jianGesValue, value); }
        public string BiHesValue { get => biHesValue; set => Set(ref biHesValue, value); }
    }

    /// <summary>输出参数：断电保存、导通时间、断开时间</summary>
    public class ShuChuParam : NotifyBase {
        private bool saveIdent;
        private string openTime;
        private string breakTime;
        public bool SaveIdent { get => saveIdent; set => Set(ref saveIdent, value); }
        public string OpenTime { get => openTime; set => Set(ref openTime, value); }
        public string BreakTime { get => breakTime; set => Set(ref breakTime, value); }
    }

    /// <summary>呼叫状态：保存标识、呼叫状态</summary>
    public class HuJiaoZhuangTai : NotifyBase {
        private bool callIndent;
        private int callState;
        public bool CallIndent { get => callIndent; set => Set(ref callIndent, value); }
        public int CallState { get => callState; set => Set(ref callState, value); }
    }
}
