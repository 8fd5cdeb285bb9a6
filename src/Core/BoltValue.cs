/*
 * Holds a value with its start and end coordinates, each a double that raises PropertyChanged only
 * when an assignment changes it. The three-argument constructor assigns From, To and Value in that
 * order through the setters. The parameterless constructor leaves all three at zero.
 */
using System.Linq;
using System.ComponentModel;

namespace RenleTix.Core
{
    public class BoltValue : INotifyPropertyChanged
    {
        private double _Value;
        /// <summary>
        /// 值
        /// </summary>
        public double Value
        {
            get { return _Value; }
            set
            {
                // An assignment equal to the stored value raises no event, while NaN compares
                // unequal to everything, so assigning NaN raises the event every time.
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        private double _From;
        /// <summary>
        /// 开始坐标
        /// </summary>
        public double From
        {
            get { return _From; }
            set
            {
                if (_From != value)
                {
                    _From = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(From)));
                }
            }
        }


        private double _To;
        /// <summary>
        /// 结束坐标
        /// </summary>
        public double To
        {
            get { return _To; }
            set
            {
                if (_To != value)
                {
                    _To = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(To)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BoltValue()
        {

        }

        public BoltValue(double from, double to, double value)
        {
            // No handler can be attached while the constructor runs, so these assignments raise
            // events nobody receives.
            From = from;
            To = to;
            Value = value;
        }


        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, eventArgs);
        }
    }
}
