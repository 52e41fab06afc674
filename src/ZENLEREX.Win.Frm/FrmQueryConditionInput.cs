using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 条件录入窗体基类: a dialog whose input controls come from InputControlsStylesCode, with
    /// a DefaultButton and an OkButton that the derived dialog handles.
    /// </summary>
    public class FrmQueryConditionInput : FrmBaseInput
    {
        public FrmQueryConditionInput()
        {
            DefaultButton = new Button();
            OkButton = new Button();
            OkButton.Text = "确定";
            OkButton.Location = new Point(255, 192);
            Controls.Add(DefaultButton);
            Controls.Add(OkButton);
        }

        public Button DefaultButton { get; private set; }

        public Button OkButton { get; private set; }

        [Category("新增"), Description("控件组外观编码")]
        public string InputControlsStylesCode { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            CommonlyInputInitialize(InputControlsStylesCode, 0);
            base.OnLoad(e);
        }

        /// <summary>
        /// What was typed into the text boxes, as Name/Value rows of a QueryCondition table.
        /// </summary>
        public DataTable GetQueryCondition()
        {
            DataTable myDataTable = CommonFunction.CreatQueryCondition();
            foreach (Control control in Controls)
                if (control is TextBox)
                    myDataTable.Rows.Add(control.Name, control.Text.Trim());
            return myDataTable;
        }
    }
}
