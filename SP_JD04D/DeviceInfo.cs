/*
 * Holds the readings and settings of one device as a flat set of bindable properties, so that a
 * view can show and edit them and be told when any of them changes. Every settable property
 * follows one pattern: its setter stores the value in a private backing field and then calls
 * RaisePropertyChange with the property's own name. RaisePropertyChange fires the PropertyChanged
 * event to whoever is subscribed, and that event is the only state the properties share.
 * WirelessChannelSource is the one computed member: it has no field or setter and builds a new
 * list of channel labels on each read. No setter checks ranges, compares old and new values, or
 * relates one property to another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

namespace SP_JD04D
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly. It implements
    /// INotifyPropertyChanged so that data binding can subscribe to PropertyChanged and refresh
    /// whenever a setter runs.
    /// </summary>
    class DeviceInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        decimal? _CurrentTime;
        /// <summary>
        /// Written on one line but works like the rest: a null value is stored and announced like
        /// any other, and listeners re-read the getter after the event to see it.
        /// </summary>
        public decimal? CurrentTime { get { return _CurrentTime; } set { _CurrentTime = value; RaisePropertyChange("CurrentTime"); } }
        /// <summary>
        /// Nullable fields such as this one start as null until first set. Non-nullable value
        /// fields further down start at 0, false or TimeSpan.Zero, and strings start as null. A
        /// listener cannot tell such a default from a value that was actually assigned.
        /// </summary>
        private int? _WirelessState;
        public int? WirelessState
        {
            get
            {
                return _WirelessState;
            }
            set
            {
                _WirelessState = value;
                RaisePropertyChange("WirelessState");
            }
        }

        /// <summary>
        /// Stored as a plain integer; this class never converts between it and the strings in
        /// WirelessChannelSource.
        /// </summary>
        int? _WirelessChannel;
        public int? WirelessChannel
        {
            get
            {
                return _WirelessChannel;
            }
            set
            {
                _WirelessChannel = value;
                RaisePropertyChange("WirelessChannel");
            }
        }

        /// <summary>
        /// Computed on every read, with no backing field and no change notification, so each get
        /// returns a new list. A binding sees it only when it reads the property, and editing a
        /// returned list has no effect on later reads.
        /// </summary>
        public List<string> WirelessChannelSource
        {
            get
            {
                List<string> wirelessChannlList = new List<string>();
                // 230 steps of 0.5 starting at 410 cover 410 to 524.5 inclusive. For example, i =
                // 0 gives 410, i = 1 gives 410.5, and i = 229 gives 410 + 114.5 = 524.5.
                for (int i = 0; i < 230; i++)
                {
                    // The sum is a double formatted with the current culture. Whole values print
                    // without a decimal part ("410", "411") and halves print with one digit
                    // ("410.5"). The decimal separator comes from the culture, so it is a comma in
                    // some locales.
                    wirelessChannlList.Add(string.Format("{0}", 410 + i * 0.5));
                }
                return wirelessChannlList;
            }
        }

        int? _WirelessPower;
        public int? WirelessPower
        {
            get
            {
                return _WirelessPower;
            }
            set
            {
                _WirelessPower = value;
                RaisePropertyChange("WirelessPower");
            }
        }

        /// <summary>
        /// Typed double, while EarthWireR and the other R-named values below are decimal. Comparing
        /// this threshold with them therefore needs an explicit conversion between double and
        /// decimal.
        /// </summary>
        double? _EarthWireRAlarmThreshold;
        public double? EarthWireRAlarmThreshold
        {
            get
            {
                return _EarthWireRAlarmThreshold;
            }
            set
            {
                _EarthWireRAlarmThreshold = value;
                RaisePropertyChange("EarthWireRAlarmThreshold");
            }
        }

        /// <summary>
        /// A nullable decimal kept separate from the int? EarthWireState below; setting one never
        /// updates the other.
        /// </summary>
        decimal? _EarthWireIsState;
        public decimal? EarthWireIsState { get { return _EarthWireIsState; } set { _EarthWireIsState = value; RaisePropertyChange("EarthWireIsState"); } }

        /// <summary>
        /// PasswordState and Password are independent. Setting Password does not change
        /// PasswordState, and neither setter looks at the other.
        /// </summary>
        bool _PasswordState;
        public bool PasswordState
        {
            get
            {
                return _PasswordState;
            }
            set
            {
                _PasswordState = value;
                RaisePropertyChange("PasswordState");
            }
        }

        bool _IsScreenRote;
        public bool IsScreenRote
        {
            get
            {
                return _IsScreenRote;
            }
            set
            {
                _IsScreenRote = value;
                RaisePropertyChange("IsScreenRote");
            }
        }

        /// <summary>
        /// Stored exactly as given, so empty and null strings are accepted and announced like any
        /// other value.
        /// </summary>
        string _Password;
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
                RaisePropertyChange("Password");
            }
        }

        int? _SleepDelayTime;
        public int? SleepDelayTime
        {
            get
            {
                return _SleepDelayTime;
            }
            set
            {
                _SleepDelayTime = value;
                RaisePropertyChange("SleepDelayTime");
            }
        }

        int? _LoRaSpeed;
        public int? LoRaSpeed
        {
            get
            {
                return _LoRaSpeed;
            }
            set
            {
                _LoRaSpeed = value;
                RaisePropertyChange("LoRaSpeed");
            }
        }

        /// <summary>
        /// A plain bool that reads false until assigned, so it cannot express an unknown state the
        /// way the nullable ints can.
        /// </summary>
        bool _RS485State;
        public bool RS485State
        {
            get
            {
                return _RS485State;
            }
            set
            {
                _RS485State = value;
                RaisePropertyChange("RS485State");
            }
        }

        /// <summary>
        /// Unlike the nullable fields above, this is a plain int that reads 0 until assigned. Any
        /// allowed set of baud rates is not enforced here.
        /// </summary>
        int _RS485BaudRate;
        public int RS485BaudRate
        {
            get
            {
                return _RS485BaudRate;
            }
            set
            {
                _RS485BaudRate = value;
                RaisePropertyChange("RS485BaudRate");
            }
        }

        int? _IRModel;
        public int? IRModel
        {
            get
            {
                return _IRModel;
            }
            set
            {
                _IRModel = value;
                RaisePropertyChange("IRModel");
            }
        }
        /// <summary>
        /// A byte, so the stored value is always between 0 and 255. A caller holding an int must
        /// cast, and an unchecked cast keeps only the low 8 bits, so 300 becomes 44.
        /// </summary>
        byte _IRDistance;
        public byte IRDistance
        {
            get
            {
                return _IRDistance;
            }
            set
            {
                _IRDistance = value;
                RaisePropertyChange("IRDistance");
            }
        }
        /// <summary>
        /// SerialNumber, ZhenNumber and Version are free strings with no format check, and null is
        /// a valid stored value.
        /// </summary>
        string _SerialNumber;
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                _SerialNumber = value;
                RaisePropertyChange("SerialNumber");
            }
        }
        string _ZhenNumber;
        public string ZhenNumber
        {
            get
            {
                return _ZhenNumber;
            }
            set
            {
                _ZhenNumber = value;
                RaisePropertyChange("ZhenNumber");
            }
        }
        /// <summary>
        /// FiveValue and HunderValue are non-nullable decimals, so they read 0 until set and cannot
        /// express a missing reading.
        /// </summary>
        decimal _FiveValue;
        public decimal FiveValue
        {
            get
            {
                return _FiveValue;
            }
            set
            {
                _FiveValue = value;
                RaisePropertyChange("FiveValue");
            }
        }
        decimal _HunderValue;
        public decimal HunderValue
        {
            get
            {
                return _HunderValue;
            }
            set
            {
                _HunderValue = value;
                RaisePropertyChange("HunderValue");
            }
        }
        string _Version;
        public string Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
                RaisePropertyChange("Version");
            }
        }
        /// <summary>
        /// The numbered RLower and RUpper values 1 to 4 are stored independently. No setter
        /// compares a lower value with its upper one, so a lower value above its upper is accepted
        /// and announced.
        /// </summary>
        decimal _RLower1;
        public decimal RLower1
        {
            get
            {
                return _RLower1;
            }
            set
            {
                _RLower1 = value;
                RaisePropertyChange("RLower1");
            }
        }
        decimal _RUpper1;
        public decimal RUpper1
        {
            get
            {
                return _RUpper1;
            }
            set
            {
                _RUpper1 = value;
                RaisePropertyChange("RUpper1");
            }
        }
        decimal _Frequency;
        public decimal Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                _Frequency = value;
                RaisePropertyChange("Frequency");
            }
        }
        /// <summary>
        /// A plain int that reads 0 until assigned; no range is applied.
        /// </summary>
        int _XDValue;
        public int XDValue
        {
            get
            {
                return _XDValue;
            }
            set
            {
                _XDValue = value;
                RaisePropertyChange("XDValue");
            }
        }
        decimal _RLower2;
        public decimal RLower2
        {
            get
            {
                return _RLower2;
            }
            set
            {
                _RLower2 = value;
                RaisePropertyChange("RLower2");
            }
        }
        decimal _RUpper2;
        public decimal RUpper2
        {
            get
            {
                return _RUpper2;
            }
            set
            {
                _RUpper2 = value;
                RaisePropertyChange("RUpper2");
            }
        }
        decimal _RLower3;
        public decimal RLower3
        {
            get
            {
                return _RLower3;
            }
            set
            {
                _RLower3 = value;
                RaisePropertyChange("RLower3");
            }
        }
        decimal _RUpper3;
        public decimal RUpper3
        {
            get
            {
                return _RUpper3;
            }
            set
            {
                _RUpper3 = value;
                RaisePropertyChange("RUpper3");
            }
        }
        decimal _RLower4;
        public decimal RLower4
        {
            get
            {
                return _RLower4;
            }
            set
            {
                _RLower4 = value;
                RaisePropertyChange("RLower4");
            }
        }
        decimal _RUpper4;
        public decimal RUpper4
        {
            get
            {
                return _RUpper4;
            }
            set
            {
                _RUpper4 = value;
                RaisePropertyChange("RUpper4");
            }
        }

        /// <summary>
        /// The four OpenTime/CloseTime pairs are TimeSpan values starting at TimeSpan.Zero.
        /// TimeSpan allows negative values and values beyond 24 hours, and nothing here limits them
        /// or orders an open time before its close time.
        /// </summary>
        TimeSpan _OpenTime1;
        public TimeSpan OpenTime1
        {
            get
            {
                return _OpenTime1;
            }
            set
            {
                _OpenTime1 = value;
                RaisePropertyChange("OpenTime1");
            }
        }

        TimeSpan _CloseTime1;
        public TimeSpan CloseTime1
        {
            get
            {
                return _CloseTime1;
            }
            set
            {
                _CloseTime1 = value;
                RaisePropertyChange("CloseTime1");
            }
        }

        TimeSpan _OpenTime2;
        public TimeSpan OpenTime2
        {
            get
            {
                return _OpenTime2;
            }
            set
            {
                _OpenTime2 = value;
                RaisePropertyChange("OpenTime2");
            }
        }

        TimeSpan _CloseTime2;
        public TimeSpan CloseTime2
        {
            get
            {
                return _CloseTime2;
            }
            set
            {
                _CloseTime2 = value;
                RaisePropertyChange("CloseTime2");
            }
        }

        TimeSpan _OpenTime3;
        public TimeSpan OpenTime3
        {
            get
            {
                return _OpenTime3;
            }
            set
            {
                _OpenTime3 = value;
                RaisePropertyChange("OpenTime3");
            }
        }

        TimeSpan _CloseTime3;
        public TimeSpan CloseTime3
        {
            get
            {
                return _CloseTime3;
            }
            set
            {
                _CloseTime3 = value;
                RaisePropertyChange("CloseTime3");
            }
        }

        TimeSpan _OpenTime4;
        public TimeSpan OpenTime4
        {
            get
            {
                return _OpenTime4;
            }
            set
            {
                _OpenTime4 = value;
                RaisePropertyChange("OpenTime4");
            }
        }

        TimeSpan _CloseTime4;
        public TimeSpan CloseTime4
        {
            get
            {
                return _CloseTime4;
            }
            set
            {
                _CloseTime4 = value;
                RaisePropertyChange("CloseTime4");
            }
        }

        /// <summary>
        /// IRState, WristStrapState and WristStrapR repeat one pattern per numbered slot 1 to 4.
        /// Each property is independent, and setting one raises the event for that name only.
        /// </summary>
        int? _IRState1;
        public int? IRState1
        {
            get
            {
                return _IRState1;
            }
            set
            {
                _IRState1 = value;
                RaisePropertyChange("IRState1");
            }
        }
        int? _IRState2;
        public int? IRState2
        {
            get
            {
                return _IRState2;
            }
            set
            {
                _IRState2 = value;
                RaisePropertyChange("IRState2");
            }
        }
        int? _IRState3;
        public int? IRState3
        {
            get
            {
                return _IRState3;
            }
            set
            {
                _IRState3 = value;
                RaisePropertyChange("IRState3");
            }
        }
        int? _IRState4;
        public int? IRState4
        {
            get
            {
                return _IRState4;
            }
            set
            {
                _IRState4 = value;
                RaisePropertyChange("IRState4");
            }
        }

        int? _WristStrapState1;
        public int? WristStrapState1
        {
            get
            {
                return _WristStrapState1;
            }
            set
            {
                _WristStrapState1 = value;
                RaisePropertyChange("WristStrapState1");
            }
        }

        int? _WristStrapState2;
        public int? WristStrapState2
        {
            get
            {
                return _WristStrapState2;
            }
            set
            {
                _WristStrapState2 = value;
                RaisePropertyChange("WristStrapState2");
            }
        }

        int? _WristStrapState3;
        public int? WristStrapState3
        {
            get
            {
                return _WristStrapState3;
            }
            set
            {
                _WristStrapState3 = value;
                RaisePropertyChange("WristStrapState3");
            }
        }

        int? _WristStrapState4;
        public int? WristStrapState4
        {
            get
            {
                return _WristStrapState4;
            }
            set
            {
                _WristStrapState4 = value;
                RaisePropertyChange("WristStrapState4");
            }
        }

        /// <summary>
        /// WristStrapR values are nullable decimals. A slot can therefore hold null here while its
        /// WristStrapState holds a number, or the reverse.
        /// </summary>
        decimal? _WristStrapR1;
        public decimal? WristStrapR1
        {
            get
            {
                return _WristStrapR1;
            }
            set
            {
                _WristStrapR1 = value;
                RaisePropertyChange("WristStrapR1");
            }
        }

        decimal? _WristStrapR2;
        public decimal? WristStrapR2
        {
            get
            {
                return _WristStrapR2;
            }
            set
            {
                _WristStrapR2 = value;
                RaisePropertyChange("WristStrapR2");
            }
        }

        decimal? _WristStrapR3;
        public decimal? WristStrapR3
        {
            get
            {
                return _WristStrapR3;
            }
            set
            {
                _WristStrapR3 = value;
                RaisePropertyChange("WristStrapR3");
            }
        }

        decimal? _WristStrapR4;
        public decimal? WristStrapR4
        {
            get
            {
                return _WristStrapR4;
            }
            set
            {
                _WristStrapR4 = value;
                RaisePropertyChange("WristStrapR4");
            }
        }

        int? _RunState;
        public int? RunState
        {
            get
            {
                return _RunState;
            }
            set
            {
                _RunState = value;
                RaisePropertyChange("RunState");
            }
        }

        /// <summary>
        /// Typed string rather than bool, so whatever text is assigned is stored and announced
        /// unchanged. Any conversion to a visibility value is left to the consumer.
        /// </summary>
        string _IsVisible;
        public string IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                _IsVisible = value;
                RaisePropertyChange("IsVisible");
            }
        }

        int? _EarthWireState;
        public int? EarthWireState
        {
            get
            {
                return _EarthWireState;
            }
            set
            {
                _EarthWireState = value;
                RaisePropertyChange("EarthWireState");
            }
        }

        /// <summary>
        /// Non-nullable, so it reads 0 until set, unlike the nullable WristStrapR values.
        /// </summary>
        decimal _EarthWireR;
        public decimal EarthWireR
        {
            get
            {
                return _EarthWireR;
            }
            set
            {
                _EarthWireR = value;
                RaisePropertyChange("EarthWireR");
            }
        }

        /// <summary>
        /// The single event that every setter feeds. Subscribers receive this instance as sender
        /// and the changed property's name in the event args.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so outside code can also raise a notification for any name, including one that
        /// matches no property. Listeners such as WPF bindings match the string against property
        /// names, so a misspelled name means the bound view never refreshes. Because setters call
        /// this unconditionally, assigning the same value again still raises the event.
        /// </summary>
        public void RaisePropertyChange(string name)
        {
            // With no subscribers the event field is null, and invoking it without this check
            // would throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                // A new event-args object is built for each call and carries only the property
                // name, so listeners must call the getter to obtain the new value.
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
