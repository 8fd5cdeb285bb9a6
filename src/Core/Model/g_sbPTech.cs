/*
 * Maps one row holding a numeric target and tolerance, both numeric(9,1) through the context's
 * settings, alongside device and process fields. ide is the key and every other field may be null.
 */
namespace RenleTix.Core.Model
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class g_sbPTech
    {
        [Key]
        public int ide { get; set; }

        public int? nJb { get; set; }

        public int? nJt { get; set; }

        public int? nProcessId { get; set; }

        [StringLength(10)]
        public string cDeviceId { get; set; }

        [StringLength(10)]
        public string cDeviceName { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? nTarget { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? nTolerance { get; set; }
    }
}
