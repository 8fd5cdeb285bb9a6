using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RenleTix.Core.Model
{
    /// <summary>
    /// One cut-length section of a process, joined through nProcessId. nBeginLen and nEndLen give
    /// its span along the process, so its length is their difference. For example, 120.5 to 132.5
    /// gives 12. Either may be null.
    /// </summary>
    public class g_tgNumber
    {
        /// <summary>
        /// 自增
        /// </summary>
        [Key]
        public int ide { get; set; }

        /// <summary>
        /// 过程的顺序号
        /// </summary>
        public Nullable<int> nJb { get; set; }

        /// <summary>
        /// 数据有效性标志。0有效；1为无效；2为异常。
        /// </summary>
        public Nullable<int> nJt { get; set; }

        /// <summary>
        /// 与TgProcess对应的自增
        /// </summary>
        public Nullable<int> nProcessId { get; set; }

        /// <summary>
        /// 定尺编号
        /// </summary>
        [StringLength(50)]
        public string cNumber { get; set; }

        /// <summary>
        /// 定尺开始位置
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nBeginLen { get; set; }

        /// <summary>
        /// 定尺结束位置
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nEndLen { get; set; }

        /// <summary>
        /// 定尺开始例温时间
        /// </summary>
        public Nullable<DateTime> tBeginTime { get; set; }

        /// <summary>
        /// 例温结束时间
        /// </summary>
        public Nullable<DateTime> tEndTime { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public Nullable<bool> bIsFinish { get; set; }
    }
}
