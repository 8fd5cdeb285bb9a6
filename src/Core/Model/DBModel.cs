/*
 * Defines the Entity Framework context that maps nine entity sets, in parallel sb and tg groups,
 * onto tables reached through a caller-supplied connection. Callers build a DBModel from a
 * DbConnection, query or add rows through the DbSet properties and call SaveChanges. Disposing the
 * context also disposes that connection. OnModelCreating adds the column details the entity
 * attributes leave open: non-Unicode strings, fixed-length strings, and the precision and scale of
 * numeric columns.
 */
using System.Data.Common;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure;

namespace RenleTix.Core.Model
{
    public class DBModel : DbContext
    {
        /// <summary>
        /// Passing true gives the context ownership of the connection, so the connection is
        /// disposed with the context and callers must not reuse or dispose it afterwards.
        /// </summary>
        public DBModel(DbConnection connection)
            : base(connection, true)
        {

        }

        public virtual DbSet<g_sbProcess> sbProcesses { get; set; }
        public virtual DbSet<g_sbRecord> sbRecords { get; set; }
        public virtual DbSet<g_sbNumber> sbNumbers { get; set; }
        public virtual DbSet<g_sbUser> sbUsers { get; set; }
        public virtual DbSet<g_sbPTech> sbPTechs { get; set; }
        public virtual DbSet<g_tgNumber> tgNumbers { get; set; }
        public virtual DbSet<g_tgProcess> tgProcesses { get; set; }
        public virtual DbSet<g_tgRecord> tgRecords { get; set; }
        public virtual DbSet<g_tgTech> tgTechs { get; set; }

        /// <summary>
        /// Entity Framework calls this once per context type when it first builds the model, then
        /// caches the result. These settings should match the existing table definitions.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // IsUnicode(false) maps the string to a non-Unicode column (varchar rather than
            // nvarchar on SQL Server), so characters outside the column's code page may not
            // survive a round trip.
            modelBuilder.Entity<g_sbNumber>()
                .Property(e => e.cNumber)
                .IsUnicode(false);

            // Precision 9 and scale 1 combine with the entity's numeric column type to give
            // numeric(9,1). That allows eight digits before the point and one after, so the
            // largest value is 99999999.9 and a value such as 12.34 cannot keep its second
            // decimal.
            modelBuilder.Entity<g_sbNumber>()
                .Property(e => e.nBeginLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbNumber>()
                .Property(e => e.nEndLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbNumber>()
                .Property(e => e.nActiveLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbProcess>()
                .Property(e => e.cOrderNo)
                .IsUnicode(false);

            modelBuilder.Entity<g_sbProcess>()
                .Property(e => e.cProjectNo)
                .IsUnicode(false);

            modelBuilder.Entity<g_sbProcess>()
                .Property(e => e.cTechnologyNo)
                .IsUnicode(false);

            modelBuilder.Entity<g_sbProcess>()
                .Property(e => e.nTotalLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbRecord>()
                .Property(e => e.nProcessLen)
                .HasPrecision(9, 1);

            // IsFixedLength turns the 10-character limit from the entity's StringLength attribute
            // into a fixed-length column, so shorter values are stored padded to 10 characters.
            modelBuilder.Entity<g_sbRecord>()
                .Property(e => e.cDeviceId)
                .IsFixedLength();

            modelBuilder.Entity<g_sbRecord>()
                .Property(e => e.nMValue)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbUser>()
                .Property(e => e.cUserName)
                .IsFixedLength();

            modelBuilder.Entity<g_sbUser>()
                .Property(e => e.nBeginLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbUser>()
                .Property(e => e.nEndLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbPTech>()
                .Property(e => e.nTarget)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbPTech>()
                .Property(e => e.nTolerance)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_sbPTech>()
                .Property(e => e.cDeviceId)
                .IsFixedLength();

            modelBuilder.Entity<g_sbPTech>()
                .Property(e => e.cDeviceName)
                .IsFixedLength();




            // The tg group repeats the sb pattern: code strings are non-Unicode, lengths use scale
            // 1 and device fields are fixed-length.
            modelBuilder.Entity<g_tgNumber>()
                .Property(e => e.cNumber)
                .IsUnicode(false);

            modelBuilder.Entity<g_tgNumber>()
                .Property(e => e.nBeginLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_tgNumber>()
                .Property(e => e.nEndLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_tgProcess>()
                .Property(e => e.cOrderNo)
                .IsUnicode(false);

            modelBuilder.Entity<g_tgProcess>()
                .Property(e => e.cProjectNo)
                .IsUnicode(false);

            modelBuilder.Entity<g_tgProcess>()
                .Property(e => e.cTechnologyNo)
                .IsUnicode(false);

            modelBuilder.Entity<g_tgProcess>()
                .Property(e => e.nTotalLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_tgRecord>()
                .Property(e => e.cDeviceId)
                .IsFixedLength();

            // nK keeps three decimals and nB keeps two, so their limits are 999999.999 and
            // 9999999.99, unlike the one-decimal length columns.
            modelBuilder.Entity<g_tgRecord>()
                .Property(e => e.nK)
                .HasPrecision(9, 3);

            modelBuilder.Entity<g_tgRecord>()
                .Property(e => e.nB)
                .HasPrecision(9, 2);

            modelBuilder.Entity<g_tgRecord>()
                .Property(e => e.nProcessLen)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_tgRecord>()
                .Property(e => e.nVelocity)
                .HasPrecision(9, 1);

            // Only the Unicode setting is given for nValues; its length is not configured here.
            modelBuilder.Entity<g_tgRecord>()
                .Property(e => e.nValues)
                .IsUnicode(false);

            modelBuilder.Entity<g_tgTech>()
                .Property(e => e.cDeviceId)
                .IsFixedLength();

            modelBuilder.Entity<g_tgTech>()
                .Property(e => e.cDeviceName)
                .IsFixedLength();

            modelBuilder.Entity<g_tgTech>()
                .Property(e => e.nTarget)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_tgTech>()
                .Property(e => e.nTolerance)
                .HasPrecision(9, 1);

            modelBuilder.Entity<g_tgTech>()
                .Property(e => e.nCtrlLine)
                .HasPrecision(9, 1);
        }
    }
}
