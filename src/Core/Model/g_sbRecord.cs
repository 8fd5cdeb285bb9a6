/*
 * Maps one row with a time, a length, a value and a device id. nProcessId is a plain nullable int
 * with no declared relationship, so nothing in the model keeps it pointing at an existing process
 * row.
 */
namespace RenleTix.Core.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class g_sbRecord
    {
        [Key]
        public int ide { get; set; }

        public int? nJb { get; set; }

        public int? nJt { get; set; }

        public int? nProcessId { get; set; }

        public DateTime? tTime { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? nProcessLen { get; set; }

        [StringLength(10)]
        public string cDeviceId { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? nMValue { get; set; }
    }
}
