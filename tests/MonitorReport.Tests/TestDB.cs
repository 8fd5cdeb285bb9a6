/*
 * Supplies in-memory data to code that reads through DBModel's DbSet properties, and registers
 * AutoMapper profiles for the tests. Tests fill TestDBModel's public lists. Each read of a set
 * property then wraps that list's current rows in a new TestDbSet, whose queries run as LINQ to
 * Objects over a copy of those rows. Start.Profiles must run before any mapping is used. The
 * assembly attribute makes the tests in this assembly run one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using AutoMapper;
using RenleTix.Core;
using RenleTix.Core.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MonitorReport.Tests
{
    /// <summary>
    /// A DbSet over a list, for the in-memory DBModel.
    /// </summary>
    public class TestDbSet<T> : DbSet<T>, IQueryable<T>, IEnumerable<T> where T : class
    {
        readonly ObservableCollection<T> data = new ObservableCollection<T>();
        readonly IQueryable<T> query;

        public TestDbSet(IEnumerable<T> rows)
        {
            // Rows are copied into the set, so adding to the source list afterwards does not
            // change this set, and changes made through Local do not reach the list.
            foreach (var row in rows) data.Add(row);
            // The query wraps the copied collection, so Where, Select and other operators run in
            // memory rather than as SQL.
            query = data.AsQueryable();
        }

        public override ObservableCollection<T> Local => data;
        /// <summary>
        /// The IQueryable members forward to the in-memory query, so LINQ on the set uses that
        /// provider instead of Entity Framework's.
        /// </summary>
        Expression IQueryable.Expression => query.Expression;
        System.Type IQueryable.ElementType => query.ElementType;
        IQueryProvider IQueryable.Provider => query.Provider;
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => data.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => data.GetEnumerator();
    }

    /// <summary>
    /// DBModel on an unopened connection, its sets over lists. Put into DBHelper.Instance.dBModel.
    /// </summary>
    public class TestDBModel : DBModel
    {
        public List<g_sbProcess> SbProcesses = new List<g_sbProcess>();
        public List<g_sbRecord> SbRecords = new List<g_sbRecord>();
        public List<g_sbNumber> SbNumbers = new List<g_sbNumber>();
        public List<g_sbUser> SbUsers = new List<g_sbUser>();
        public List<g_sbPTech> SbPTechs = new List<g_sbPTech>();
        public List<g_tgNumber> TgNumbers = new List<g_tgNumber>();
        public List<g_tgProcess> TgProcesses = new List<g_tgProcess>();
        public List<g_tgRecord> TgRecords = new List<g_tgRecord>();
        public List<g_tgTech> TgTechs = new List<g_tgTech>();

        /// <summary>
        /// The connection has no connection string and is never opened here.
        /// </summary>
        public TestDBModel() : base(new SqlConnection()) { }

        /// <summary>
        /// Each get builds a fresh set from the list's current contents, so rows added between
        /// reads are seen; the empty setter ignores assignments.
        /// </summary>
        public override DbSet<g_sbProcess> sbProcesses { get => new TestDbSet<g_sbProcess>(SbProcesses); set { } }
        public override DbSet<g_sbRecord> sbRecords { get => new TestDbSet<g_sbRecord>(SbRecords); set { } }
        public override DbSet<g_sbNumber> sbNumbers { get => new TestDbSet<g_sbNumber>(SbNumbers); set { } }
        public override DbSet<g_sbUser> sbUsers { get => new TestDbSet<g_sbUser>(SbUsers); set { } }
        public override DbSet<g_sbPTech> sbPTechs { get => new TestDbSet<g_sbPTech>(SbPTechs); set { } }
        public override DbSet<g_tgNumber> tgNumbers { get => new TestDbSet<g_tgNumber>(TgNumbers); set { } }
        public override DbSet<g_tgProcess> tgProcesses { get => new TestDbSet<g_tgProcess>(TgProcesses); set { } }
        public override DbSet<g_tgRecord> tgRecords { get => new TestDbSet<g_tgRecord>(TgRecords); set { } }
        public override DbSet<g_tgTech> tgTechs { get => new TestDbSet<g_tgTech>(TgTechs); set { } }
    }

    public static class Start
    {
        static bool registered;

        /// <summary>
        /// Registers the AutoMapper profiles as App.OnStartup does, once, before DBViewerModel is
        /// first used.
        /// </summary>
        public static void Profiles()
        {
            // Later calls return at once, so the profiles are added only once per run; the flag is
            // set before Initialize, so a failing Initialize is not retried.
            if (registered) return;
            registered = true;
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<ParamProfile>();
                cfg.AddProfile<tgRecordProfile>();
            });
        }
    }
}
