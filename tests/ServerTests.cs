/*
 * Each test starts a new server over a fresh data file and sends it requests the way the form
 * does. A request is an input set made for an object code, plus the tables a job carries. Refusal
 * returns the code of the first Exception row, or null when Execute accepts. Tests check the
 * codes, then what the data file holds.
 */
using System.Data;
using System.Linq;
using Xunit;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Gy.Tests
{
    /// <summary>
    /// The rules that the application server stand-in keeps for the jobs.
    /// </summary>
    public class ServerTests
    {
        public ServerTests()
        {
            Driver.NewServer();
        }

        /// <summary>
        /// The code of the server's refusal; null when it accepts.
        /// </summary>
        private static string Refusal(string sObjectCode, params DataTable[] tables)
        {
            // CreatInDataSet names the job; the given tables carry its data.
            DataSet myInDataSet = new AccessDataSet().CreatInDataSet(sObjectCode);
            foreach (DataTable table in tables)
                myInDataSet.Tables.Add(table);
            DataSet myOutDataSet = null;
            // The Exception table is read only when Execute returns false.
            return StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet) ? null : myOutDataSet.Tables["Exception"].Rows[0]["Code"].ToString();
        }

        private static DataTable Condition(params string[] sNameValues)
        {
            // Takes name and value in pairs. An odd count throws on the missing value.
            DataTable myDataTable = CommonFunction.CreatQueryCondition();
            for (int i = 0; i < sNameValues.Length; i += 2)
                myDataTable.Rows.Add(sNameValues[i], sNameValues[i + 1]);
            return myDataTable;
        }

        private static DataTable[] Period(string sKjrlbID, string sPeriod, string sStart, string sEnd)
        {
            DataTable myRow = new DataTable("BaseSetDataTable");
            foreach (string sColumn in new[] { "KjrlbID", "Year", "Period", "UStartDate", "UEndDate", "UFlag" })
                myRow.Columns.Add(sColumn);
            // Year is the first four characters of the start, so "2027-01-01" gives "2027". An
            // empty KjrlbID makes a new period.
            myRow.Rows.Add(sKjrlbID, sStart.Substring(0, 4), sPeriod, sStart, sEnd, "");
            DataTable myMain = new DataTable("MainDataTable");
            myMain.Columns.Add("CompanyID");
            myMain.Columns.Add("KjrlType");
            // Every period is saved for company 01, type 01.
            myMain.Rows.Add("01", "01");
            return new[] { myRow, myMain };
        }

        [Fact]
        public void SavingAPeriodChecksPeriodDatesAndOverlap()
        {
            // Code 201 is given for period 13 and for the other period text. Code 206 is given for
            // a slashed date, a start after the end, and a start of 2026-12-31.
            Assert.Equal("201", Refusal("Gy_KjrlbListEdit_Insert", Period("", "13", "2027-01-01", "2027-01-31")));
            Assert.Equal("201", Refusal("Gy_KjrlbListEdit_Insert", Period("", "一", "2027-01-01", "2027-01-31")));
            Assert.Equal("206", Refusal("Gy_KjrlbListEdit_Insert", Period("", "1", "2027/01/01", "2027-01-31")));
            Assert.Equal("206", Refusal("Gy_KjrlbListEdit_Insert", Period("", "1", "2027-02-01", "2027-01-31")));
            Assert.Equal("206", Refusal("Gy_KjrlbListEdit_Insert", Period("", "1", "2026-12-31", "2027-01-31")));
            // The accepted insert gets ID 13, with UFlag False. ID 1 is closed and stays True.
            Assert.Null(Refusal("Gy_KjrlbListEdit_Insert", Period("", "1", "2027-01-01", "2027-01-31")));
            Assert.Null(Refusal("Gy_KjrlbListEdit_Update", Period("12", "12", "2026-12-01", "2026-12-30")));
            Assert.Equal("True", Driver.Saved().Single(r => r["KjrlbID"].ToString() == "1")["UFlag"]);
            Assert.Equal("False", Driver.Saved().Single(r => r["KjrlbID"].ToString() == "13")["UFlag"]);
        }

        [Fact]
        public void AClosedPeriodIsNeitherChangedNorDeleted()
        {
            // ID 1 is closed: an update gets 202 and a delete gets 203. Open ID 4 is deleted,
            // which leaves 11.
            Assert.Equal("202", Refusal("Gy_KjrlbListEdit_Update", Period("1", "1", "2026-01-01", "2026-01-30")));
            Assert.Equal("203", Refusal("Gy_KjrlbListEdit_Delete", Condition("KjrlbID", "1")));
            Assert.Null(Refusal("Gy_KjrlbListEdit_Delete", Condition("KjrlbID", "4")));
            Assert.Equal(11, Driver.Saved().Length);
        }

        [Fact]
        public void GeneratingAYearWritesEachMonthFromItsFirstToItsLastDay()
        {
            // A year in other characters is refused with 201.
            Assert.Equal("201", Refusal("Gy_KjrlbAutoCreate_Create", Condition("CompanyID", "02", "KjrlType", "01", "Year", "二〇二八")));
            Assert.Null(Refusal("Gy_KjrlbAutoCreate_Create", Condition("CompanyID", "02", "KjrlType", "01", "Year", "2028")));
            DataRow[] myPeriods = Driver.Saved().Where(r => r["CompanyID"].ToString() == "02").ToArray();
            Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()), myPeriods.Select(r => r["Period"].ToString()));
            Assert.Equal("2028-02-01", myPeriods[1]["UStartDate"]);
            // 2028 is a leap year, so February ends on the 29th.
            Assert.Equal("2028-02-29", myPeriods[1]["UEndDate"]);
            Assert.Equal("2028-12-31", myPeriods[11]["UEndDate"]);
        }
    }
}
