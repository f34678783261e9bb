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
			// Both document kinds are read before the mutation because createRefLink needs the
			// kind of each side. That costs two extra round trips per link.
			var mainRcKind = await ExecuteScalarAsync<string>($@"{{getDocRc(isnDoc:{mainRcIsn}){{kindDoc}}}}");
			var linkRcKind = await ExecuteScalarAsync<string>($@"{{getDocRc(isnDoc:{linkedRcIsn}){{kindDoc}}}}");

			// The kinds go in without quotes, exactly as getDocRc returned them. The ids are
			// inserted as plain integers.
			var query = @"mutation{createRefLink(input:{clientMutationId:""id1"",data:{isnRefDoc:" + mainRcIsn + ",isnLinkedDoc:" + linkedRcIsn + ",isnCllink:" + linkIsn + ",kindDoc:" + mainRcKind + ",kindLinkedDoc:" + linkRcKind + "}}){success,clientMutationId,message,messageCode,systemMessage}}";
			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			// The createRefLink node is turned back into JSON text so it can be parsed into a
			// typed EditResponse instead of read through dynamic members.
			var resp = JsonConvert.DeserializeObject<EditResponse>(response.Obj.data.createRefLink.ToString());
			// A link the server refused is reported only through success being false. Throwing
			// here keeps callers from treating it as added.
			if (!resp.success)
				throw new Exception($"{resp.message}\r\n{resp.messageCode}");
		}

		public async Task<AddrModel> GetRefSendByIsnAsync(int isnRefSend)
		{
			var query = @"{getRefSend(isnRefSend:" + isnRefSend +
				@"){isnRefSend,isnRefDoc,sendPerson,isnDelivery,sendDate,isnContact,note,regN,regDate}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var item = response.Obj.data.getRefSend;
			var result =
				new AddrModel(item.isnRefSend, item.isnRefDoc, item.sendPerson, item.isnDelivery, item.sendDate,
					item.isnContact, item.note, item.regN, item.regDate);

			return result;
		}

		public async Task<DpRefLink[]> GetRefLinksAsync(int rcIsn)
		{
			// ReSharper disable ConvertToConstant.Local
			var query = @"{getDocRefLink(isnRefDoc:" + rcIsn +
				@"){isnRefDoc,isnLinkedDoc,isnCllink,kindDoc,kindLinkedDoc,person,dateLink,note}}";
			// ReSharper restore ConvertToConstant.Local

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.getDocRefLink.data;

			var result = new List<DpRefLink>();
			foreach (var item in data)

			{
				var refLink = new DpRefLink
				{
					IsnRefDoc = item.isnRefDoc,
					IsnLinkedDoc = item.isnLinkedDoc,
					IsnLink = item.isnCllink,
					KindDoc = item.kindDoc,
					KindLinkedDoc = item.kindLinkedDoc,
					Person = item.person,
					DateLink = item.dateLink,
					Note = item.note
				};

				result.Add(refLink);
			}

			// Links are grouped by KindDocRank first. Within a group the newest link comes first,
			// and ties go to the lower linked id. For example, with equal ranks, links dated the
			// 5th and the 3rd come out 5th then 3rd. Two links on the same date with ids 7 and 4
			// come out 4 then 7.
			return result.OrderBy(a => a.KindDocRank).ThenByDescending(a => a.DateLink).ThenBy(a => a.IsnLinkedDoc)
				.ToArray();
		}

		public async Task<DpCoverDoc[]> GetCoverDocsAsync(int rcIsn)
		{
			// ReSharper disable ConvertToConstant.Local
			var query = @"{getDocCoverdocs(isnRefDoc:" + rcIsn +
				@"){isnRefDoc,isnLinkedDoc,isnCllink,kindDoc,kindLinkedDoc,person,dateLink,note}}";
			// ReSharper restore ConvertToConstant.Local

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.getDocCoverdocs.data;

			var result = new List<DpCoverDoc>();
			foreach (var item in data)
			{
				var refLink = new DpCoverDoc
				{
					IsnRefDoc = item.isnRefDoc,
					IsnLinkedDoc = item.isnLinkedDoc,
					IsnLink = item.isnCllink,
					KindDoc = item.kindDoc,
					KindLinkedDoc = item.kindLinkedDoc,
					Person = item.person,
					DateLink = item.dateLink,
					Note = item.note
				};

				result.Add(refLink);
			}

			// Cover documents have no rank grouping. The newest link comes first, and the linked
			// id breaks ties in ascending order.
			return result.OrderByDescending(a => a.DateLink).ThenBy(a => a.IsnLinkedDoc).ToArray();
		}

		public async Task<DpJournal[]> GetJournalsAsync(int rcIsn)
		{
			var query = @"{getJournal(isnDoc:" + rcIsn +
				@"){isnStep,isnDoc,typeStep,isnInitiator,dateStart,dateEnd,isnExecutor,isnStage,dateComplete,isnNextStage,statusTask,statusMessage,nameSection,content,answer,parentTask,parentDoc,examinerLink,semanticHeader}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.getJournal.data;

			var result = new List<DpJournal>();
			foreach (var item in data)
			{
				var journalLine = new DpJournal
				{
					IsnStep = item.isnStep,
					IsnDoc = item.isnDoc,
					TypeStep = item.typeStep,
					IsnInitiator = item.isnInitiator,
					DateStart = item.dateStart,
					DateEnd = item.dateEnd,
					IsnExecutor = item.isnExecutor,
					IsnStage = item.isnStage,
					DateComplete = item.dateComplete,
					IsnNextStage = item.isnNextStage,
					StatusTask = item.statusTask,
					StatusMessage = item.statusMessage,
					NameSection = item.nameSection,
					Content = item.content,
					Answer = item.answer,
					ParentTask = item.parentTask,
					ParentDoc = item.parentDoc,
					ExaminerLink = item.examinerLink,
					SemanticHeader = item.semanticHeader,
				};

				result.Add(journalLine);
			}

			// Journal entries keep the order the server returned them in. No sorting is applied
			// here, unlike the link lists.
			return result.ToArray();
		}

		public async Task<DpRubric[]> GetRubricsAsync(int rcIsn)
		{
			var query = @"{getDocRubr(isnDoc:" + rcIsn +
				@"){kind,isnClRubric,rubricName,isnHierarchy,isnNode,kindNode,fullPath}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			var data = response.Obj.getDocRubr.data;

			var result = new List<DpRubric>();
			foreach (var item in data)
			{
				var docRubr = new DpRubric
				{
					Kind = item.kind,
					IsnClRubric = item.isnClRubric,
					RubricName = item.rubricName,
					IsnHierarchy = item.isnHierarchy,
					IsnNode = item.isnNode,
					KindNode = item.kindNode,
					FullPath = item.fullPath
				};

				result.Add(docRubr);
			}

			// Rubrics are likewise returned in server order.
			return result.ToArray();
		}

		public async Task<DpFlatRc> GetFlatRcAsync(int rcIsn, bool fillAddProps=false)
		{
			// The card search request is created before fhGetSearch is called. Reversing the two
			// calls would read a search that has not been set up for this document.
			var searchDrequestQuery = @"{createDocSearchDrequest(input:{clientMutationId:""id"",data:{fhContainerType:""card"",fhTypeRef:""standard"",isnDoc:" + rcIsn +
									   @",})
			{success, clientMutationId, message, messageCode, systemMessage}}";

			var searchDrequestQueryc = new QueryContainer(searchDrequestQuery);
			// Only the call itself is awaited here; this response is not read.
			await CoreHost.ExecuteAsync(searchDrequestQueryc);

			const string fsQuery = @"{fhGetSearch(input:{clientMutationId:""id"",data:{fhResultsType:""data""})
			{data{ isnDoc}}}";

			var fhGetSearchQueryc = new QueryContainer(fsQuery);
			var fhGetSearchResponse = await CoreHost.ExecuteAsync(fhGetSearchQueryc);


			var query = @"{getFlatDoc(isnDoc:" + rcIsn +
						@"){isnDoc,kindDoc,isnCardType,numberDoc,dateDoc,content,idsLinkDoc,isnAuthor,isnCardAuthor,authorSurname,authorName,authorPatronymic,authorPosition,cardAuthorPosition,cardAuthorSurname,cardAuthorName,cardAuthorPatronymic,isnCorrespondent,isnCardCorrespondent,corrPosition,corrSurname,corrName,corrPatronymic,cardCorrPosition,cardCorrSurname,cardCorrName,cardCorrPatronymic,isnInitiator,docText,execAuthorPosition,execAuthorSurname,execAuthorName,execAuthorPatronymic,actInitiator,digestInitiator}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			// getFlatDoc returns one object rather than a list, so there is no loop or ordering in
			// this method.
			var data = response.Obj.getFlatDoc.data;

			var result = new DpFlatRc
			{
				IsnDoc = data.isnDoc,
				KindDoc = data.kindDoc,
				IsnCardType = data.isnCardType,
				NumberDoc = data.numberDoc,
				DateDoc = data.dateDoc,
				Content = data.content,
				IdsLinkDoc = data.idsLinkDoc,
				IsnAuthor = data.isnAuthor,
				IsnCardAuthor = data.isnCardAuthor,
				AuthorSurname = data.authorSurname,
				AuthorName = data.authorName,
				AuthorPatronymic = data.authorPatronymic,
				AuthorPosition = data.authorPosition,
				CardAuthorPosition = data.cardAuthorPosition,
				CardAuthorSurname = data.cardAuthorSurname,
				CardAuthorName = data.cardAuthorName,
				CardAuthorPatronymic = data.cardAuthorPatronymic,
				IsnCorrespondent = data.isnCorrespondent,
				IsnCardCorrespondent = data.isnCardCorrespondent,
				CorrPosition = data.corrPosition,
				CorrSurname = data.corrSurname,
				CorrName = data.corrName,
				CorrPatronymic = data.corrPatronymic,
				CardCorrPosition = data.cardCorrPosition,
				CardCorrSurname = data.cardCorrSurname,
				CardCorrName = data.cardCorrName,
				CardCorrPatronymic = data.cardCorrPatronymic,
				IsnInitiator = data.isnInitiator,
				DocText = data.docText,
				ExecAuthorPosition = data.execAuthorPosition,
				ExecAuthorSurname = data.execAuthorSurname,
				ExecAuthorName = data.execAuthorName,
				ExecAuthorPatronymic = data.execAuthorPatronymic,
				ActInitiator = data.actInitiator,
				DigestInitiator = data.digestInitiator,
			};

			// Additional properties are added only when the caller asks for them. By default
			// AddProps is left as DpFlatRc creates it.
			if (fillAddProps)
			{
				const string query2 = @"{""addPropertyName"": ""Address"", ""kind"": ""numeric"", ""value"": ""6794851994134151371"" }";
				result.AddProps.Add("Еще один доп свойство", query2);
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
			var data = response.Obj.getRcAddrs.data;

			var result = new List<RcAddr>();
			foreach (var item in data)
			{
				var addr = new RcAddr
				{
					IsnRefSend = item.isnRefSend,
					IsnRefDoc = item.isnRefDoc,
					SendPerson = item.sendPerson,
					IsnDelivery = item.isnDelivery,
					SendDate = item.sendDate,
					IsnContact = item.isnContact,
					Note = item.note,
					RegN = item.regN,
					RegDate = item.regDate,
					CardDelivery = item.cardDelivery,
					CardContact = item.cardContact,
					Kind = item.kind,
					IsnAddrOrg = item.isnAddrOrg,
					Abbrev = item.abbrev,
					OrgFullName = item.orgFullName,
					IsnAddrPerson = item.isnAddrPerson,
					Birthdate = item.birthdate,
					PersonKind = item.personKind,
					PersonSurname = item.personSurname,
					PersonName = item.personName,
					PersonPatronymic = item.personPatronymic
				};

				result.Add(addr);
			}

			// Addressees keep server order. Organisation and person fields come from the same row,
			// so which group is filled depends on what the server sends for each row.
			return result.ToArray();
		}

		public async Task<CitizenViewModel[]> SearchCitizensAsync(string classifNameSearch)
		{
			// JsonConvert.ToString wraps the name in quotes and escapes it, so quotes or
			// backslashes in the search text cannot break the query. A null search is sent as an
			// empty name.
			var query = @"{findDnPersonClassif(isnClassif:120,classifName:" + JsonConvert.ToString(classifNameSearch ?? string.Empty) +
				@",searchInRef:80,searchType:false){resultCount,items{isn,identity{lname,fname,mname},phones,email,identityDocuments{docSeries,docNumber}}}}";

			var qc = new QueryContainer(query);

			var response = await CoreHost.ExecuteAsync(qc);
			// Only items are read; resultCount is requested but not used here.
			var data = response.Obj.findDnPersonClassif.items;

			var result = new List<CitizenViewModel>();
			foreach (var item in data)
			{
				var citizen = new CitizenViewModel
				{
					Isn = (int)item.isn,
					LName = item.identity.lname,
					FName = item.identity.fname,
					MName = item.identity.mname,
					IdentityDocs = string.Join(", ", ((List<dynamic>)item.identityDocuments).Select(d => d.docSeries + " " + d.docNumber))
				};

				result.Add(citizen);
			}

			return result.ToArray();
		}
	}
}
