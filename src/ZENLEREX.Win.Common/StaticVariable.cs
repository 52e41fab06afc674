namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public class StaticVariable
    {
        /// <summary>
        /// 应用服务器, set up by the start of the program.
        /// </summary>
        public static ZENLEREXWebService sZENLEREXWebService { get; set; }

        public static string MessageBoxTitle
        {
            get { return "系统提示"; }
        }
    }
}
