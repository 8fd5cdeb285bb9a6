/*
 * Groups a time stamp, three integers (PosInFilm, FilmBegin and FilmEnd), a velocity, two doubles
 * K and B, and a list of numbers into one object that reports each change through PropertyChanged.
 * Every setter stores the value and raises the event only when it differs from the current one, so
 * listeners see only real changes. Nothing here ties the fields to each other or checks their
 * ranges, so callers must keep them consistent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenleTix.Core
{
    public class MultiFixInfo : INotifyPropertyChanged {
        private DateTime _Time;
        public DateTime Time
        {
            get { return _Time; }
            set
            {
                // DateTime equality compares ticks only, so two times that differ only in Kind
                // count as equal and raise no event.
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Time)));
                }
            }
        }


        private int _PosInFilm;
        public int PosInFilm
        {
            get { return _PosInFilm; }
            set
            {
                if(_PosInFilm!=value)
                { 
                _PosInFilm = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PosInFilm)));
                }
            }
        }

        private double _Velocity;
        public double Velocity
        {
            get { return _Velocity; }
            set
            {
                if (_Velocity != value)
                {
                    _Velocity = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Velocity)));
                }
            }
        }

        private int _FilmBegin;
        public int FilmBegin
        {
            get { return _FilmBegin; }
            set
            {
                if (_FilmBegin != value)
                {
                    _FilmBegin = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilmBegin)));
                }
            }
        }

        private int _FilmEnd;
        public int FilmEnd
        {
            get { return _FilmEnd; }
            set
            {
                if (_FilmEnd != value)
                {
                    _FilmEnd = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilmEnd)));
                }
            }
        }

        private double _K;
        public double K
        {
            get { return _K; }
            set
            {
                if (_K != value)
                {
                    _K = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(K)));
                }
            }
        }

        private double _B;
        public double B
        {
            get { return _B; }
            set
            {
                if (_B != value)
                {
                    _B = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(B)));
                }
            }
        }

        private List<double> _Datas;
        /// <summary>
        /// 保存的数字
        /// </summary>
        public List<double> Datas
        {
            get { return _Datas; }
            set
            {
                // This is a reference comparison: adding to or removing from the current list
                // raises nothing, and assigning a different list instance, even one with the same
                // contents, raises the event.
                if(_Datas!=value)
                { 
                _Datas = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Datas)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets nothing, so the numbers stay zero, Time is DateTime.MinValue and Datas is null
        /// until assigned, and code reading Datas must allow for null.
        /// </summary>
        public MultiFixInfo()
        {
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Handlers run synchronously on the thread making the assignment, before the setter
            // returns.
            if (PropertyChanged != null)
                PropertyChanged(this, eventArgs);
        }


    }


}
