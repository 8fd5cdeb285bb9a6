using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace RenleTix.Core.Model
{
    /// <summary>
    /// One production process. nMasterId equals nId when the row is itself the master process, so
    /// masters are the rows where the two match, and sub-processes share the master's nMasterId.
    /// Records, tech settings and cut-length sections point back here through their nProcessId,
    /// which holds this row's ide. Apart from ide, every column is nullable.
    /// </summary>
    public class g_tgProcess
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
        /// 上传完成标志
        /// </summary>
        public Nullable<bool> bIsUpFin { get; set; }

        /// <summary>
        /// 与主表中数据关联的编号，当前工艺过程属于那个主过程
        /// </summary>
        public Nullable<int> nId { get; set; }

        /// <summary>
        /// 主过程的nId,如果本条为主过程，与nId相同
        /// </summary>
        public Nullable<int> nMasterId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        [StringLength(50)]
        public string cOrderNo { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        [StringLength(50)]
        public string cProjectNo { get; set; }

        /// <summary>
        /// 工艺编号
        /// </summary>
        [StringLength(50)]
        public string cTechnologyNo { get; set; }

        /// <summary>
        /// 工艺过程开始时间
        /// </summary>
        public Nullable<DateTime> tBeginTime { get; set; }

        /// <summary>
        /// 工艺过程结束时间
        /// </summary>
        public Nullable<DateTime> tEndTime { get; set; }

        /// <summary>
        /// 工艺过程总长度
        /// </summary>
        [Column(TypeName = "numeric")]
        public Nullable<decimal> nTotalLen { get; set; }

        /// <summary>
        /// 工艺过程是否完成
        /// </summary>
        public Nullable<bool> bIsFinish { get; set; }

        /// <summary>
        /// 过程开始的SRCode码
        /// </summary>
        public Nullable<int> nSRBegin { get; set; }

        /// <summary>
        /// 过程结束的SRCode码
        /// </summary>
        public Nullable<int> nSREnd { get; set; }
    }
}
