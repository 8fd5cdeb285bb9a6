/*
 * Maps one row of the sb process table: order, project and technology codes, begin and end times,
 * a total length, completion flags and remarks. Every field except the key ide is nullable.
 */
namespace RenleTix.Core.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class g_sbProcess
    {
        /// <summary>
        /// Entity Framework treats an int key with no other settings as a store-generated identity,
        /// so the database assigns ide on insert.
        /// </summary>
        [Key]
        public int ide { get; set; }

        public int? nJb { get; set; }

        public int? nJt { get; set; }

        public bool? bIsUpFin { get; set; }

        public int? nId { get; set; }

        [StringLength(50)]
        public string cOrderNo { get; set; }

        [StringLength(50)]
        public string cProjectNo { get; set; }

        [StringLength(50)]
        public string cTechnologyNo { get; set; }

        public DateTime? tBeginTime { get; set; }

        public DateTime? tEndTime { get; set; }
                
        [Column(TypeName = "numeric")]
        public decimal? nTotalLen { get; set; }

        public bool? bIsFinish { get; set; }

        public DateTime? tRemarksLT { get; set; }

        [StringLength(100)]
        public string cRemarks { get; set; }
    }
}
