/*
 * Searches citizens by surname, lets the user pick one classifier item through a selector dialog,
 * and reads additional property values of registration cards. Citizen search builds SQL over
 * CITIZEN left-joined to REGION_CL and turns each row into a CitizenViewModel with an optional
 * region. Classifier selection dispatches on the requested type, opens the matching EApi selector
 * and wraps the chosen item, or returns null when nothing is chosen. Card viewing, install checks
 * and the synchronous property read forward to EosLogic, while the asynchronous property read and
 * the forwarding-group check query tables directly.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        public async Task<CitizenViewModel[]> SearchCitizensAsync (string classifNameSearch)
        {
            // Single quotes are doubled so the surname stays one SQL string literal. The term may
            // stand anywhere in the name, so "Ivan" matches "Ivanov Petr" and a bare "Ivanov". A
            // null term gives '%%'.
            string query = 

            "select CITIZEN.*, " +
            "REGION_CL.isn_node as regIsn, REGION_CL.due as regDue, REGION_CL.classif_name as regName, REGION_CL.cod_okato as regOkato " +

            "from CITIZEN "+
            "left join REGION_CL on REGION_CL.ISN_NODE = CITIZEN.ISN_REGION " +



            "where CITIZEN.CITIZEN_SURNAME_SEARCH like '%" + classifNameSearch?.Replace("'", "''") + "%' " +
            "and CITIZEN.DELETED=0";
            
            DataTable dt = await SqlQueries.ExecQueryAsync(query, "SearchCitizensAsync");
            
            // The array is sized from the row count, so a search with no matches returns an empty
            // array, not null.
            var result = new CitizenViewModel[dt.Rows.Count];

            for(int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int isn = Convert.ToInt32(row["isn_citizen"]);
                string _fio = Convert.ToString(row["citizen_surname_search"]);
                string _post =Convert.ToString(row["zipcode"]);
                string _city = Convert.ToString(row["citizen_city_search"]);
                string _adr = Convert.ToString(row["citizen_addr"]);
                string _email = Convert.ToString(row["e_mail"]);
                string _phone = Convert.ToString(row["phone"]);
                

                // The left join leaves the region columns DBNull for a citizen without a matching
                // region. Convert.ToString turns DBNull into an empty string, so region stays null
                // in that case.
                DpRegion region = null;
                string regDue = Convert.ToString(row["regDue"]);
                if (!string.IsNullOrEmpty(regDue))
                    region = new DpRegion(
                        row["regIsn"],
                        row["regDue"],
                        row["regName"],
                        row["regOkato"]);

                var vm = new CitizenViewModel(isn, _fio, _post, _city, _adr, _email, _phone, region);
                result[i] = vm;
            }

            return result;
        }






        public async Task<T> SelectClassifAsync<T>(ItemTypeKind? itemType = null) where T: class, IClassifList 
        {
            await Task.Delay(10);
            
            // Each branch compares typeof(T) exactly, so a subclass of a listed type is not
            // matched and reaches the NotSupportedException. Going through object is needed
            // because the compiler cannot convert a concrete type to T directly. A null selection
            // returns null as T.
            if(typeof(T) == typeof(DpDelivery))
            {
                DpDelivery result = null;
                var selected = ClassifSelector.SelectSingle<EApi.Delivery>();
                if (selected != null)
                {
                    result =new DpDelivery(selected);
                }
                return (T)(object)result;
            }

            if (typeof(T) == typeof(DpLink))
            {
                DpLink result = null;
                var selected = ClassifSelector.SelectSingle<EApi.Link>();
                if (selected != null)
                {
                    result = new DpLink(selected);
                    // The returned link carries its back link as a second DpLink built from the
                    // selected item's BackLink.
                    result.BackLink = new DpLink(selected.BackLink);
                }
                return (T)(object)result;
            }

            if (typeof(T) == typeof(DpOrganiz))
            {
                DpOrganiz result = null;

                // itemType is passed on only to the organization and document-group selectors; the
                // other branches ignore it.
                var selected = ClassifSelector.SelectSingle<EApi.Organiz>(itemType);
                if (selected != null)
                {
                    result = new DpOrganiz(selected);
                }

                return (T)(object)result;
            }

            if (typeof(T) == typeof(DpSecurity))
            {
                DpSecurity result = null;
                var selected = ClassifSelector.SelectSingle<EApi.Security>();
                if (selected != null)
                {
                    result = new DpSecurity(selected);
                }

                return (T)(object)result;
            }

            if (typeof(T) == typeof(DpDocGroup))
            {
                DpDocGroup result = null;
                var selected = ClassifSelector.SelectSingle<EApi.DocGroup>(itemType);
                if (selected != null)
                {
                    result = new DpDocGroup(selected);
                }

                return (T)(object)result;
            }

            throw new NotSupportedException();
        }


        public void ViewRc(int isn)
        {
            EosLogic.ViewRc(isn);
        }

        public bool IsDeloInstalled()
        {
            return EosLogic.IsDeloInstalled();
        }

        public string GetRcArValue(int rcIsn, string arName)
        {

            // This synchronous read goes through EosLogic, while GetRcArValueAsync queries
            // ar_rc_value itself.
            return EosLogic.GetAddPropValue(rcIsn, arName);
            
        }



        public async Task<string> GetRcArValueAsync(int rcIsn, string arName)
        {
            // A column name cannot be sent as a query parameter, so it is checked as a plain
            // identifier: a letter or underscore, then letters, digits, _, $, # or @. "AR_1"
            // passes; "AR-1" or "x;y" throws.
            if (arName == null || !Regex.IsMatch(arName, @"^[A-Za-z_][A-Za-z0-9_$#@]*$"))
                throw new ArgumentException("Invalid column name.", nameof(arName));

            // rcIsn is an int, so it is written into the SQL text as digits.
            string query = $"select {arName} from ar_rc_value where isn_rc={rcIsn}";
            return await ExecuteScalarAsync<string>(query);
        }


        public async Task<bool> IsForwardGroupSelectedForDocGroup(int dgIsn)
        {
            string query = $"SELECT COUNT (*) " +
                $"FROM DOC_DEFAULT_VALUE " +
                $"WHERE ISN_DOCGROUP={dgIsn} AND DEFAULT_ID='ISN_CARD_REG_FORWARD_W' AND VALUE=1";
            
            int qres = await SqlQueries.ExecuteScalarAsync<int>(query, nameof(IsForwardGroupSelectedForDocGroup));
            // The check is true only when exactly one matching row exists; zero rows or duplicate
            // rows both give false.
            return qres == 1;
        }
    }


}
