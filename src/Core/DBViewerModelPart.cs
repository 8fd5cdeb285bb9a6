/*
 * Loads the temperature-control records of the current process and groups them by device into
 * RecordCollections, with statistics for each device. When there are no records it returns false
 * and clears CurrProcess.HasSBData, and RecordCollections keeps its old value.
 */
using System.Collections.Generic;
using System.Linq;
using RenleTix.Core.Model;

namespace RenleTix.Core
{
	public partial class DBViewerModel
	{
		/// <summary>
		/// 根据CurrProcess.SBID，加载温控数据，每个设备一条记录曲线
		/// </summary>
		/// <returns></returns>
		public bool GetSBProcessPacks()
		{
			SBProcessPack = DBHelper.Instance.GetSBProcessPack(CurrProcess.SBID);
			if (SBProcessPack.Records.Count() == 0)
			{
				CurrProcess.HasSBData = false;
				return false;
			}

			var collections = new List<RecordCollection>();
			foreach (g_sbPTech sbtech in SBProcessPack.Technologies)
			{
				// Colours follow device order, so the first device gets the first brush of
				// Themes.Styles.
				var rc = new RecordCollection
				{
					DeviceID = sbtech.cDeviceId,
					DeviceName = sbtech.cDeviceName,
					Target = (double)sbtech.nTarget.Value,
					Tolerance = (double)sbtech.nTolerance.Value,
					ColorBrush = Themes.Styles.GetForeground(collections.Count),
					// The monitor chart starts in single-select mode, so only the first is shown.
					IsVisibile = collections.Count == 0
				};
				rc.Values.AddRange(SBProcessPack.Records.Where(r => r.cDeviceId == sbtech.cDeviceId).Select(r => new Record
				{
					Time = r.tTime.Value,
					ProcessLen = (double)r.nProcessLen.Value,
					MValue = (double)r.nMValue.Value
				}));

				//统计
				var values = rc.Values.Select(r => r.MValue).ToList();
				if (values.Count == 0)
				{
					// A device with no records gets NaN statistics, and because any comparison
					// with NaN is false, its IsError stays false.
					rc.Max = rc.Min = rc.Average = rc.Sigma3 = double.NaN;
				}
				else
				{
					rc.Max = values.Max();
					rc.Min = values.Min();
					rc.Average = values.Average();
					rc.Sigma3 = values.Sigma() * 3;
				}
				rc.IsError = rc.Max > rc.ToleranceMax || rc.Min < rc.ToleranceMin;
				collections.Add(rc);
			}
			RecordCollections = collections;
			return true;
		}
	}
}
