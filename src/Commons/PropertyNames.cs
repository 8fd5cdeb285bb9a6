/*
 * Holds one shared PropertyChangedEventArgs per property name, so code raising change
 * notifications can pass a ready-made instance instead of building a new one with a literal string
 * each time. Each field is a static readonly value created once, when the class is first used, and
 * then reused by every caller. A listener matches notifications by the PropertyName string, not by
 * the field, so each string has to equal the name of the property being announced.
 */
using System;
using System.ComponentModel;

namespace RenleTix.Commons
{
    /// <summary>
    /// Has no access modifier, so the class is internal and can only be used inside this assembly.
    /// Its members are plain fields with no methods, so no call order applies.
    /// </summary>
    static class PropertyNames
    #region - 宣告靜態常數：用來減少編程的難度降低錯誤的產生 -
    {
        /// <summary>
        /// Each field's string is spelled exactly like the field name. A new entry should follow
        /// the same pattern, because a listener compares PropertyName with ordinal string equality.
        /// Case or spelling differences therefore make the notification miss its listeners without
        /// any error.
        /// </summary>
        public static readonly PropertyChangedEventArgs DBInitResult = new PropertyChangedEventArgs("DBInitResult");
        public static readonly PropertyChangedEventArgs ErrorMsg = new PropertyChangedEventArgs("ErrorMsg");
       public static readonly PropertyChangedEventArgs RecordCollections = new PropertyChangedEventArgs("RecordCollections");
        public static readonly PropertyChangedEventArgs StepNo = new PropertyChangedEventArgs("StepNo");
        public static readonly PropertyChangedEventArgs Mapper = new PropertyChangedEventArgs("Mapper");
        public static readonly PropertyChangedEventArgs BoltMapper = new PropertyChangedEventArgs("BoltMapper");
        public static readonly PropertyChangedEventArgs AvgMapper = new PropertyChangedEventArgs("AvgMapper");
        public static readonly PropertyChangedEventArgs CuttingWidth = new PropertyChangedEventArgs("CuttingWidth");
        public static readonly PropertyChangedEventArgs IsCuttingCntEven = new PropertyChangedEventArgs("IsCuttingCntEven");
        public static readonly PropertyChangedEventArgs Series = new PropertyChangedEventArgs("Series");
        /// <summary>
        /// These strings are one letter long, so they only match properties with exactly these
        /// names. Renaming such a property in a view model requires changing the string here as
        /// well.
        /// </summary>
        public static readonly PropertyChangedEventArgs B = new PropertyChangedEventArgs("B");
        public static readonly PropertyChangedEventArgs K = new PropertyChangedEventArgs("K");
        public static readonly PropertyChangedEventArgs YMax = new PropertyChangedEventArgs("YMax");
        public static readonly PropertyChangedEventArgs YMin = new PropertyChangedEventArgs("YMin");
        /// <summary>
        /// The Y-suffixed names and the plain names (ToleranceYMax versus ToleranceMax,
        /// CtrllineYMax versus CtrllineMax) are separate strings. A listener reacts only to the
        /// exact one that was raised.
        /// </summary>
        public static readonly PropertyChangedEventArgs ToleranceYMax = new PropertyChangedEventArgs("ToleranceYMax");
          public static readonly PropertyChangedEventArgs ToleranceYMin = new PropertyChangedEventArgs("ToleranceYMin");
            public static readonly PropertyChangedEventArgs CtrllineYMax = new PropertyChangedEventArgs("CtrllineYMax");
        public static readonly PropertyChangedEventArgs CtrllineYMin = new PropertyChangedEventArgs("CtrllineYMin");
        public static readonly PropertyChangedEventArgs ToleranceMax = new PropertyChangedEventArgs("ToleranceMax");
          public static readonly PropertyChangedEventArgs ToleranceMin = new PropertyChangedEventArgs("ToleranceMin");
            public static readonly PropertyChangedEventArgs CtrllineMax = new PropertyChangedEventArgs("CtrllineMax");
        public static readonly PropertyChangedEventArgs CtrllineMin = new PropertyChangedEventArgs("CtrllineMin");
        public static readonly PropertyChangedEventArgs CtrllinePercent = new PropertyChangedEventArgs("CtrllinePercent");
        public static readonly PropertyChangedEventArgs YRangePercent = new PropertyChangedEventArgs("YRangePercent");
        public static readonly PropertyChangedEventArgs TotalCount = new PropertyChangedEventArgs("TotalCount");
        public static readonly PropertyChangedEventArgs XMax = new PropertyChangedEventArgs("XMax");
        public static readonly PropertyChangedEventArgs XMin = new PropertyChangedEventArgs("XMin");

        /// <summary>
        /// PropertyName cannot be changed after construction, so one instance can be handed to any
        /// number of PropertyChanged raisers without them affecting each other.
        /// </summary>
        public static readonly PropertyChangedEventArgs DeviceName = new PropertyChangedEventArgs("DeviceName"); //設備名稱
        public static readonly PropertyChangedEventArgs DeviceID = new PropertyChangedEventArgs("DeviceID"); //設備id

        public static readonly PropertyChangedEventArgs BeginDate = new PropertyChangedEventArgs("BeginDate"); //開始時間
        public static readonly PropertyChangedEventArgs EndDate = new PropertyChangedEventArgs("EndDate"); //結束時間
        /// <summary>
        /// This string differs from IsVisible further down by one letter. The two count as
        /// different properties, so the field used when raising must match the target property's
        /// spelling exactly.
        /// </summary>
        public static readonly PropertyChangedEventArgs IsVisibile = new PropertyChangedEventArgs("IsVisibile");
        public static readonly PropertyChangedEventArgs IsSingleSelectMode = new PropertyChangedEventArgs("IsSingleSelectMode");//判斷時上下選擇器是線上還是歷史

        public static readonly PropertyChangedEventArgs XFormatter = new PropertyChangedEventArgs("XFormatter");
          public static readonly PropertyChangedEventArgs YFormatter = new PropertyChangedEventArgs("YFormatter");
            public static readonly PropertyChangedEventArgs Users = new PropertyChangedEventArgs("Users");
        public static readonly PropertyChangedEventArgs IsPreEnable = new PropertyChangedEventArgs("IsPreEnable");
        public static readonly PropertyChangedEventArgs IsNextEnable = new PropertyChangedEventArgs("IsNextEnable");

        //定義時間篩選器開始都結束時間
        public static readonly PropertyChangedEventArgs Begin = new PropertyChangedEventArgs("Begin");
        public static readonly PropertyChangedEventArgs End = new PropertyChangedEventArgs("End");

        public static readonly PropertyChangedEventArgs Time = new PropertyChangedEventArgs("Time"); //時間
        public static readonly PropertyChangedEventArgs From = new PropertyChangedEventArgs("From"); //起始值
        public static readonly PropertyChangedEventArgs To = new PropertyChangedEventArgs("To"); //終點值
        public static readonly PropertyChangedEventArgs CPK = new PropertyChangedEventArgs("CPK"); //cpk value

        public static readonly PropertyChangedEventArgs MachineNo = new PropertyChangedEventArgs("MachineNo"); //機械號
        public static readonly PropertyChangedEventArgs Velocity = new PropertyChangedEventArgs("Velocity"); //第幾膜造生產速度
        public static readonly PropertyChangedEventArgs FilmWidth = new PropertyChangedEventArgs("FilmWidth"); //吹膜膜幅寬
        public static readonly PropertyChangedEventArgs FilmBegin = new PropertyChangedEventArgs("FilmBegin");
        public static readonly PropertyChangedEventArgs FilmEnd = new PropertyChangedEventArgs("FilmEnd");
        /// <summary>
        /// The notification only announces that the property changed. Listeners that filter on this
        /// name must read the collection themselves to get the new contents.
        /// </summary>
        public static readonly PropertyChangedEventArgs ScanDataItems = new PropertyChangedEventArgs("ScanDataItems"); //掃描數據集合
        public static readonly PropertyChangedEventArgs BoltIndex = new PropertyChangedEventArgs("BoltIndex"); //歷史查詢時，串次
        public static readonly PropertyChangedEventArgs Position = new PropertyChangedEventArgs("Position"); //牽引現在位置
        public static readonly PropertyChangedEventArgs Target = new PropertyChangedEventArgs("Target"); //牽引長度
        public static readonly PropertyChangedEventArgs Step = new PropertyChangedEventArgs("Step"); //牽引距步相較於上盤
        public static readonly PropertyChangedEventArgs PosInFilm = new PropertyChangedEventArgs("PosInFilm"); //定位到第幾孔收卷
        /// <summary>
        /// Like every field here, this carries only the property name and no new value.
        /// </summary>
        public static readonly PropertyChangedEventArgs ColorBrush = new PropertyChangedEventArgs("ColorBrush"); //上下牽引長度不一致，ui指示燈變紅燈
        public static readonly PropertyChangedEventArgs Datas = new PropertyChangedEventArgs("Datas");
        public static readonly PropertyChangedEventArgs Title = new PropertyChangedEventArgs("Title");
        public static readonly PropertyChangedEventArgs Numbers = new PropertyChangedEventArgs("Numbers");
        public static readonly PropertyChangedEventArgs OrderNoFilter = new PropertyChangedEventArgs("OrderNoFilter");
        public static readonly PropertyChangedEventArgs Fill = new PropertyChangedEventArgs("Fill");
        public static readonly PropertyChangedEventArgs IsError = new PropertyChangedEventArgs("IsError");

        /// <summary>
        /// Min, Mix and Max are three distinct names. Each one only reaches listeners that filter
        /// on that exact string.
        /// </summary>
        public static readonly PropertyChangedEventArgs Process = new PropertyChangedEventArgs("Process");
        public static readonly PropertyChangedEventArgs Min = new PropertyChangedEventArgs("Min");
        public static readonly PropertyChangedEventArgs Mix = new PropertyChangedEventArgs("Mix");
        public static readonly PropertyChangedEventArgs Max = new PropertyChangedEventArgs("Max");
        public static readonly PropertyChangedEventArgs Average = new PropertyChangedEventArgs("Average");
        public static readonly PropertyChangedEventArgs TotalValueCountInView = new PropertyChangedEventArgs("TotalValueCountInView");
        public static readonly PropertyChangedEventArgs Sigma3 = new PropertyChangedEventArgs("Sigma3");
        public static readonly PropertyChangedEventArgs Index = new PropertyChangedEventArgs("Index");
        /// <summary>
        /// Tolerance and TolerancePercent are announced separately. If both values change together,
        /// both notifications have to be raised.
        /// </summary>
        public static readonly PropertyChangedEventArgs Tolerance = new PropertyChangedEventArgs("Tolerance");
        public static readonly PropertyChangedEventArgs TolerancePercent = new PropertyChangedEventArgs("TolerancePercent");
        public static readonly PropertyChangedEventArgs Count = new PropertyChangedEventArgs("Count");
        public static readonly PropertyChangedEventArgs TechnologyItems = new PropertyChangedEventArgs("TechnologyItems");
        public static readonly PropertyChangedEventArgs IsVisible = new PropertyChangedEventArgs("IsVisible");
        /// <summary>
        /// Any property with no entry in this list still needs its own PropertyChangedEventArgs
        /// when it is raised. Adding a field here keeps that name in the same shared,
        /// single-instance form as the rest.
        /// </summary>
        public static readonly PropertyChangedEventArgs Value = new PropertyChangedEventArgs("Value");
    }
    #endregion
}
