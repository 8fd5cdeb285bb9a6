using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RenleTix.Core.Model
{
    /// <summary>
    /// Target, tolerance and control-line settings for one gauge within a process, joined through
    /// nProcessId. The numeric columns arrive as nullable decimal, so an unset target or tolerance
    /// is null rather than zero and must be checked before computing limits.
    /// </summary>
    public class g_tgTech
    {
        /// <summary>
        /// 自增
        /// </summary>
        [Key]
        public int ide { get; set; }

        /// <summary>
        /// 工艺的顺序号
        /// </summary>
        public Nullable<int> nJb { get; set; }

        /// <summary>
        /// 工艺的标志。
        /// </summary>
        public Nullable<int> nJt { get; set; }

        /// <summary>
        /// 与TgProcess对应的自增
        /// </summary>
        public Nullable<int> nProcessId { get; set; }

        /// <summary>
        /// 测厚仪设备编号
        /// </summary>
        [StringLength(10)]
        public string cDeviceId { get; set; }

        /// <summary>
        /// 测厚仪设备名称
        /// </summary>
        [StringLength(10)]
        public string cDeviceName { get; set; }

        /// <summary>
        /// 目标厚度
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nTarget { get; set; }

        /// <summary>
        /// 公差
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nTolerance { get; set; }

        /// <summary>
        /// 控制线
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nCtrlLine { get; set; }

        /// <summary>
        /// 是否实际测厚仪的数据
        /// </summary>
        public Nullable<bool> bIsReal { get; set; }
    }
}
