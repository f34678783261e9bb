/*
 * Logs in to a GraphQL host and loads the current user's profile and cards. The host is
 * initialized and authenticated first. One query then fetches the user and its card items. Each
 * item is resolved to a department and turned into a card model with its granted permissions. Only
 * on an OK reply are the cards stored, the connected user set and a success message shown.
 */
using Microsoft.CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using io = System.IO;
using net = System.Net;

namespace DeloProvider
{
    public sealed partial class GrafProvider : BaseProvider, IDeloProvider
    {
        #region GraphQL

        /// <summary>
        /// Expects at least three values: index 0 initializes the host, while 1 and 2 are passed as
        /// the login credentials.
        /// </summary>
        private async Task LoginInternalAsync(string[] values)
        {
            // Entries left from an earlier login are dropped before the host is re-initialized.
            _SpecificParams.Clear();
            CoreHost.Init(values[0]);
            await CoreHost.LoginAsync(values[1], values[2], "ed_test");
            {
                #region Должность и карточки текущего пользователя

                const string getCurrentUserCl = "{getCurrentUserCl{isnLclassif classifName surnamePatron note userCardsCr{items{isnLclassif due homeCard funclist}}}}";
                var r = await CoreHost.ExecuteAsync(new QueryContainer(getCurrentUserCl));
                // Any other status skips the whole block without throwing, so cards, connected
                // user and message stay as they were.
                if (r.StatusCode == net.HttpStatusCode.OK)
                {
                    var cardNames = new List<string>();
                    var s = r.Obj;
                    string isnLclassif = s.data.getCurrentUserCl.isnLclassif;
                    string classifName = s.data.getCurrentUserCl.classifName;
                    string surnamePatron = s.data.getCurrentUserCl.surnamePatron;
                    string note = s.data.getCurrentUserCl.note;
                    gDepartment mainCabinet = null;
                    var cards = new List<CardFullModel>();
                    for (int i = 0; i < s.data.getCurrentUserCl.userCardsCr.items.Count; i++)
                    {
                        var item = s.data.getCurrentUserCl.userCardsCr.items[i];
                        // Departments are fetched one awaited call per card item, in item order.
                        var department = await Queriesd.GetDepartmentAsync(item.due);
                        CardModel cardModel = new CardModel(department.Isn, department.Due, department.CardName);
                        // The home card is flagged by the string "1". With several such cards the
                        // last one wins, and with none mainCabinet stays null and the message
                        // names no main card.
                        if (item.homeCard == "1")
                            mainCabinet = department;
                        cards.Add(new CardFullModel(item.homeCard == "1", cardModel));
                        // The indexer below assumes the parsed dictionary always contains
                        // _11_Отметка_отправки; a missing key would throw.
                        Dictionary<FuncList, bool> permissionsG = ParseFuncList(Convert.ToString(item.funclist));
                        // Keeps only the permissions flagged true, so {A: true, B: false} yields
                        // [A].
                        cardModel._permissionsG = permissionsG.Where(x => x.Value == true).Select(x => x.Key).ToArray();
                        // cardNames gathers cards allowed to mark sending, for the success
                        // message.
                        if (permissionsG[FuncList._11_Отметка_отправки])
                            cardNames.Add(department.CardName);
                    }

                    // The previous card list is replaced, not merged, before the main cabinet
                    // lookup runs.
                    _AvailableCards = cards.ToArray();
                    await GetIsnOfMainCabinetOfMainCardOfCurrentUser();
                    SetConnectedAs(isnLclassif, surnamePatron, classifName);
                    ShowSuccessConnectionMessage("Авторизация GraphQL", classifName, surnamePatron, note, mainCabinet?.CardName, cardNames);
                }

                #endregion
            }
        }

        #endregion
    }
}
