/*
 * Fetches a registration card by its ISN through EosLogic and copies either its journal entries or
 * its rubric entries into a new array of provider models.
 */
using EApi;
using EdExtensions;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace DeloProvider
{
	public sealed partial class EapiProvider : BaseProvider, IDeloProvider
	{
		public async Task<DpJournal[]> GetJournalsAsync(int rcIsn)
		{
			var rc = await EosLogic.GetRcAsync(rcIsn);
			// The array size comes from JournalCnt, and the loop reads that many entries from
			// rc.Journal by index.
			var cnt = Convert.ToInt32(rc.JournalCnt);
			var result = new DpJournal[cnt];
			for (var i = 0; i < cnt; ++i)
			{
				EApi.Journal source = rc.Journal[i];
				var model = new DpJournal
				{
					Isn = Convert.ToInt32(source.Isn),
					Kind = (JournalKind)Convert.ToInt32(source.Kind),
					EDocument = Convert.ToBoolean(source.EDocument),
					OrigFlag = Convert.ToBoolean(source.OrigFlag),
					OwnerFlag = Convert.ToBoolean(source.OwnerFlag),
					Notes = Convert.ToString(source.Notes),
				};
				result[i] = model;
			}
			return result;
		}


		public async Task<DpRubric[]> GetRubricsAsync(int rcIsn)
		{
			var rc = await EosLogic.GetRcAsync(rcIsn);
			var cnt = Convert.ToInt32(rc.RubricCnt);
			var result = new DpRubric[cnt];
			for (var i = 0; i < cnt; ++i)
			{
				EApi.Rubric source = rc.Rubric[i];
				var model = new DpRubric {
					Code = Convert.ToString(source.Index),
					Name = Convert.ToString(source.Name),
				};
				result[i] = model;
			}
			return result;
		}
	}
}
