/*
 * Builds query strings for department lookups, wraps each in a QueryContainer and awaits
 * CoreHost.ExecuteAsync on it. The fields isnNode, due and cardName are read from the dynamic
 * response's data member and passed to gDepartment constructors. One call returns a single
 * department by due, the other the departmentsCr item list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Dynamic;

namespace DeloProvider
{
    public static class Queriesd
    {

        #region Определённые запросы
        public static async Task<gDepartment> GetDepartmentAsync(dynamic due)
        {
            // due goes inside a quoted literal after escaping, so a"b is sent as a\"b, and a null
            // due gives due:"".
            string query = "{ getDepartment(due:\"" + EscapeString((object)due) + "\") { isnNode due cardName } }";

            var qc = new QueryContainer(query);
            var response = await CoreHost.ExecuteAsync(qc);

            return new gDepartment
            (
                (response.Obj).data.getDepartment.isnNode,
                (response.Obj).data.getDepartment.due,
                (response.Obj).data.getDepartment.cardName
            );
        }

        public static async Task<gDepartment[]> GetDepartmentsCrAsync()
        {
            string query = "{ departmentsCr { items { isnNode due cardName } } }";

            var qc = new QueryContainer(query);
            var response = await CoreHost.ExecuteAsync(qc);

            List<gDepartment> result = new List<gDepartment>();
            
            // Each item becomes one gDepartment, kept in response order.
            foreach (dynamic dep in response.Obj.data.departmentsCr.items) {
                    result.Add(
                        new gDepartment(
                            dep.isnNode,
                            dep.due,
                            dep.cardName
                        )
                    );
            }

            return (result.ToArray());
        }

        #endregion

        private static string EscapeString(object value)
        {
            if (value == null)
                return string.Empty;
            // Backslashes are doubled before quotes are escaped, so a"b gives a\"b; the other
            // order would give a\\"b.
            return value.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
