/*
 * Plain data holders with no behavior: two packs that each bundle one process record with its
 * related lists, and a flat Process summary that refers to one SBID and any number of TGID values.
 */
using System;
using System.Collections.Generic;
using RenleTix.Core.Model;

namespace RenleTix.Core
{
    public class TGProcessPack
    {
        public g_tgProcess Process;
        public List<g_tgTech> Technologies;
        public List<g_tgNumber> Numbers;
        public List<lc_tgRecord> ScanDatas;
    }
    public class SBProcessPack
    {
        public g_sbProcess Process;
        public List<g_sbPTech> Technologies;
        public List<g_sbNumber> Numbers;
        public List<g_sbUser> Users;
        public List<g_sbRecord> Records;

    }
    public class Process
    {
        public int SBID { get; set; }
        /// <summary>
        /// Left null until assigned; unlike SBID it is a list, so one summary can cover several TG
        /// processes.
        /// </summary>
        public List<int> TGID { get; set; }
        public bool HasSBData { get; set; }
        public bool HasTGData { get; set; }

        public int StepNo { get; set; }
        public int MachineNo { get; set; }
        public string OrderNo { get; set; }
        public string ProjectNo { get; set; }
        public string TechnologyNo { get; set; }

        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }

        public double TotalLen { get; set; }
    }
}
