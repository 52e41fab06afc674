// Stand-in for the application server and the web service that reaches it: it runs in process on
// one XML data file (ZENLEREXData.xml beside the program) and saves every change back to it.
// Execute returns true with the answer tables, or false with table Exception (Message, Code).
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace ZENLEREX.Win.Common
{
    public class ZENLEREXWebService
    {
        public ZENLEREXWebService(string sDataFile)
        {
            DataFile = sDataFile;
            Data = new DataSet();
            Data.ReadXml(sDataFile);
        }

        private string DataFile { get; set; }

        private DataSet Data { get; set; }

        private DataTable Kjrlb
        {
            get { return Data.Tables["Kjrlb"]; }
        }

        private class RefusedException : Exception
        {
            public RefusedException(string sCode, string sMessage) : base(sMessage)
            {
                Code = sCode;
            }

            public string Code { get; private set; }
        }

        public bool Execute(DataSet myInDataSet, ref DataSet myOutDataSet)
        {
            myOutDataSet = new DataSet();
            try
            {
                switch (myInDataSet.DataSetName)
                {
                    case "Frm_InputControlsStyles": InputControlsStyles(Condition(myInDataSet, "StylesCode"), myOutDataSet); break;
                    case "Frm_Security":
                        if (!Data.Tables["Security"].Rows.Cast<DataRow>().Any(r => r["SecurityCode"].ToString() == Condition(myInDataSet, "SecurityCode")))
                            throw new RefusedException("300", "您没有此操作的权限！");
                        break;
                    case "Gy_KjrlbListEdit_QueryAll": QueryAll(myInDataSet, myOutDataSet); break;
                    case "Gy_KjrlbListEdit_Insert": SavePeriod(myInDataSet, myOutDataSet, true); break;
                    case "Gy_KjrlbListEdit_Update": SavePeriod(myInDataSet, myOutDataSet, false); break;
                    case "Gy_KjrlbListEdit_Delete": DeletePeriod(Condition(myInDataSet, "KjrlbID")); break;
                    case "Gy_KjrlbAutoCreate_JuageRepeat":
                        DataTable myReturnTable = myOutDataSet.Tables.Add("ReturnTable");
                        myReturnTable.Columns.Add("RCount");
                        myReturnTable.Rows.Add(YearPeriods(myInDataSet).Length);
                        break;
                    case "Gy_KjrlbAutoCreate_Create": CreateYear(myInDataSet); break;
                    default: throw new RefusedException("100", "未知的对象代码：" + myInDataSet.DataSetName);
                }
                return true;
            }
            catch (RefusedException ex)
            {
                DataTable myException = myOutDataSet.Tables.Add("Exception");
                myException.Columns.Add("Message");
                myException.Columns.Add("Code");
                myException.Rows.Add(ex.Message, ex.Code);
                return false;
            }
        }

        private static string Condition(DataSet myInDataSet, string sName)
        {
            foreach (DataRow row in myInDataSet.Tables["QueryCondition"].Rows)
                if (row["Name"].ToString() == sName)
                    return row["Value"].ToString();
            return string.Empty;
        }

        private void Save()
        {
            Data.WriteXml(DataFile, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// The controls of a style code, and for each that has an items table, those items under the control's name.
        /// </summary>
        private void InputControlsStyles(string sStylesCode, DataSet myOutDataSet)
        {
            DataTable myStyles = Data.Tables["InputControlsStyles"].Clone();
            myOutDataSet.Tables.Add(myStyles);
            foreach (DataRow row in Data.Tables["InputControlsStyles"].Select())
            {
                if (row["StylesCode"].ToString() != sStylesCode)
                    continue;
                myStyles.ImportRow(row);
                if (row["ItemsTable"].ToString() == "")
                    continue;
                DataTable myItems = Data.Tables[row["ItemsTable"].ToString()].Copy();
                myItems.TableName = row["ControlName"].ToString();
                myOutDataSet.Tables.Add(myItems);
            }
        }

        private DataRow[] Periods(string sCompanyID, string sKjrlType)
        {
            return Kjrlb.Rows.Cast<DataRow>().Where(r => r["CompanyID"].ToString() == sCompanyID && r["KjrlType"].ToString() == sKjrlType)
                .OrderBy(r => r["UStartDate"].ToString()).ToArray();
        }

        private void QueryAll(DataSet myInDataSet, DataSet myOutDataSet)
        {
            DataTable myDataTable = myOutDataSet.Tables.Add("BaseSetDataTable");
            string[] sColumns = { "KjrlbID", "Year", "Period", "UStartDate", "UEndDate", "UFlag" };
            foreach (string sColumn in sColumns)
                myDataTable.Columns.Add(sColumn);
            foreach (DataRow row in Periods(Condition(myInDataSet, "CompanyID"), Condition(myInDataSet, "KjrlType")))
                myDataTable.Rows.Add(sColumns.Select(c => row[c]).ToArray());
        }

        private DataRow FindPeriod(string sKjrlbID)
        {
            DataRow row = Kjrlb.Rows.Cast<DataRow>().FirstOrDefault(r => r["KjrlbID"].ToString() == sKjrlbID);
            if (row == null)
                throw new RefusedException("201", "此会计期间不存在！");
            return row;
        }

        private static int ParseInt(object value, int iMin, int iMax, string sMessage)
        {
            int i;
            if (!int.TryParse(Convert.ToString(value), out i) || i < iMin || i > iMax)
                throw new RefusedException("201", sMessage);
            return i;
        }

        private static DateTime ParseDate(object value, string sName)
        {
            DateTime date;
            if (!DateTime.TryParseExact(Convert.ToString(value), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                throw new RefusedException("206", sName + "必须是 yyyy-MM-dd 格式的日期！");
            return date;
        }

        /// <summary>
        /// Inserts or updates the period in BaseSetDataTable for the company and calendar type in MainDataTable.
        /// </summary>
        private void SavePeriod(DataSet myInDataSet, DataSet myOutDataSet, bool bInsert)
        {
            DataRow myRow = myInDataSet.Tables["BaseSetDataTable"].Rows[0];
            DataRow myMainRow = myInDataSet.Tables["MainDataTable"].Rows[0];
            DataRow myPeriod = bInsert ? Kjrlb.NewRow() : FindPeriod(myRow["KjrlbID"].ToString());
            if (!bInsert && myPeriod["UFlag"].ToString() == "True")
                throw new RefusedException("202", "此会计期间已结帐不允许修改！");
            int iYear = ParseInt(myRow["Year"], 1, 9999, "会计年度必须是1到9999之间的整数！");
            int iPeriod = ParseInt(myRow["Period"], 1, 12, "会计期间必须是1到12之间的整数！");
            DateTime dStart = ParseDate(myRow["UStartDate"], "开始日期");
            DateTime dEnd = ParseDate(myRow["UEndDate"], "结束日期");
            if (dStart > dEnd)
                throw new RefusedException("206", "开始日期不能晚于结束日期！");
            foreach (DataRow other in Periods(myMainRow["CompanyID"].ToString(), myMainRow["KjrlType"].ToString()))
                if (other != myPeriod && dStart >= ParseDate(other["UStartDate"], "") && dStart <= ParseDate(other["UEndDate"], ""))
                    throw new RefusedException("206", "开始日期落在" + other["Year"] + "年第" + other["Period"] + "期之内！");
            bool bFlag;
            bool.TryParse(Convert.ToString(myRow["UFlag"]), out bFlag);
            if (bInsert)
            {
                myPeriod["KjrlbID"] = NewKjrlbID();
                myPeriod["CompanyID"] = myMainRow["CompanyID"];
                myPeriod["KjrlType"] = myMainRow["KjrlType"];
                Kjrlb.Rows.Add(myPeriod);
                DataTable myCurrentID = myOutDataSet.Tables.Add("CurrentID");
                myCurrentID.Columns.Add("Value");
                myCurrentID.Rows.Add(myPeriod["KjrlbID"]);
            }
            SetPeriod(myPeriod, iYear, iPeriod, dStart, dEnd, bFlag);
            Save();
        }

        private string NewKjrlbID()
        {
            return (Kjrlb.Rows.Cast<DataRow>().Select(r => int.Parse(r["KjrlbID"].ToString())).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        private static void SetPeriod(DataRow myPeriod, int iYear, int iPeriod, DateTime dStart, DateTime dEnd, bool bFlag)
        {
            myPeriod["Year"] = iYear.ToString();
            myPeriod["Period"] = iPeriod.ToString();
            myPeriod["UStartDate"] = dStart.ToString("yyyy-MM-dd");
            myPeriod["UEndDate"] = dEnd.ToString("yyyy-MM-dd");
            myPeriod["UFlag"] = bFlag.ToString();
        }

        private void DeletePeriod(string sKjrlbID)
        {
            DataRow myPeriod = FindPeriod(sKjrlbID);
            if (myPeriod["UFlag"].ToString() == "True")
                throw new RefusedException("203", "此会计期间已结帐不允许删除！");
            Kjrlb.Rows.Remove(myPeriod);
            Save();
        }

        /// <summary>
        /// The periods of the company, calendar type and year in the QueryCondition.
        /// </summary>
        private DataRow[] YearPeriods(DataSet myInDataSet)
        {
            string sYear = ParseInt(Condition(myInDataSet, "Year"), 1, 9999, "请输入1到9999之间的会计年度！").ToString();
            return Periods(Condition(myInDataSet, "CompanyID"), Condition(myInDataSet, "KjrlType")).Where(r => r["Year"].ToString() == sYear).ToArray();
        }

        /// <summary>
        /// Writes the year's twelve monthly periods in place of its open ones; a year with closed periods is kept.
        /// </summary>
        private void CreateYear(DataSet myInDataSet)
        {
            DataRow[] myPeriods = YearPeriods(myInDataSet);
            if (myPeriods.Any(r => r["UFlag"].ToString() == "True"))
                throw new RefusedException("204", "本年度已有结帐的会计期间，不允许覆盖！");
            foreach (DataRow row in myPeriods)
                Kjrlb.Rows.Remove(row);
            int iYear = int.Parse(Condition(myInDataSet, "Year"));
            string sCompanyID = Condition(myInDataSet, "CompanyID");
            string sKjrlType = Condition(myInDataSet, "KjrlType");
            for (int iPeriod = 1; iPeriod <= 12; iPeriod++)
            {
                DataRow myPeriod = Kjrlb.NewRow();
                myPeriod["KjrlbID"] = NewKjrlbID();
                myPeriod["CompanyID"] = sCompanyID;
                myPeriod["KjrlType"] = sKjrlType;
                DateTime dStart = new DateTime(iYear, iPeriod, 1);
                SetPeriod(myPeriod, iYear, iPeriod, dStart, dStart.AddMonths(1).AddDays(-1), false);
                Kjrlb.Rows.Add(myPeriod);
            }
            Save();
        }
    }
}
