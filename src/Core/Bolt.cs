/*
 * Holds a pair of doubles, Begin and End, that notifies listeners when either one actually changes
 * and can be copied into a new instance. Each setter compares the new value with the stored one
 * and raises PropertyChanged, named by nameof, only if they differ.
 */
using System;
using System.ComponentModel;

namespace RenleTix.Core
{
    public class Bolt : INotifyPropertyChanged,ICloneable
    {

        private double _Begin;
        public double Begin
        {
            get { return _Begin; }
            set
            {
                // An equal value raises nothing, but NaN never equals itself, so assigning NaN
                // again still raises the event.
                if (_Begin != value)
                {
                    _Begin = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Begin)));
                }
            }
        }

        private double _End;
        public double End
        {
            get { return _End; }
            set
            {
                if (_End != value)
                {
                    _End = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(End)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Bolt(double b, double e)
        {
            Begin = b;
            End = e;
        }

        public Bolt()
        {

        }

        public object Clone()
        {
            // The copy starts with no PropertyChanged subscribers.
            return new Bolt(Begin, End);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, eventArgs);
        }
    }
}
