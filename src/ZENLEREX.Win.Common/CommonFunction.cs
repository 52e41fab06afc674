using System.Data;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 公共函数
    /// </summary>
    public class CommonFunction
    {
        /// <summary>
        /// Finds a control by name among all the controls inside control; null when there is none.
        /// </summary>
        public static Control FindControl(Control control, string sControlName)
        {
            Control[] myControls = control.Controls.Find(sControlName, true);
            return myControls.Length == 0 ? null : myControls[0];
        }

        /// <summary>
        /// An empty QueryCondition table: the server reads conditions as Name/Value rows.
        /// </summary>
        public static DataTable CreatQueryCondition()
        {
            DataTable myDataTable = new DataTable("QueryCondition");
            myDataTable.Columns.Add("Name");
            myDataTable.Columns.Add("Value");
            return myDataTable;
        }

        /// <summary>
        /// Asks the server whether the operation with this security code is granted.
        /// </summary>
        public static bool Security(string sSecurityCode, bool bShowMessage)
        {
            DataSet myInDataSet = new AccessDataSet().CreatInDataSet("Frm_Security");
            myInDataSet.Tables.Add(CreatQueryCondition());
            myInDataSet.Tables["QueryCondition"].Rows.Add("SecurityCode", sSecurityCode);
            DataSet myOutDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
                return true;
            if (bShowMessage)
                MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }
}
