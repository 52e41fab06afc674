using System.Data;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 建立送往应用服务器的数据集
    /// </summary>
    public class AccessDataSet
    {
        /// <summary>
        /// The object code travels as the name of the data set.
        /// </summary>
        public DataSet CreatInDataSet(string sObjectCode)
        {
            return new DataSet(sObjectCode);
        }
    }
}
