using System;
using System.Data;
using System.Linq;
using DeloProvider;

namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Дополнительные реквизиты РК.
    /// </summary>
    public static class AddPropsUtils
    {
        /// <summary>
        /// Зарегистрирован ли в БД СЭД доп. реквизит с таким API-именем (AR_DESCRIPT.API_NAME, без учёта регистра).
        /// </summary>
        public static bool IsDpExistsInDb(string apiName)
        {
            DataTable dt = SqlQueries.ExecQuery("SELECT API_NAME FROM AR_DESCRIPT");
            return dt.Rows.Cast<DataRow>().Any(r => string.Equals(Convert.ToString(r["API_NAME"]).Trim(), apiName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
