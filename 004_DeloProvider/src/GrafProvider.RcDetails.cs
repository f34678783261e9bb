/*
 * Reads and writes registration-card details by sending GraphQL text through
 * CoreHost.ExecuteAsync, each query wrapped in a QueryContainer. Most methods splice the card
 * number into a query string, run it, walk the dynamic response.Obj.data node and copy chosen
 * fields into provider models. AddRefLinkAsync first reads both cards' kinds and then sends a
 * mutation, throwing when the reply reports failure. GetFlatRcAsync runs two search mutations, in
 * order, before it reads the flat card, and can then fetch additional property values one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DeloProvider
{
	public sealed partial class GrafProvider : BaseProvider, IDeloProvider
	{
		public async Task AddRefLinkAsync(int mainRcIsn, int linkedRcIsn, int linkIsn)
		{
			// The kindDoc strings read here are spliced into the mutation without quotes, so they
			// become raw literals in the GraphQL text.
			var mainRcKind = await ExecuteScalarAsync<string>($@"{{getDocRc(isnDoc:{mainRcIsn}){{kindDoc}}}}");
			var linkRcKind = await ExecuteScalarAsync<string>($@"{{getDocRc(isnDoc:{linkedRcIsn}){{kindDoc}}}}");

			var query = @"mutation{createRefLink(input:{clientMutationId:""id1"",data:{isnRefDoc:" + mainRcIsn + ",isnLinkedDoc:" + linkedRcIsn + ",isnCllink:" + linkIsn + ",kindDoc:" + mainRcKind + ",kindLinkedDoc:" + linkRcKind + "}}){success,clientMutationId,message,messageCode,systemMessage}}";
			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var resp = JsonConvert.DeserializeObject<EditResponse>(response.Obj.data.createRefLink.ToString());
			// A reply with success false turns into an exception whose text is the message and the
			// messageCode, separated by CRLF.
			if (!resp.success)
				throw new Exception($"{resp.message}\r\n{resp.messageCode}");
		}

		public async Task<AddrModel> GetRefSendByIsnAsync(int isnRefSend)
		{
			var query = @"{getRefSend(isnRefSend:" + isnRefSend +
				@"){isnRefSend,isnRefDoc,sendPerson,isnDelivery,sendDate,isnContact,note,regN,regDate}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			// The getRefSend node is dynamic; its fields go to the AddrModel constructor by
			// position, in the same order as the query requests them.
			var item = response.Obj.data.getRefSend;
			return new AddrModel(item.isnRefSend, item.isnRefDoc, item.sendPerson, item.isnDelivery, item.sendDate,
				item.isnContact, item.note, item.regN, item.regDate);
		}

		public async Task<DpRefLink[]> GetRefLinksAsync(int rcIsn)
		{
			// No query is built here; the result is whatever GetDocRcAsync returns for the same
			// card number.
			return await GetDocRcAsync(rcIsn);
		}

		public async Task<DpCoverDoc[]> GetCoverDocsAsync(int rcIsn)
		{
			// ReSharper disable ConvertToConstant.Local
			var query = @"{getDocCoverdocs(isnRefDoc:" + rcIsn +
				@"){isnRefDoc,isnLinkedDoc,isnCllink,kindDoc,kindLinkedDoc,person,dateLink,note}}";
			// ReSharper restore ConvertToConstant.Local

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.data.getDocCoverdocs;

			var result = new List<DpCoverDoc>();
			foreach (var item in data)
			{
				// Only the linked card number, link date, person and note are carried over; every
				// other constructor argument is null.
				var coverDoc = new DpCoverDoc(item.isnLinkedDoc, null, null, null, item.dateLink, item.person, null, item.note);

				result.Add(coverDoc);
			}

			// Sorting by OutDate descending and then Isn ascending makes the order independent of
			// the order the server returns rows in.
			return result.OrderByDescending(a => a.OutDate).ThenBy(a => a.Isn).ToArray();
		}

		public async Task<DpJournal[]> GetJournalsAsync(int rcIsn)
		{
			var query = @"{getJournal(isnDoc:" + rcIsn +
				@"){isnStep,isnDoc,typeStep,isnInitiator,dateStart,dateEnd,isnExecutor,isnStage,dateComplete,isnNextStage,statusTask,statusMessage,nameSection,content,answer,parentTask,parentDoc,examinerLink,semanticHeader}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.data.getJournal;

			var result = new List<DpJournal>();
			foreach (var item in data)
			{
				// Of the many requested columns, only the step number, step type and content are
				// copied into the journal line.
				var journalLine = new DpJournal
				{
					Isn = item.isnStep,
					Kind = (JournalKind)(int)item.typeStep,
					Notes = item.content,
				};

				result.Add(journalLine);
			}

			return result.ToArray();
		}

		public async Task<DpRubric[]> GetRubricsAsync(int rcIsn)
		{
			var query = @"{getDocRubr(isnDoc:" + rcIsn +
				@"){kind,isnClRubric,rubricName,isnHierarchy,isnNode,kindNode,fullPath}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.data.getDocRubr;

			var result = new List<DpRubric>();
			foreach (var item in data)
			{
				// Only the rubric name is kept from each row.
				var docRubr = new DpRubric
				{
					Name = item.rubricName
				};

				result.Add(docRubr);
			}

			return result.ToArray();
		}

		public async Task<DpFlatRc> GetFlatRcAsync(int rcIsn, bool fillAddProps=false)
		{
			var searchDrequestQuery = @"mutation{createDocSearchDrequest(input:{clientMutationId:""id"",data:{fhContainerType:""card"",fhTypeRef:""standard"",isnDoc:" + rcIsn +
									   @",}})
			{success, clientMutationId, message, messageCode, systemMessage}}";

			var searchDrequestQueryc = new QueryContainer(searchDrequestQuery);
			// The reply is not read, but the call is awaited so this mutation finishes before
			// fhGetSearch is sent.
			await CoreHost.ExecuteAsync(searchDrequestQueryc);

			const string fsQuery = @"mutation{fhGetSearch(input:{clientMutationId:""id"",data:{fhResultsType:""data""}})
			{data{ isnDoc}}}";

			var fhGetSearchQueryc = new QueryContainer(fsQuery);
			var fhGetSearchResponse = await CoreHost.ExecuteAsync(fhGetSearchQueryc);


			// The flat card is then requested directly by rcIsn, not by the isnDoc returned from
			// the search.
			var query = @"{getFlatDoc(isnDoc:" + rcIsn +
						@"){isnDoc,kindDoc,isnCardType,numberDoc,dateDoc,content,idsLinkDoc,isnAuthor,isnCardAuthor,authorSurname,authorName,authorPatronymic,authorPosition,cardAuthorPosition,cardAuthorSurname,cardAuthorName,cardAuthorPatronymic,isnCorrespondent,isnCardCorrespondent,corrPosition,corrSurname,corrName,corrPatronymic,cardCorrPosition,cardCorrSurname,cardCorrName,cardCorrPatronymic,isnInitiator,docText,execAuthorPosition,execAuthorSurname,execAuthorName,execAuthorPatronymic,actInitiator,digestInitiator}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.data.getFlatDoc;

			// isnDoc and kindDoc come back dynamic and are cast to int for the constructor; the
			// other fields are assigned as returned.
			var result = new DpFlatRc((int)data.isnDoc, (int)data.kindDoc)
			{
				RegNumber = data.numberDoc,
				RegDate = data.dateDoc,
				Contents = data.content,
			};

			// Additional properties are added only when the caller asks for them: each registered
			// API name with the card's value. By default AddProps is left as DpFlatRc creates it.
			if (fillAddProps)
			{
				// At most 1000 API names are requested, so any names beyond the first 1000 get no
				// entry.
				var names = await CoreHost.ExecuteAsync(new QueryContainer("{arDescriptsPg(first:1000){items{apiName}}}"));
				foreach (var item in names.Obj.data.arDescriptsPg.items)
				{
					string apiName = Convert.ToString(item.apiName);
					// Each name costs one awaited GetRcArValueAsync call, run one after another,
					// so the time grows with the number of names.
					result.AddProps.Add(apiName, await GetRcArValueAsync(rcIsn, apiName));
				}
			}

			return result;
		}

		public async Task<RcAddr[]> GetRcAddrsExtendedAsync(int rcIsn)
		{
			// ReSharper disable ConvertToConstant.Local
			var query = @"{getRcAddrs(isnDoc:" + rcIsn +
				@"){isnRefSend,isnRefDoc,sendPerson,isnDelivery,sendDate,isnContact,note,regN,regDate,cardDelivery,cardContact,kind,isnAddrOrg,abbrev,orgFullName,isnAddrPerson,birthdate,personKind,personSurname,personName,personPatronymic}}";
			// ReSharper restore ConvertToConstant.Local

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.data.getRcAddrs;

			var result = new List<RcAddr>();
			foreach (var item in data)
			{
				var addr = new RcAddr
				{
					Isn = item.isnRefSend,
					RcIsn = item.isnRefDoc,
					DelivIsn = item.isnDelivery,
					DelivName = item.cardDelivery,
					SendDat = item.sendDate,
					OrgCtIsn = item.isnContact,
					OrgCtName = item.cardContact,
					Note = item.note,
					RegNum = item.regN,
					RegDat = item.regDate,
					IsOrg = item.isnAddrOrg != null,
					OrgName = item.orgFullName,
					CtzIsn = item.isnAddrPerson,
					CtzName = item.personSurname
				};

				result.Add(addr);
			}

			return result.ToArray();
		}

		public async Task<CitizenViewModel[]> SearchCitizensAsync(string classifNameSearch)
		{
			// JsonConvert.ToString quotes and escapes the search text, so a null search becomes
			// the empty literal "" and quotes in the input cannot break the query.
			var query = @"{findDnPersonClassif(isnClassif:120,classifName:" + JsonConvert.ToString(classifNameSearch ?? string.Empty) +
				@",searchInRef:80,searchType:false){resultCount,items{isn,identity{lname,fname,mname},phones,email,identityDocuments{docSeries,docNumber}}}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.data.findDnPersonClassif.items;

			var result = new List<CitizenViewModel>();
			foreach (var item in data)
			{
				// Empty or null name parts are dropped before joining, so parts "A", null, "C"
				// give "A C" with no double space.
				var fio = new[] { (string)item.identity.lname, (string)item.identity.fname, (string)item.identity.mname }.Where(s => !string.IsNullOrEmpty(s));
				// email and phones are turned into strings with Convert.ToString, so a null value
				// becomes an empty string; the other optional arguments are null.
				var citizen = new CitizenViewModel((int)item.isn, string.Join(" ", fio), null, null, null,
					Convert.ToString(item.email), Convert.ToString(item.phones), null);

				result.Add(citizen);
			}

			return result.ToArray();
		}
	}
}
