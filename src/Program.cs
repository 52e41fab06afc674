using System;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Gy
{
    public class Program
    {
        [STAThread]
        public static void Main()
        {
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(Path.Combine(Application.StartupPath, "ZENLEREXData.xml"));
            Application.Run(new Gy_KjrlbListEdit());
        }
    }
}
