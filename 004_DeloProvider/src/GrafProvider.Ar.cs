/*
 * Builds GraphQL query and mutation strings by concatenation, sends each through
 * CoreHost.ExecuteAsync and reads the response. Text values pass through EscapeStringValue before
 * going inside quotes. Read-only lookups use ExecuteScalarAsync, which converts the value from
 * JsonProcessor.FindFirstValue to the requested type. The group check chains three lookups, each
 * built from the previous result.
 */
using EdExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace DeloProvider
{
    public sealed partial class GrafProvider : BaseProvider, IDeloProvider
    {
        #region Interface implementation

        public async Task EditArAsync(int rcIsn, string arApiName, string arValue)
        {
            // The same rcIsn fills both isnDoc and isnRc, and arApiName is recased with
            // ToCamelCase('_') to form the field name.
            var query = "mutation{updateDocRc(input:{clientMutationId:\"test\" data:{isnDoc: " + rcIsn + " arRcValue:{updateArRcValue:{isnRc: " + rcIsn + " " + arApiName.ToCamelCase('_') + ": \"" + EscapeStringValue(arValue) + "\"}}}}){success message messageCode}}";
            var qc = new QueryContainer(query);
            var response = await CoreHost.ExecuteAsync(qc);
            var success = Convert.ToString(response.Obj.data.updateDocRc.success);
            var message = Convert.ToString(response.Obj.data.updateDocRc.message);
            var messageCode = Convert.ToString(response.Obj.data.updateDocRc.messageCode);
            // A non-empty message is treated as failure, and its text becomes the exception
            // message.
            if (!string.IsNullOrEmpty(message))
                throw new Exception(message);
        }

        public async Task<bool> IsnDocGroupRequiredWhomAsync(int dgIsn)
        {
            var query = "{docDefaultValuesPg(first:1000 filter:{and:[{isnDocgroup:{equal:{value:" + dgIsn + "}}}{defaultId:{equal:{value:\"docwho_m\"}}}]}){items{value}}}";
            var value = await ExecuteScalarAsync<string>(query);
            // Only the exact string "1" gives true, so a null or any other value gives false.
            return value == "1";
        }

        #endregion

        public async Task<T> ExecuteScalarAsync<T>(string query)
        {
            var qc = new QueryContainer(query);
            var response = await CoreHost.ExecuteAsync(qc);
            var value = JsonProcessor.FindFirstValue(Convert.ToString(response.Obj));
            return EdTypeConverter.TryConvertToUnsafe<T>(value);
        }

        public async Task<bool> IsDocGroupContainsArAsync(string dgDue, string apiName)
        {
            if (string.IsNullOrEmpty(apiName))
                throw new ArgumentNullException("apiName");
            var q1 = "{arDescriptsPg(filter:{apiName:{equal:{value:\"" + EscapeStringValue(apiName) + "\"}}}){items{isnArDescript}}}";
            int? ardIsn = await ExecuteScalarAsync<int?>(q1);
            // No descriptor with that apiName means no group can contain it, so the later queries
            // are skipped.
            if (!ardIsn.HasValue)
                return false;
            var q2 = "{getDocgroupCl(due:\"" + EscapeStringValue(dgDue) + "\"){isnNode}}";
            int? dgIsn = await ExecuteScalarAsync<int?>(q2);
            if (!dgIsn.HasValue)
                return false;
            var q3 = "{arDocgroupsPg(first:5 filter:{and:[{isnDocgroup:{equal:{value:" + dgIsn + "}}}{isnArDescript:{equal:{value:" + ardIsn + "}}}]}){totalCount}}";
            var result = await ExecuteScalarAsync<int>(q3);
            // Any positive link count between the group and the descriptor counts as contained.
            return result > 0;
        }

        private static string EscapeStringValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            // JsonConvert.ToString returns the value JSON-escaped inside double quotes, e.g. a"b
            // becomes "a\"b". Cutting the outer quotes leaves a\"b to embed between the query's
            // own quotes.
            var quoted = JsonConvert.ToString(value);
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}
