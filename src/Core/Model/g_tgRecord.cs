using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RenleTix.Core.Model
{
    /// <summary>
    /// Stored gauge record row. Every column except the key ide is nullable, so readers must allow
    /// for missing values. nValues keeps the measurement values as JSON text. tgRecordProfile
    /// parses it into the double[] of lc_tgRecord, so it has to hold a JSON number array for the
    /// mapping to work. Keep names here in step with lc_tgRecord.
    /// </summary>
    public class g_tgRecord
    {
        /// <summary>
        /// 自增
        /// </summary>
        [Key]
        public int ide { get; set; }

        /// <summary>
        /// 记录的顺序号
        /// </summary>
        public Nullable<int> nJb { get; set; }

        /// <summary>
        /// 记录的标志。一般情况下0表示数据有效，并参加计算；1表示数据有效，不参加计算；2表示数据无效，有中断或无定尺信息。
        /// </summary>
        public Nullable<int> nJt { get; set; }

        /// <summary>
        /// 与TgProcess对应的自增。
        /// </summary>
        public Nullable<int> nProcessId { get; set; }

        /// <summary>
        /// 测厚仪编号
        /// </summary>
        [StringLength(10)]
        public string cDeviceId { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public Nullable<DateTime> tTime { get; set; }

        /// <summary>
        /// 记录位置，传动侧2的PositionCode
        /// </summary>
        public Nullable<int> nPos2 { get; set; }

        /// <summary>
        /// 修调系数
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nK { get; set; }

        /// <summary>
        /// 修调基数
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nB { get; set; }

        /// <summary>
        /// 刻度是否已经下达
        /// </summary>
        public Nullable<bool> bIsND { get; set; }

        /// <summary>
        /// 工艺过程长度
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nProcessLen { get; set; }

        /// <summary>
        /// 通过速度均值计算的工艺过程长度
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nVelocity { get; set; }

        /// <summary>
        /// 当前记录厚度的锁存信号
        /// </summary>
        public Nullable<int> nFilmBegin { get; set; }

        /// <summary>
        /// 当前记录速度的锁存信号
        /// </summary>
        public Nullable<int> nFilmEnd { get; set; }

        /// <summary>
        /// 存储的记录相关的数据信息
        /// </summary>
        public string nValues { get; set; }
    }
}
