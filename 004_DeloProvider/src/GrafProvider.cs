/*
 * Talks to a GraphQL service to log in and out and to look up document registration cards by isn.
 * Each lookup builds a query string, sends it through CoreHost.ExecuteAsync and reads the result
 * from response.Obj.data.getDocRc.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Newtonsoft.Json;


namespace DeloProvider
{
public sealed partial class GrafProvider : BaseProvider, IDeloProvider
{
    internal GrafProvider() { }

	private async Task GetIsnOfMainCabinetOfMainCardOfCurrentUser()
	{
		// Narrows the current user's cards to the home card, and that card's cabinets to the home
		// cabinet, then stores the single isnCabinet value.
		IsnOfMainCabinetOfMainCardOfCurrentUser = await ExecuteScalarAsync<int>("{getCurrentUserCl{userCardsPg(filter:{homeCard:{equal:{value:1}}}){items{userCabinetsPg(filter:{homeCabinet:{equal:{value:1}}}){items{isnCabinet}}}}}}");
	}

	#region IProvider

	private static Dictionary<FuncList, bool> ParseFuncList(string funclist)
	{
		Dictionary<FuncList, bool> FuncListDictionary = new Dictionary<FuncList, bool>();
		// Index 0 is skipped, and character i sets the flag for FuncList value i: "0101" gives
		// 1=false, 2=true, 3=false.
		for (int i = 1; i < funclist.Length; i++)
		{
			FuncListDictionary.Add((FuncList)(byte)i, funclist[i] == '1');
		}

		return FuncListDictionary;
	}

	public async Task LoginAsync(params string[] values)
	{
		AuthKind = AuthKindEnum.WebGrafQL;

		CheckLoginParamsCount(3, values);

		await LoginInternalAsync(values);
	}

	public async Task DisconnectAsync()
	{
		await CoreHost.LogoutAsync();

		ConnectedAs = string.Empty;
	}
	#endregion IProvider

	// возвращает результат регистрации
	// ни кого не регистрирует
	public RegDialogResult ShowRegistrationDialog()
	{
		return null;
	}

	public bool IsRcExists(int isn)
	{
		bool result = false;

		// Blocks the calling thread until the async check finishes, then returns its value.
		Task.Run(async () => result = await IsRcExistsAsync(isn)).Wait();

		return result;
	}

	public async Task<bool> IsRcExistsAsync(int isn)
	{
		string query = "{getDocRc(isnDoc:" + isn + "){kindDoc}}";

		QueryContainer qc = new QueryContainer(query);

		QueryExecutionResponse response = await CoreHost.ExecuteAsync(qc);

		// A null getDocRc means no card exists for this isn.
		return (response.Obj.data.getDocRc != null);
	}

	public async Task<RcType> GetRcTypeAsync(object isn)
	{
		string query = "{getDocRc(isnDoc:" + isn + "){kindDoc}}";

		QueryContainer qc = new QueryContainer(query);

		QueryExecutionResponse response = await CoreHost.ExecuteAsync(qc);

		if(response.Obj.data.getDocRc == null)
			throw new Exception("РК не найдена");

		// The numeric kindDoc is cast straight to RcType, so the server's codes must match the
		// enum's values.
		int rctype = Convert.ToInt32(response.Obj.data.getDocRc.kindDoc);

		return (RcType)rctype;
	}
}
}
