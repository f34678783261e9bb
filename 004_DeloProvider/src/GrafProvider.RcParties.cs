/*
 * Three methods read one registration card by its number and return the addresses it was sent to,
 * its authors and its correspondents. Each method builds a getDocRc query with the number
 * concatenated into the text and runs it through CoreHost.ExecuteAsync. It then copies the
 * returned list into a new array of provider models, where item i becomes result[i], so the list's
 * order is kept. When getDocRc comes back null, each method returns an empty array instead of
 * null.
 */
using System;
using System.Threading.Tasks;
using EdExtensions;

namespace DeloProvider
{
    public sealed partial class GrafProvider
    {
        [Obsolete("rename with GetRefSendByIsnAsync - GetRcAddrsAsync")]
        public async Task<AddrModel[]> GetRcAddrsAsync(int rcIsn)
        {
            // The selected refSends fields are passed in the same order to the AddrModel
            // constructor.
            var query = @"{getDocRc(isnDoc:" + rcIsn +
                @"){refSends{isnRefSend,isnRefDoc,sendPerson,isnDelivery,sendDate,isnContact,note,regN,regDate}}}";

            var response = await CoreHost.ExecuteAsync(new QueryContainer(query));
            // A card that is not found gives an empty array, so callers can loop over the result
            // without a null check.
            if (response.Obj.data.getDocRc == null) return new AddrModel[0];

            var items = response.Obj.data.getDocRc.refSends;
            // The array is sized from the list's Count. Each slot is filled in the loop, so no
            // entry is left null.
            var result = new AddrModel[items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                var item = items[i];
                result[i] = new AddrModel(item.isnRefSend, item.isnRefDoc, item.sendPerson, item.isnDelivery, item.sendDate,
                    item.isnContact, item.note, item.regN, item.regDate);
            }
            return result;
        }

        public async Task<DpAuthor[]> GetRcAuthorsAsync(int rcIsn)
        {
            // Only each letter's citizen is requested. The region comes from the citizen's
            // classifier name.
            var query = @"{getDocRc(isnDoc:" + rcIsn +
                @"){refLetters{citizen{citizenSurname,eMail,snils,zipcode,citizenCity,citizenAddr,phone,regionCl{classifName}}}}}";

            var response = await CoreHost.ExecuteAsync(new QueryContainer(query));
            if (response.Obj.data.getDocRc == null) return new DpAuthor[0];

            var items = response.Obj.data.getDocRc.refLetters;
            var result = new DpAuthor[items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                var cit = items[i].citizen;
                var model = new DpAuthor();
                // An author without a citizen keeps an empty record, so positions match the card's list.
                if (cit != null)
                {
                    // Each text field goes through EmpStrToNull, so a missing value is stored the
                    // same way on every author.
                    model.SignerFIO = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.citizenSurname));
                    model.Email = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.eMail));
                    model.PIN = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.snils));
                    // Region is the one field not passed through EmpStrToNull. It stays unset when
                    // the citizen has no regionCl.
                    if (cit.regionCl != null)
                        model.Region = Convert.ToString(cit.regionCl.classifName);
                    model.PIndex = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.zipcode));
                    model.City = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.citizenCity));
                    model.Address = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.citizenAddr));
                    model.Phone = EdTypeConverter.EmpStrToNull(Convert.ToString(cit.phone));
                }
                result[i] = model;
            }
            return result;
        }

        public async Task<DpCorresp[]> GetRcCorrespsAsync(int rcIsn)
        {
            // contactsPg(first:1000) asks for at most 1000 contacts per organization, so
            // representatives past that count are not loaded.
            var query = @"{getDocRc(isnDoc:" + rcIsn +
                @"){refCorresps{correspSign,organizCl{classifName,inn,zipcode,eMail,regionCl{isnNode,due,classifName,codOkato}," +
                @"contactsPg(first:1000){items{surname,duty,phone}}}}}}";

            var response = await CoreHost.ExecuteAsync(new QueryContainer(query));
            if (response.Obj.data.getDocRc == null) return new DpCorresp[0];

            var items = response.Obj.data.getDocRc.refCorresps;
            var result = new DpCorresp[items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                var item = items[i];
                var corr = new DpCorresp();
                // The signer is set even when the organization is missing. A correspondent without
                // organizCl keeps Organiz unset.
                corr.SignerFIO = Convert.ToString(item.correspSign);
                var org = item.organizCl;
                if (org != null)
                {
                    corr.Organiz = new DpOrganiz();
                    corr.Organiz.Name = Convert.ToString(org.classifName);
                    corr.Organiz.UNP = Convert.ToString(org.inn);
                    corr.Organiz.PIndex = Convert.ToString(org.zipcode);
                    corr.Organiz.Email = Convert.ToString(org.eMail);
                    var contacts = org.contactsPg.items;
                    // One DpRepresentative is built per returned contact, in the order they are
                    // returned.
                    corr.Organiz._Representatives = new DpRepresentative[contacts.Count];
                    for (int j = 0; j < contacts.Count; j++)
                        corr.Organiz._Representatives[j] = new DpRepresentative(new EApi.Contacts
                        {
                            Surname = Convert.ToString(contacts[j].surname),
                            Post = Convert.ToString(contacts[j].duty),
                            Phone = Convert.ToString(contacts[j].phone)
                        });
                    // The region is built from four classifier fields and stays unset when
                    // regionCl is null.
                    if (org.regionCl != null)
                        corr.Organiz.Region = new DpRegion(org.regionCl.isnNode, org.regionCl.due, org.regionCl.classifName, org.regionCl.codOkato);
                }
                result[i] = corr;
            }
            return result;
        }
    }
}
