/*
 * Holds the settings and computed data for a film scan viewer as a single shared instance, loading
 * the settings from a JSON file through AutoMapper when it is created. GetTGProcessPacks fetches
 * scan packs for the current process, sets up one ScanDataItem per real device and builds the
 * cutting map. Data then flows from raw values to trailing moving averages (Update4MixChanged), to
 * per-bolt averages over cutting intervals (Update4CuttingChanged), and to row and column averages
 * and statistics. A change to Mix reruns the whole chain, while SetCuttingMap reruns only the
 * cutting stage.
 */
using AutoMapper;
using MahApps.Metro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RenleTix.Core.Model;

namespace RenleTix.Core
{
	/// <summary>
	/// 参数自动从Json数据库中加载
	/// </summary>
	public partial class DBViewerModel : INotifyPropertyChanged
	{
		#region 参数
		/// <summary>
		/// Number of consecutive records averaged into each mixed value; changing it recomputes
		/// everything from the mix stage onward.
		/// </summary>
		private int mix = 6;
		public int Mix { get => mix; set {if (mix == value) return; mix = value; NotifyPropertyChanged( nameof(Mix)); } }

		private double step = 1;
		public double Step { get => step; set { if (step == value) return; step = value; NotifyPropertyChanged(nameof(Step)); } }

		private double yRangePercent = 2;
		public double YRangePercent { get => yRangePercent; set { if (yRangePercent == value) return; yRangePercent = value; NotifyPropertyChanged(nameof(YRangePercent)); } }

		private int cuttingWidth = 100;
		public int CuttingWidth { get => cuttingWidth; set { if (cuttingWidth == value) return; cuttingWidth = value; NotifyPropertyChanged(nameof(CuttingWidth)); } }

		/// <summary>
		/// Persisted cutting map; when it is non-empty it is copied into CuttingMap instead of
		/// generating one from CuttingWidth.
		/// </summary>
		private List<Bolt> defaultCuttingMap = new List<Bolt>();
		public List<Bolt> DefaultCuttingMap { get => defaultCuttingMap; set { if (Object.Equals(defaultCuttingMap, value)) return; defaultCuttingMap = value; NotifyPropertyChanged(nameof(DefaultCuttingMap)); } }

		private bool isCuttingCntEven = false;
		public bool IsCuttingCntEven { get => isCuttingCntEven; set { if (isCuttingCntEven == value) return; isCuttingCntEven = value; NotifyPropertyChanged(nameof(IsCuttingCntEven)); } }

		private string serverUser = "scpw";
		public string ServerUser { get => serverUser; set { if (string.Equals(serverUser, value)) return; serverUser = value; NotifyPropertyChanged(nameof(ServerUser)); } }

		private string serverIP = @"192.168.0.186\sql2010";
		//服务器地址
		public string ServerIP { get => serverIP; set { if (string.Equals(serverIP, value)) return; serverIP = value; NotifyPropertyChanged(nameof(ServerIP)); } }

		private string serverPw = "YOUR_PASSWORD";
		public string ServerPw { get => serverPw; set { if (string.Equals(serverPw, value)) return; serverPw = value; NotifyPropertyChanged(nameof(ServerPw)); } }

		private int machineNo;
		public int MachineNo { get => machineNo; set { if (machineNo == value) return; machineNo = value; NotifyPropertyChanged(nameof(MachineNo)); } }

		private int stepNo;
		public int StepNo { get => stepNo; set { if (stepNo == value) return; stepNo = value; NotifyPropertyChanged(nameof(StepNo)); } }

		private bool isDBReady = false;
		public bool IsDBReady {get => isDBReady; set { if(isDBReady == value ) return; isDBReady = value; NotifyPropertyChanged(nameof(IsDBReady)); } }

		private Process currProcess;
		public Process CurrProcess { get => currProcess; set { if (Object.Equals(currProcess, value)) return; currProcess = value; NotifyPropertyChanged(nameof(CurrProcess)); } }

		private g_tgProcess currTgProcess;
		public g_tgProcess tgProcess { get => currTgProcess; private set { if (Object.Equals(currTgProcess, value)) return; currTgProcess = value; NotifyPropertyChanged(nameof(tgProcess)); } }

		private int filmWidth;
		public int FilmWidth { get => filmWidth; private set { if (filmWidth == value) return; filmWidth = value; NotifyPropertyChanged(nameof(FilmWidth)); } }

		/// <summary>
		/// Number of value positions per record, taken from the first record of the first pack;
		/// every record must have at least this many values, because the mix loops index nValues up
		/// to it.
		/// </summary>
		private int nBolts;
		public int NBolts { get => nBolts; private set { if (nBolts == value) return; nBolts = value; NotifyPropertyChanged(nameof(NBolts)); } }

		/// <summary>
		/// Cutting map in use; it is changed in place, so code that edits it must raise the
		/// notification itself.
		/// </summary>
		private List<Bolt> cuttingMap = new List<Bolt>();
		public List<Bolt> CuttingMap { get => cuttingMap; set{if (Object.Equals(cuttingMap, value)) return; cuttingMap = value; NotifyPropertyChanged(nameof(CuttingMap)); } }
		public List<ScanDataItem> ScanDataItems { get; } = new List<ScanDataItem>();

		public List<TGProcessPack> TGProcessPacks = new List<TGProcessPack>();
		public List<RecordCollection> RecordCollections { get => recordCollections; private set { recordCollections = value; NotifyPropertyChanged(nameof(RecordCollections)); } }
		private List<RecordCollection> recordCollections;

		/// <summary>
		/// 记录替换包，仅用于初始化各个控件中的数值
		/// </summary>
		public SBProcessPack SBProcessPack = null;

		#endregion

		public DBViewerModel()
		{
			// Settings are loaded before the Mix handler is attached, so mapping them in does not
			// trigger a recalculation on empty data. If there is no file, the defaults are written
			// out; a file that cannot be read is left as it is.
			if(!Load() && !System.IO.File.Exists(file_path))
				Save();
			// Attached after loading, so mapping the saved Mix value does not start a
			// recalculation.
			this.PropertyChanged += DBViewerModel_PropertyChanged;
		}

		private void DBViewerModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Mix))
			{
				//更新图像
				Update4MixChanged();
			}
		}

		/// <summary>
		/// 根据父工序，找到对应的TGProcessPack和SBProcessPack
		/// </summary>
		/// <returns></returns>
		public bool GetProcessPacks()
		{
			bool ok = false;
			// Both sources are tried independently, and the model counts as ready when either one
			// succeeds.
			if (CurrProcess.HasTGData)
			{
				ok = GetTGProcessPacks();
			}
			bool ok2 = false;
			if (CurrProcess.HasSBData)
			{
				ok2 = GetSBProcessPacks();
			}
			if (ok || ok2)
			{
				IsDBReady = true;
			}
			else
			{
				IsDBReady = false;
			}
			return IsDBReady;

		}

		public bool GetTGProcessPacks()
		{
			//清理
			TGProcessPacks.Clear();
			ScanDataItems.Clear();

			//GetTG
			foreach (int id in CurrProcess.TGID)
			{
				TGProcessPack pack = DBHelper.Instance.GetTGProcessPack(id);
				TGProcessPacks.Add(pack);
			}
			// Packs without scan records are dropped; if none remain, the process is marked as
			// having no TG data.
			TGProcessPacks.RemoveAll(_p => _p.ScanDatas.Count() == 0);
			if (TGProcessPacks.Count() == 0)
			{
				CurrProcess.HasTGData = false;
				return false;
			}

			//判断薄膜有多少探头，尺寸分别是多少
			NBolts = TGProcessPacks.First().ScanDatas.First().nValues.Count();
			//初始化ScanDataItems
			TGProcessPack last = TGProcessPacks.Last();
			// Devices, targets and the process description come from the last pack only, while
			// values are collected from every pack below.
			tgProcess = last.Process;
			foreach (g_tgTech tgtech in last.Technologies)
			{
				if (tgtech.bIsReal == false) continue;
				ScanDataItem sditem = new ScanDataItem
				{
					DeviceID = tgtech.cDeviceId,
					DeviceName = tgtech.cDeviceName,
					Target = (double)tgtech.nTarget.Value,
					Tolerance = (double)tgtech.nTolerance.Value,
					Ctrlline = (double)tgtech.nCtrlLine.Value
				};
				if (sditem.Ctrlline < sditem.Tolerance / 2) sditem.Ctrlline = sditem.Tolerance* 2 / 3; //修正
				sditem.YRangePercent = this.YRangePercent;
				ScanDataItems.Add(sditem);
			}

			// Removing the handler before adding it keeps repeated loads from attaching it more
			// than once.
			PropertyChanged -= DBViewerModel_YRangePercentChanged;
			PropertyChanged += DBViewerModel_YRangePercentChanged;
			//膜宽度
			FilmWidth = (int)last.ScanDatas.Average(sd => sd.nFilmEnd - sd.nFilmBegin);

			//更新分切图
			CuttingMap.Clear();
			if (DefaultCuttingMap.Count() > 0)
			{
				CuttingMap.AddRange(DefaultCuttingMap);
			}
			else
			{
				var bolts = CreateCuttingMap(CuttingWidth, IsCuttingCntEven);
				if (bolts != null && bolts.Count > 0)
					CuttingMap.AddRange(bolts);
			}

			// Records are appended pack by pack in list order, so Values keeps that order for the
			// trailing average.
			foreach (TGProcessPack pack in TGProcessPacks)
			{
				foreach (var sditem in ScanDataItems)
				{
					var records = pack.ScanDatas.Where(sd => sd.cDeviceId == sditem.DeviceID);
					sditem.Values.AddRange(records);
				}
			}
			// Runs the whole chain of mixed values, cutting values, averages and statistics.
			Update4MixChanged();

			IsDBReady = true;
			return true;
		}

		/// <summary>
		/// Lays out consecutive intervals of cuttingWidth from the film centre outward, returning
		/// null when the width is below 20 or FilmWidth is below 50. The first interval on each
		/// side is added before the boundary check. For example, FilmWidth 500 and width 100 with
		/// isEven false gives a middle of 200, so the right side yields 200–300, 300–400 and
		/// 400–500, and the left side adds 100–200 and 0–100.
		/// </summary>
		public List<Bolt> CreateCuttingMap(int cuttingWidth, bool isEven)
		{
			if (cuttingWidth < 20) return null;
			//薄膜宽度
			if (FilmWidth < 50) return null;
			List<Bolt> ret = new List<Bolt>();
			//从中间分布
			int middle = FilmWidth / 2;
			// For an odd layout the centre falls inside an interval instead of on a boundary.
			if(!isEven) middle -= cuttingWidth / 2; //奇数探头在薄膜中部
			int begin = middle;
			int end = middle + cuttingWidth;
			//向右扩展
			for(;;)
			{
				ret.Add(new Bolt { Begin = begin, End = end });
				//设置下一个区间的起始
				begin = end;
				end = begin + cuttingWidth;

				//直到右边界
				if (end > FilmWidth) break;
			}
			end = middle;
			begin = end - cuttingWidth;
			//向左扩展
			for (;;)
			{
				ret.Insert(0, new Bolt { Begin = begin, End = end });
				//设置下一个区间的起始
				end = begin;
				begin = end - cuttingWidth;
				//直到左边界
				if (begin < 0) break;
			}
			return ret;
		}

		private void UpdateStatistics()
		{
			foreach (var sditem in ScanDataItems)
			{
				sditem.UpdateStatistics();
			}
		}

		public void SetCuttingMap(IEnumerable<Bolt> bolts)
		{
			// The new intervals also become the default map, so a later GetTGProcessPacks reuses
			// them; only the cutting stage is recomputed because the mixed values do not depend on
			// the map.
			bool changed = !CuttingMap.SequenceEqual(bolts);
			if (changed)
			{
				CuttingMap.Clear();
				CuttingMap.AddRange(bolts);
				DefaultCuttingMap.Clear();
				DefaultCuttingMap.AddRange(bolts);
				Update4CuttingChanged();
				NotifyPropertyChanged(nameof(CuttingMap));
			}
		}

		/// <summary>
		/// Each mixed row is a trailing average at every position over up to Mix records ending at
		/// the current one, skipping NaN values. For example, with Mix 3, row 1 averages records 1
		/// and 0 only. A position with no valid values becomes NaN.
		/// </summary>
		public void Update4MixChanged()
		{
			int nBolts = NBolts;
			foreach (var sditem in ScanDataItems)
			{
				//清理
				sditem.MixValues.Clear();

				int[] counts = new int[nBolts];
				//扫描该探头对应的一次迭代数据
				for (int valueIndex = 0; valueIndex < sditem.Values.Count(); ++valueIndex)
				{
					//target点的数据
					double[] mixedValue = new double[nBolts];
					Array.Clear(counts, 0, nBolts);

					//搞一个valueIndex前mix长度的Lag均值
					for (int lag = 0; lag < Mix; ++lag)
					{
						int currValueIndex = valueIndex - lag;
						// Negative indices end the window early, so the first rows average fewer
						// records.
						if (currValueIndex < 0 || currValueIndex >= sditem.Values.Count()) break;
						var currValue = sditem.Values[currValueIndex];

						//每个nValue位置都折中
						for (int valueIndex1 = 0; valueIndex1 < nBolts; ++valueIndex1)
						{
							if (double.IsNaN(currValue.nValues[valueIndex1])) continue;
							mixedValue[valueIndex1] += currValue.nValues[valueIndex1];
							++counts[valueIndex1];
						}
					}
					//除以总数
					for (int valueIndex1 = 0; valueIndex1 < nBolts; ++valueIndex1)
					{
						if (counts[valueIndex1] > 0)
						{
							mixedValue[valueIndex1] /= counts[valueIndex1];
						}
						else
						{
							mixedValue[valueIndex1] = double.NaN;
						}
					}

					sditem.MixValues.Add(mixedValue);
				}
				sditem.NotifyPropertyChanged(nameof(sditem.MixValues));
			}


			UpdateMixValuesAverage();
			Update4CuttingChanged();
		}

		/// <summary>
		/// Averages each position over all mixed rows, ignoring NaN values; a position with no
		/// valid rows gets NaN.
		/// </summary>
		private void UpdateMixValuesAverage()
		{
			//更新Average
			foreach (var sditem in ScanDataItems)
			{
				int nBolts = NBolts;
				var valueAverages = new double[nBolts];
				for (int i = 0; i < nBolts; ++i)
				{
					double sum = 0;
					int count = 0;
					for (int valueIndex = 0; valueIndex < sditem.MixValues.Count(); ++valueIndex)
					{
						if (!double.IsNaN(sditem.MixValues[valueIndex][i]))
						{
							sum += sditem.MixValues[valueIndex][i];
							++count;
						}
					}
					if (count > 0) valueAverages[i] = sum / count; else valueAverages[i] = double.NaN;
				}
				sditem.MixValuesAverage = valueAverages;
			}
		}

		/// <summary>
		/// 计算CuttingValues
		/// </summary>
		private void Update4CuttingChanged()
		{
			//遍历每个探头
			foreach (var sditem in ScanDataItems)
			{
				sditem.MixCuttingValues.Clear();
				//对每一次更新迭代
				for (int i = 0; i < sditem.MixValues.Count(); ++i)
				{
					// Values[i] must match MixValues[i], so this relies on MixValues having been
					// rebuilt from the current Values; nFilmBegin must have a value, or reading
					// Value throws.
					var record = sditem.Values[i];

					//膜首尾坐标
					int filmBegin = record.nFilmBegin.Value;

					//遍历每个cutting位置
					var mixedCuttingValues = new BoltValue[CuttingMap.Count()];
					for (int i1 = 0; i1 < CuttingMap.Count(); ++i1)
					{
						var bolt = CuttingMap[i1];
						//此cutting相应坐标
						List<double> cuttingValues = new List<double>();
						// Bolt coordinates are shifted by the film start, divided by ten and
						// widened to whole indices. For example, Begin 100, End 200 and filmBegin
						// 35 give 13.5 and 23.5, so indices 13 to 24 inclusive are averaged.
						double b = ((bolt.Begin + filmBegin) / 10d);
						double e = ((bolt.End + filmBegin) / 10d);
						//猜中其对应坐标上下限
						int begin = (int)Math.Floor(b);
						int end = (int)Math.Ceiling(e);
						for (int k = begin; k <= end; ++k)
						{
							//中间有数据
							if (k >= 0 && k < sditem.MixValues[i].Count() && !double.IsNaN(sditem.MixValues[i][k]))
							{
								cuttingValues.Add(sditem.MixValues[i][k]);
							}
						}
						mixedCuttingValues[i1] = new BoltValue(begin, end, cuttingValues.Count() > 0 ? cuttingValues.Average() : double.NaN);
					}
					sditem.MixCuttingValues.Add(mixedCuttingValues);
				}
			}
			// Column averages, row averages and statistics are all derived from MixCuttingValues,
			// so they must run after it is filled and before listeners are notified.
			UpdateMixCuttingValuesAverage();
			UpdateMixAverages();
			UpdateStatistics();
			foreach (var sditem in ScanDataItems)
			{
				sditem.NotifyPropertyChanged(nameof(sditem.MixCuttingValues));
			}
		}

		/// <summary>
		/// 求取平均
		/// </summary>
		private void UpdateMixAverages()
		{
			//更新
			foreach (var sditem in ScanDataItems)
			{
				// One entry per mixed row: the mean of that row's non-NaN bolt values, or NaN when
				// there are none.
				sditem.MixCuttingAverages.Clear();
				for (int i = 0; i < sditem.MixCuttingValues.Count(); ++i)
				{
					var values = sditem.MixCuttingValues[i].Where(b => !double.IsNaN(b.Value)).Select(b => b.Value);
					if (values.Count() == 0)
						sditem.MixCuttingAverages.Add(double.NaN);
					else
						sditem.MixCuttingAverages.Add(values.Average());
				}
			}
		}

		/// <summary>
		/// 更新MixCuttingValuesAverage
		/// </summary>
		private void UpdateMixCuttingValuesAverage()
		{
			//更新Average
			foreach (var sditem in ScanDataItems)
			{
				// One entry per bolt: its mean over all rows, ignoring NaN values.
				var valueAverages = new double[CuttingMap.Count()];
				for (int i = 0; i < CuttingMap.Count(); ++i)
				{
					double sum = 0;
					int count = 0;
					for (int valueInedx = 0; valueInedx < sditem.MixCuttingValues.Count(); ++valueInedx)
					{
						double currValue = sditem.MixCuttingValues[valueInedx][i].Value;
						if (!double.IsNaN(currValue))
						{
							sum += currValue;
							++count;
						}
					}
					if (count > 0) valueAverages[i] = sum / count; else valueAverages[i] = double.NaN;
				}
				sditem.MixCuttingValuesAverage = valueAverages;
			}
		}

		#region INotifyPropertychanged
		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null) PropertyChanged(this,
				new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region 单例
		/// <summary>
		/// Created on first use of the type, so the settings file is read at that point; Load and
		/// Save go through the static Mapper, which needs the ParamProfile mapping registered
		/// before then.
		/// </summary>
		private static DBViewerModel instance = new DBViewerModel();

		public static DBViewerModel Instance
		{
			get
			{
				return DBViewerModel.instance;
			}
		}
		#endregion

		/// <summary>
		/// A relative path, resolved against the current working directory; instance field
		/// initializers run before the constructor body, so it is already set when the constructor
		/// calls Load.
		/// </summary>
		private string file_path = @"dbsetting.json";
		/// <summary>
		/// 保存
		/// </summary>
		public void Save()
		{
			// Any mapping or file error is swallowed, so a failed save leaves the old file as it
			// was.
			try
			{
				var dbparam = Mapper.Map<DBViewerParamJsonDB>(this);
				System.IO.File.WriteAllText(file_path, JsonConvert.SerializeObject(dbparam, Formatting.Indented));
			}
			catch
			{

			}
		}

		/// <summary>
		/// 加载
		/// </summary>
		private bool Load()
		{
			// Returns true only when the file exists and was mapped onto this instance; any
			// exception leaves the current values and returns false.
			try
			{
				if (System.IO.File.Exists(file_path))
				{
					string json = System.IO.File.ReadAllText(file_path);
					var dbparam = JsonConvert.DeserializeObject<DBViewerParamJsonDB>(json);
					Mapper.Map<DBViewerParamJsonDB, DBViewerModel>(dbparam, this);
					return true;
				}
			}
			catch
			{

			}
			return false;

		}

		/// <summary>
		/// Copies the new percentage to every ScanDataItem, because each one keeps its own copy,
		/// set when it is created.
		/// </summary>
		private void DBViewerModel_YRangePercentChanged(object s, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == nameof(this.YRangePercent))
			{
				foreach (var sd in this.ScanDataItems)
					sd.YRangePercent = this.YRangePercent;
			}
		}
	}

	/// <summary>
	/// 主要是限制序列化哪部分变量
	/// </summary>
	public class DBViewerParamJsonDB
	{
		/// <summary>
		/// Only these members are written to and read from the settings file; a key missing from
		/// the JSON keeps its initializer value, and that value is then mapped onto the model.
		/// </summary>
		public int Mix = 6;
		public double Step = 1;
		public double YRangePercent = 2;
		public int CuttingWidth = 100;
		public List<Bolt> DefaultCuttingMap = new List<Bolt>();
		public bool IsCuttingCntEven = false;
		public string ServerUser = "scpw";
		public string ServerIP = @"192.168.0.186";
		public string ServerPw = "YOUR_PASSWORD";
		public int MachineNo = 1;
		public int StepNo = 1;
	}

	public class ParamProfile : Profile
	{
		public ParamProfile()
		{
			// AutoMapper matches members by name, and ReverseMap allows mapping both ways, for
			// Save and for Load.
			CreateMap<DBViewerModel, DBViewerParamJsonDB>().ReverseMap();
		}
	}
}
