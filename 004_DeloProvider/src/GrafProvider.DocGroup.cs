/*
 * Looks up one document group by its due code through a query string run by CoreHost and maps the
 * returned fields into an EdDocGroupModel. The rcType string is translated to the RcType enum, and
 * the raw string is also kept on the model.
 */
using System;
using System.Threading.Tasks;
using System.Security.Cryptography;
using EdExtensions;

namespace DeloProvider
{
    public sealed partial class GrafProvider : BaseProvider, IDeloProvider
    {                
        public async Task<EdDocGroupModel> GetDocGroupAsync(string due)
        {
            // Backslashes are escaped before quotes so that the backslashes added for quotes are
            // not doubled; for example, a"b becomes a\"b. A null due is sent as an empty string.
            var safeDue = (due ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
            var query = "{getDocgroupCl(due:\"" + safeDue + "\"){isnNode,due,isNode,classifName,shablon,rcType}}";
            var qc = new QueryContainer(query);

            var response = await CoreHost.ExecuteAsync(qc);

            // If the server returns no group, the method returns null.
            if (response.Obj.data.getDocgroupCl != null)
            {
                int isnNode = Convert.ToInt32(response.Obj.data.getDocgroupCl.isnNode);
                var dcode = Convert.ToString(response.Obj.data.getDocgroupCl.due);
                var clsName = Convert.ToString(response.Obj.data.getDocgroupCl.classifName);
                var shablon = Convert.ToString(response.Obj.data.getDocgroupCl.shablon);
                var isNode = Convert.ToInt32(response.Obj.data.getDocgroupCl.isNode);
                var rcTypeStr = Convert.ToString(response.Obj.data.getDocgroupCl.rcType);

                RcType rcType;

                switch (rcTypeStr)
                {
                    case "Unspecified":
                        rcType = RcType.НеОпределен;
                        break;
                    case "Incoming":
                        rcType = RcType.Входящий;
                        break;
                    case "CitizenLetter":
                        rcType = RcType.Письмо;
                        break;
                    case "Outgoing":
                        rcType = RcType.Исходящий;
                        break;
                    // Any other value, including a missing one, throws instead of falling back to
                    // a default.
                    default:
                        throw new Exception("Не удалось определить тип РК.");
                }

                return new EdDocGroupModel(isnNode, dcode, clsName, shablon, isNode, rcType)
                {
                    RcKindByGraph = rcTypeStr
                };
            }

            return null;
        }
    }
}
