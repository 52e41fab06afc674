using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 提示窗口
    /// </summary>
    public class MessageWindow
    {
        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(sText, sCaption, buttons, icon);
        }
    }
}
