/*
 * Reads one registration card by its number and turns each of its author entries into a DpAuthor,
 * copying a citizen's contact details and statuses when the entry has one. A missing card gives an
 * empty array, and the result keeps the card's author order.
 */
using System;
using System.Threading.Tasks;
using EApi;
using EdExtensions;

namespace DeloProvider {

    public sealed partial class EapiProvider : BaseProvider, IDeloProvider {

        public async Task<DpAuthor[]> GetRcAuthorsAsync(int rcIsn) {

            dynamic rc = await EosLogic.GetRcAsync(rcIsn);

            // A missing card yields an empty array rather than null, so callers can iterate
            // without checks.
            if (rc == null) return new DpAuthor[0];

            // AuthorCnt sets the array length, and Author is indexed from 0 up to AuthorCnt - 1.
            int cnt = Convert.ToInt32(rc.AuthorCnt);
            var result = new DpAuthor[cnt];

            for (var i = 0; i < cnt; i++) {

                Author source = rc.Author[i];
                var model = new DpAuthor { };

                // An author without a Citizen still gets a slot, with every field left at its
                // default and Statuses null.
                if (source.Citizen is Citizen cit) {

                    model.SignerFIO = EdTypeConverter.EmpStrToNull(cit.Name);
                    model.Email = EdTypeConverter.EmpStrToNull(cit.EMAIL);
                    model.PIN = EdTypeConverter.EmpStrToNull(cit.SNILS);

                    // Region stays unset unless the citizen's Region is a Regions object.
                    if (cit.Region is Regions rgn)
                        model.Region = Convert.ToString(rgn.Name);

                    model.PIndex = EdTypeConverter.EmpStrToNull(cit.PostIndex);
                    model.City = EdTypeConverter.EmpStrToNull(cit.City);
                    model.Address = EdTypeConverter.EmpStrToNull(cit.Address);
                    model.Phone = EdTypeConverter.EmpStrToNull(cit.Phone);

                    // StatusCnt sizes Statuses, so a count of 0 gives an empty array, not null.
                    var statusCnt = Convert.ToInt32(cit.StatusCnt);
                    model.Statuses = new CitizenStatus[statusCnt];

                    for (var j = 0; j < statusCnt; j++) {

                        var s = cit.Status[j];
                        model.Statuses[j] = new CitizenStatus(s);
                    }
                }

                result[i] = model;
            }

            return result;
        }
    }
}
