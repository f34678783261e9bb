/*
 * Loads the send entries (REF_SEND rows) that belong to one document record, selected by
 * ISN_REF_DOC, and maps them to model arrays. GetRcAddrsAsync passes the raw column values to the
 * AddrModel constructor. GetRcAddrsExtendedAsync joins the delivery, citizen, organization and
 * contact tables so that each RcAddr also carries their identifiers and names. Neither method
 * keeps state between calls, and both return an empty array when the query yields no table.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using EdExtensions;
using System;

namespace DeloProvider {
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider {
        [Obsolete("rename with GetRefSendByIsnAsync - GetRcAddrsAsync")]
        public async Task<AddrModel[]> GetRcAddrsAsync(int rcIsn) {
            // Rows are collected here; if the query yields null, the empty list becomes an empty
            // array.
            var result = new List<AddrModel>();
            var query = @"SELECT ISN_REF_SEND, ISN_REF_DOC, SEND_PERSON, ISN_DELIVERY, SEND_DATE, ISN_CONTACT, NOTE, REG_N, REG_DATE "
                + $@"FROM REF_SEND WHERE ISN_REF_DOC={rcIsn}";
            // Nothing is awaited in this method, so the query runs on the calling thread before
            // the task is returned.
            DataTable dt = SqlQueries.ExecQuery(query, caller: "GetRcAddrsAsync");
            if (dt != null) {
                foreach (DataRow row in dt.Rows) {
                    // Only the two key columns are converted to int, and Convert.ToInt32 throws on
                    // DBNull; the other columns reach the constructor as raw objects, which may be
                    // DBNull.
                    result.Add(new AddrModel(Convert.ToInt32(row["ISN_REF_SEND"]),
                    Convert.ToInt32(row["ISN_REF_DOC"]),
                    row["SEND_PERSON"],
                    row["ISN_DELIVERY"],
                    row["SEND_DATE"],
                    row["ISN_CONTACT"],
                    row["NOTE"],
                    row["REG_N"],
                    row["REG_DATE"]));
                }
            }

            return result.ToArray();
        }

        public async Task<RcAddr[]> GetRcAddrsExtendedAsync(int rcIsn) {
            // Left joins keep every send row even when its contact, citizen, organization or
            // delivery has no match. The aliases must match the names read below.
            string query = " SELECT REF_SEND.ISN_REF_SEND, REF_SEND.ISN_REF_DOC, REF_SEND.SEND_DATE, REF_SEND.NOTE, REF_SEND.REG_N, REF_SEND.REG_DATE, DELIVERY_CL.ISN_LCLASSIF as DelivIsn, DELIVERY_CL.CLASSIF_NAME as DelivName, CITIZEN.ISN_CITIZEN as CitIsn, CITIZEN.CITIZEN_SURNAME as CitName, ORGANIZ_CL.DUE as OrgDue, ORGANIZ_CL.CLASSIF_NAME as OrgName, ORGANIZ_CL.INN as OrgUnp, CONTACT.ISN_CONTACT as OrgCIsn, CONTACT.SURNAME as OrgCName "
               + "FROM REF_SEND "
               + "left join CONTACT on CONTACT.ISN_CONTACT = REF_SEND.ISN_CONTACT "
               + "left join CITIZEN on CITIZEN.ISN_CITIZEN = REF_SEND.ISN_CITIZEN "
               + "left join ORGANIZ_CL on ORGANIZ_CL.DUE = REF_SEND.DUE_ORGANIZ "
               + "left join DELIVERY_CL on DELIVERY_CL.ISN_LCLASSIF = REF_SEND.ISN_DELIVERY"
               + $" WHERE ISN_REF_DOC={rcIsn}";

            var dt = await SqlQueries.ExecQueryAsync(query, caller: "GetRcAddrsExtendedAsync");
            if (dt == null) return new RcAddr[] { };

            // The array is sized to the row count and filled by index, so its order follows the
            // query's row order.
            var result = new RcAddr[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++) {
                var row = dt.Rows[i];
                var model = new RcAddr();

                model.Isn = row["ISN_REF_SEND"].TryConvertTo<int>();
                model.RcIsn = row["ISN_REF_DOC"].TryConvertTo<int>();
                model.SendDat = row["SEND_DATE"].TryConvertTo<DateTime?>();
                model.Note = row["NOTE"].TryConvertTo<string>();
                model.RegNum = row["REG_N"].TryConvertTo<string>();
                model.RegDat = row["REG_DATE"].TryConvertTo<DateTime?>();

                // The joined columns are read as nullable or string types, because an unmatched
                // left join leaves them empty.
                model.DelivIsn = row["DelivIsn"].TryConvertTo<int?>();
                model.DelivName = row["DelivName"].TryConvertTo<string>();

                model.CtzIsn = row["CitIsn"].TryConvertTo<int?>();
                model.CtzName = row["CitName"].TryConvertTo<string>();

                model.OrgDue = row["OrgDue"].TryConvertTo<string>();
                model.OrgName = row["OrgName"].TryConvertTo<string>();
                model.OrgUnp = row["OrgUnp"].TryConvertTo<string>();

                model.OrgCtIsn = row["OrgCIsn"].TryConvertTo<int?>();
                model.OrgCtName = row["OrgCName"].TryConvertTo<string>();

                // A row counts as an organization only when the organization join supplied a DUE.
                // For example, a DUE_ORGANIZ with no ORGANIZ_CL match gives an empty OrgDue, so
                // IsOrg is false.
                model.IsOrg = !string.IsNullOrEmpty(model.OrgDue);

                result[i] = model;
            }

            return result ?? new RcAddr[] { };

        }
    }
}
