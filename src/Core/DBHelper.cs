/*
 * Connects to a SQL Server catalog through a DBModel and reads two kinds of process records, sb
 * and tg, together with the rows that belong to them. Init must succeed before any query, because
 * every query method reads dBModel, which stays null until then. GetProcesses lists processes for
 * a time window. It attaches each tg process to an sb process with the same order number whose
 * time span contains it, and groups any tg process left over by its master id. The two
 * Get…ProcessPack methods load the detail rows for one process id. A failure inside Init is
 * reported through ErrorMsg, which raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.SqlClient;

using RenleTix.Core;
using RenleTix.Core.Model;
using System.ComponentModel;
using AutoMapper;

namespace RenleTix.Core
{
    public class DBHelper : INotifyPropertyChanged
    {

        /// <summary>
        /// Holds the message of the last failed Init; a later successful Init does not clear it.
        /// </summary>
        private string errorMsg;

        /// <summary>
        /// Stays null until Init succeeds; each query below dereferences it without a check.
        /// </summary>
        public RenleTix.Core.Model.DBModel dBModel;
        public event PropertyChangedEventHandler PropertyChanged;

        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }

            set
            {
                // An ordinal comparison means setting the same text again raises no event.
                if (string.Equals(errorMsg, value, StringComparison.Ordinal))
                    return;
                errorMsg = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ErrorMsg"));
            }
        }

        /// <summary>
        /// Shared instance; the constructor is public, so separate instances with their own dBModel
        /// can also exist.
        /// </summary>
        public static DBHelper Instance { get; } = new DBHelper();

        public DBHelper()
        {

        }

        public bool Init(string serverip, string userid, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            // Null arguments become empty strings, so the builder gets an empty value rather than
            // a null.
            builder.DataSource = serverip ?? "";
            builder.InitialCatalog = "gmcjxt";
            builder.UserID = userid ?? "";
            builder.Password = password ?? "";
            builder.MultipleActiveResultSets = true;
            builder.ApplicationName = "EntityFramework";
            // The connection is built outside the try, so only exceptions from the DBModel
            // constructor turn into a false result.
            SqlConnection con = new SqlConnection(builder.ConnectionString);
            
            try
            {
                this.dBModel = new RenleTix.Core.Model.DBModel(con);
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询开始时间在 [begin, end] 内的工艺过程。温控过程带上同订单号、时间上包含在其内的测厚过程；
        /// 剩下的测厚过程按主过程(nMasterId)归为一个工艺过程。
        /// </summary>
        public List<Process> GetProcesses(DateTime begin, DateTime end)
        {
            // Both ends of the window are inclusive; order does not matter here because the result
            // is sorted at the end.
            var sbProcesses = dBModel.sbProcesses.Where(p => p.tBeginTime >= begin && p.tBeginTime <= end).ToList();
            // Ordering by begin time keeps each TGID list in start order and makes group.First()
            // below the earliest process of its group, since GroupBy keeps source order.
            var tgProcesses = dBModel.tgProcesses.Where(p => p.tBeginTime >= begin && p.tBeginTime <= end).OrderBy(p => p.tBeginTime).ToList();
            // Tolerance applied to both edges by IsContains: for an sb span of 08:00–09:00, a tg
            // span of 07:57–09:03 matches and one starting at 07:54 does not.
            TimeSpan error = TimeSpan.FromMinutes(5);

            List<Process> ret = new List<Process>();
            foreach (var sb in sbProcesses)
            {
                // A process still running has no end time yet, so it reaches up to now.
                var tgids = tgProcesses.Where(tg => tg.cOrderNo == sb.cOrderNo
                    && IsContains(sb.tBeginTime.Value, sb.tEndTime ?? DateTime.Now, tg.tBeginTime.Value, tg.tEndTime ?? DateTime.Now, error))
                    .Select(tg => tg.ide).ToList();
                // EndTime of a running process becomes DateTime.MinValue here, even though
                // matching treated it as ending now.
                ret.Add(new Process
                {
                    SBID = sb.ide,
                    TGID = tgids,
                    HasSBData = true,
                    HasTGData = tgids.Count > 0,
                    OrderNo = sb.cOrderNo,
                    ProjectNo = sb.cProjectNo,
                    TechnologyNo = sb.cTechnologyNo,
                    BeginTime = sb.tBeginTime.Value,
                    EndTime = sb.tEndTime.GetValueOrDefault(),
                    TotalLen = (double)sb.nTotalLen.GetValueOrDefault()
                });
            }

            // A tg process can match more than one sb process; the set covers each id once, so
            // none of those is grouped again.
            var used = new HashSet<int>(ret.SelectMany(p => p.TGID));
            foreach (var group in tgProcesses.Where(tg => !used.Contains(tg.ide)).GroupBy(tg => tg.nMasterId))
            {
                // The earliest member stands for the whole group, so EndTime and TotalLen come
                // from that member alone, not from the group's last process.
                var first = group.First();
                ret.Add(new Process
                {
                    TGID = group.Select(tg => tg.ide).ToList(),
                    HasSBData = false,
                    HasTGData = true,
                    OrderNo = first.cOrderNo,
                    ProjectNo = first.cProjectNo,
                    TechnologyNo = first.cTechnologyNo,
                    BeginTime = first.tBeginTime.Value,
                    EndTime = first.tEndTime.GetValueOrDefault(),
                    TotalLen = (double)first.nTotalLen.GetValueOrDefault()
                });
            }
            // Merges both kinds into one list ordered by start time.
            return ret.OrderBy(p => p.BeginTime).ToList();
        }

        /// <summary>
        /// 测厚过程的工艺、定尺和有效记录(nJt 为 0)
        /// </summary>
        public TGProcessPack GetTGProcessPack(int id)
        {
            var records = dBModel.tgRecords.Where(r => r.nProcessId == id && r.nJt == 0).OrderBy(r => r.nJb).ToList();
            // Process is null when no row has this id, and the lists are then empty.
            return new TGProcessPack
            {
                Process = dBModel.tgProcesses.FirstOrDefault(p => p.ide == id),
                Technologies = dBModel.tgTechs.Where(t => t.nProcessId == id).ToList(),
                Numbers = dBModel.tgNumbers.Where(n => n.nProcessId == id).ToList(),
                // tgRecordProfile parses nValues
                ScanDatas = Mapper.Map<List<lc_tgRecord>>(records)
            };
        }

        /// <summary>
        /// 温控过程的工艺、卷号、用户和记录(按时间)
        /// </summary>
        public SBProcessPack GetSBProcessPack(int id)
        {
            // Process is null when no row has this id, and the related lists are then empty.
            return new SBProcessPack
            {
                Process = dBModel.sbProcesses.FirstOrDefault(p => p.ide == id),
                Technologies = dBModel.sbPTechs.Where(t => t.nProcessId == id).ToList(),
                Numbers = dBModel.sbNumbers.Where(n => n.nProcessId == id).ToList(),
                Users = dBModel.sbUsers.Where(u => u.nProcessId == id).ToList(),
                Records = dBModel.sbRecords.Where(r => r.nProcessId == id).OrderBy(r => r.tTime).ToList()
            };
        }

        /// <summary>
        /// 判断total_starttime total_endtime 是否包含 starttime endtime ，误差 error
        /// </summary>
        /// <param name="total_starttime"></param>
        /// <param name="total_endtime"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool IsContains(DateTime total_starttime, DateTime total_endtime, DateTime starttime, DateTime endtime, TimeSpan error)
        {
            // The outer window is widened by error on each side; an inner span that starts or ends
            // outside the widened window fails.
            if (starttime >= total_starttime -error && endtime <= total_endtime + error)
                return true;
            return false;
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying to a local keeps the delegate from turning null between the check and the
            // call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler(this, eventArgs);
        }
    }
}
