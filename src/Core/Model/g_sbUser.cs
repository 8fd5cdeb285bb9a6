/*
 * Maps a row with a user name, begin and end lengths and begin and end times under a process id.
 * cUserName is a fixed-length 10-character column, and both lengths use numeric(9,1).
 */
namespace RenleTix.Core.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class g_sbUser
    {
        [Key]
        public int ide { get; set; }

        public int? nJb { get; set; }

        public int? nJt { get; set; }

        public int? nProcessId { get; set; }

        [StringLength(10)]
        public string cUserName { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? nBeginLen { get; set; }

        [Column(TypeName = "numeric")]
        public decimal? nEndLen { get; set; }

        public DateTime? tBeginTime { get; set; }

        public DateTime? tEndTime { get; set; }
    }
}
