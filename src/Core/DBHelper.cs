using System;
using System.Data.Common;
using System.Data.SqlClient;

using RenleTix.Core;
using RenleTix.Core.Model;
using System.ComponentModel;

namespace RenleTix.Core
{
    public class DBHelper : INotifyPropertyChanged
    {

        private string errorMsg;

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
                if (string.Equals(errorMsg, value, StringComparison.Ordinal))
                    return;
                errorMsg = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ErrorMsg"));
            }
        }

        public static DBHelper Instance { get; } = new DBHelper();

        public DBHelper()
        {

        }

        /// <summary>
        /// Null arguments become empty strings. The database name is fixed. This method never opens
        /// the SqlConnection. It returns false and sets ErrorMsg only when constructing DBModel
        /// throws.
        /// </summary>
        public bool Init(string serverip, string userid, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = serverip ?? "";
            builder.InitialCatalog = "gmcjxt";
            builder.UserID = userid ?? "";
            builder.Password = password ?? "";
            // Multiple active result sets let several readers stay open on one connection at the
            // same time.
            builder.MultipleActiveResultSets = true;
            builder.ApplicationName = "EntityFramework";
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
            // Both bounds are inclusive and the outer range is widened by error on each side.
            // Example: with an outer range of 08:00 to 10:00 and an error of 5 minutes, 07:56 to
            // 10:04 is contained. The order of starttime and endtime is not checked.
            if (starttime >= total_starttime -error && endtime <= total_endtime + error)
                return true;
            return false;
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler(this, eventArgs);
        }
    }
}
