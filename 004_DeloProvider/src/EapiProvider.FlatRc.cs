/*
 * Loads a registration card by its isn through EosLogic and flattens its dynamic fields into a
 * DpFlatRc, converting each value explicitly. The card's additional properties are then copied
 * into a dictionary keyed by API name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Dynamic;


using EdExtensions;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        public async Task<DpFlatRc> GetFlatRcAsync(int rcIsn, bool fillAddProps = false)
        {
            dynamic rc = await EosLogic.GetRcAsync(rcIsn);
            // A missing card gives a null result instead of an exception.
            if (rc == null)
            {
                return null;
            }
            int isn = Convert.ToInt32(rc.Isn); // компенсация возможности вернуть int64
            int kind = Convert.ToInt32(rc._ObjectKind); // вместо WebApi-овского _Uid
            DpFlatRc result = new DpFlatRc(isn, kind)
            {
                CardRegDue = Convert.ToString(rc.CardReg.DCode),
                RegNumber = Convert.ToString(rc.RegNum),
                RegDate = Convert.ToDateTime(rc.DocDate),
                PlanDate = EdTypeConverter.TryConvertTo<DateTime?>(rc.PlanDate),
                Contents = Convert.ToString(rc.Contents)
            };

            // The collective and anonymous flags are read only for non-outgoing kinds, so an
            // outgoing card leaves them unset here.
            if (result.Kind != RcType.Исходящий)
            {
                result.IsCollective = Convert.ToBoolean(rc.IsCollective);
                result.IsAnonim = Convert.ToBoolean(rc.IsAnonim);
            }

            // AddPropsCnt sets both the dictionary capacity and the loop bound, so a count of zero
            // gives an empty dictionary.
            int cnt = Convert.ToInt32(rc.AddPropsCnt);
            result.AddProps = new Dictionary<string, object>(cnt);
            for (int i = 0; i < cnt; ++i)
            {
                dynamic addProp = rc.AddProps[i];
                string apiName = Convert.ToString(addProp.APIName);
                dynamic rawValue = rc.ValueAddProps(apiName); // в смысле Value из AddProp
                // Add throws on a repeated API name, so each name must appear only once in the
                // card's additional properties.
                result.AddProps.Add(apiName, rawValue);
            }

            return result;
        }
    }
}
