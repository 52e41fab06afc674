using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
    /// <summary>
    /// 选择框: its items are Value/Text rows given as DataSource.
    /// </summary>
    public class InputComboBox : ComboBox
    {
        public InputComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// The value of the chosen item; empty when none is chosen.
        /// </summary>
        public string Value
        {
            get { return SelectedValue == null ? string.Empty : SelectedValue.ToString(); }
        }
    }
}
