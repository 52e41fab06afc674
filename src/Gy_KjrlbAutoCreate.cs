/*
 * Asks the web service to generate accounting periods for one company and period type. The base
 * form's condition table gets CompanyID and KjrlType rows added. It first goes to a repeat check
 * that counts existing periods for the year and asks the user before overwriting them. Only after
 * that check passes is it sent as a create request. A successful create sets MyDialogResult to
 * "OK" and closes the form, while any service failure shows the returned exception message and
 * leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;
using System.Data;

namespace ZENLEREX.Client.Gy
{
	public partial class Gy_KjrlbAutoCreate : ZENLEREX.Win.Frm.FrmQueryConditionInput
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Must be set before OK is pressed, since OkButton_Click sends it as is in the CompanyID
        /// condition row.
        /// </summary>
        private string _CompanyID=string.Empty;
        private string _KjrlType=string.Empty;
        /// <summary>
        /// Stays empty unless a create succeeds, when it becomes "OK", the name of DialogResult.OK.
        /// </summary>
        private string _MyDialogResult=string.Empty;

		public Gy_KjrlbAutoCreate()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DefaultButton
			// 
			this.DefaultButton.Location = new System.Drawing.Point(16, 192);
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Text = "默认";
			this.DefaultButton.Visible = false;
			this.OkButton.Name = "OkButton";
			// 
			// OkButton
			// 
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// Gy_KjrlbAutoCreate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 223);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.InputControlsStylesCode = "Gy_KjrlbAutoCreate";
			this.Name = "Gy_KjrlbAutoCreate";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Gy_KjrlbAutoCreate_Load);
			this.ResumeLayout(false);

		}
		#endregion
        public string CompanyID
        {
            set { _CompanyID = value; }
            get { return _CompanyID; }
        }
        public string KjrlType
        {
            set { _KjrlType = value; }
            get { return _KjrlType; }
        }
        public string MyDialogResult
        {
            set { _MyDialogResult = value; }
            get { return _MyDialogResult; }
        }
    
        private void Gy_KjrlbAutoCreate_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Returns true when generation may go ahead: the service reports zero existing rows, or
        /// the user confirms the overwrite. Returns false on a No answer or a service failure.
        /// </summary>
        private bool JuageKjrlbRepeat(DataTable dtInDataTable)
        {
            DataSet myInDataSet = new AccessDataSet().CreatInDataSet("Gy_KjrlbAutoCreate_JuageRepeat");
           
            // A copy is added because a DataTable can belong to only one DataSet, and
            // OkButton_Click later adds the original table to the create request.
            myInDataSet.Tables.Add(dtInDataTable.Copy());
            DataSet myOutDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
            {
                // RCount is read from the first row of ReturnTable, so a count of 3 raises the
                // overwrite question while 0 skips it.
                int iRepeatCount = int.Parse(myOutDataSet.Tables["ReturnTable"].Rows[0]["RCount"].ToString());
                if (iRepeatCount > 0)
                    if (MessageWindow.Show("已存在本年度的会计期间,是否覆盖？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        return true;
                    else
                        return false;
                else 
                    return true;
            }
            else
            {
                myInDataSet.Dispose();
                MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Generates the typed year's periods for CompanyID and KjrlType once JuageKjrlbRepeat
        /// allows it; on success the dialog closes with MyDialogResult OK, else it stays open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            DataTable myQueryCondition = GetQueryCondition();
            // Rows.Add fills the table's columns in order, so each added row holds a condition
            // name followed by its value.
            myQueryCondition.Rows.Add("CompanyID", CompanyID);
            myQueryCondition.Rows.Add("KjrlType", KjrlType);
            if (!JuageKjrlbRepeat(myQueryCondition))
                return;
            DataSet myInDataSet = new AccessDataSet().CreatInDataSet("Gy_KjrlbAutoCreate_Create");
            myInDataSet.Tables.Add(myQueryCondition);
            DataSet myOutDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
            {
                // Only this success path sets MyDialogResult before the form closes.
                MyDialogResult = DialogResult.OK.ToString();
                Close();
            }
            else
                MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
	}
}
