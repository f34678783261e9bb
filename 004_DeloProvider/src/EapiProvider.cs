/*
 * Implements the EAPI-backed provider. Login reads settings from the office ini file, connects
 * through HeadWrapper, refreshes the SED cache and reports the connected user together with the
 * cards that carry W_DELO permission. The static helpers FillCardsCache and FillSedListItems build
 * SQL that embeds HeadWrapper.ActiveUser.Isn, and they fill card doc groups and
 * SedCache.SedListItems from the results. The remaining public members are thin async wrappers
 * over SqlQueries, EosLogic, SedCache, AsyncStoredProcs, AddPropHelper and Getters.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        internal EapiProvider() { }

        /// <summary>
        /// Expects values in this order: the use-ini flag parsed by Convert.ToBoolean
        /// ("True"/"False"), then server, owner, user name and password. The database type from the
        /// office ini is recorded whatever the flag says. When the flag is true, the ini's
        /// LoggingType sets AuthKind, and classic login then requires a non-empty user name and
        /// password.
        /// </summary>
        private async Task LoginInternalAsync(string[] values)
        {
            // Cleared first so that parameters from an earlier login don't remain alongside the
            // ones added for this login.
            _SpecificParams.Clear();
            string server    = values[1];
            string owner     = values[2];
            string user      = values[3];
            string pass      = values[4];
            string offiniPath = EosLogic.FindOfficeIni();
            ParsedOfficeIni offini   = OfficeIniParser.Parse(offiniPath);
            _SpecificParams.Add(SpecificParamKind.DatabaseType, offini.DBMSType.ToString());
            bool useOfficeIni = Convert.ToBoolean(values[0]);
            if (useOfficeIni)
            {
                server = offini.ServerName;
                owner  = offini.Owner;
                if (offini.LoggingType == LoginKind.Classic)
                {
                    AuthKind = AuthKindEnum.EapiClassic;
                    if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pass))
                        throw new Exception("Не заполнено имя пользователя/пароль.");
                }
                else
                {
                    AuthKind = AuthKindEnum.EapiDomain;
                }
            }
            // A false result leads to the else branch, which builds its error text from
            // HeadWrapper.ErrorText.
            bool connected = HeadWrapper.Connect(Convert.ToBoolean(values[0]), values[1], values[2], values[3], values[4]);
            if (connected)
            {
                // The cache is refreshed before the success message is shown. If the refresh
                // throws, for example because no home cabinet is found, login fails after
                // connecting and no message appears.
                await UpdateCacheAsync();
                SetConnectedAs(
                    HeadWrapper.ActiveUser.Isn,
                    HeadWrapper.ActiveUser.Name,
                    HeadWrapper.ActiveUser.Login);
                // Only cards with W_DELO permission are listed, each prefixed with a tab for the
                // message text.
                var availableCardList = HeadWrapper.AvailableCards.Where(a => a.Permissions.Contains(CardPermission.W_DELO)).Select(a => "\t" + a.Name).ToList();
                ShowSuccessConnectionMessage(
                    "Авторизация EAPI",
                    HeadWrapper.ActiveUser.Login,
                    HeadWrapper.ActiveUser.Name,
                    HeadWrapper.ActiveUser.Depart,
                    HeadWrapper.ActiveUserMainCard.Name,
                    availableCardList.ToList()
                    );
            }
            else
            {
                // Trim drops the trailing space when ErrorText is empty. For user "ivan" with no
                // error text, the message ends in "ivan." rather than "ivan. ".
                string msg = $"Не удалось проверить подключения для пользователя {values[3]}. {HeadWrapper.ErrorText}";
                throw new Exception(msg.Trim());
            }
        }

        //Обновление кэша
        private async Task UpdateCacheAsync()
        {
            // The home cabinet lookup runs first, and _AvailableCards is copied from
            // SedCache.Cards only after SedCache.UpdateCache, so the array reflects the refreshed
            // cache.
            IsnOfMainCabinetOfMainCardOfCurrentUser = await GetIsnOfMainCabinetOfMainCardOfCurrentUserAsync();
            SedCache.UpdateCache(SortDocGroupsBySedWeight);
            _AvailableCards = SedCache.Cards.ToArray();
        }

        //Загрузка основного дела основной карточки текущего пользователя
        private async Task<int> GetIsnOfMainCabinetOfMainCardOfCurrentUserAsync()
        {
            // Only the first card marked Main is examined, because the break stops the outer loop
            // after that card's cabinets are checked. The first cabinet with a USER_CABINET row
            // flagging it as the active user's home cabinet is returned. For cabinets 10 and 20
            // where only 20 is flagged, the result is 20. With no main card or no flagged cabinet,
            // an Exception without a message is thrown.
            foreach (EApi.UserCard card in HeadWrapper.HeadLink.UserInfo.Card)
            {
                if (card.Main)
                {
                    foreach (EApi.Cabinet cab in card.CardIndex.Cab)
                    {
                        string query = string.Format("SELECT ISN_CABINET FROM USER_CABINET WHERE ISN_CABINET = {0} AND ISN_LCLASSIF = {1} AND HOME_CABINET = 1", cab.Isn, HeadWrapper.ActiveUser.Isn);
                        bool hasRows = await SqlQueries.HasRowsAsync(query, nameof(GetIsnOfMainCabinetOfMainCardOfCurrentUserAsync));
                        if(hasRows)
                        {
                            return Convert.ToInt32(cab.Isn);
                        }
                    }
                    break;
                }
            }
            throw new Exception();
        }

        public static void UpdateCache(bool useSedSortForDocGroup)
        {
            //На деле ничего не делает
        }

        /// <summary>
        /// Reads the active user's per-card doc-group rules (FUNC_NUM=1) and all eligible doc
        /// groups. For each card it builds a CardFullModel holding the permitted doc groups, each
        /// with its additional-requisite names.
        /// </summary>
        public static void FillCardsCache(IEnumerable<CardModel> sedAvailCards)
        {
            //null-е карточки нам не нужны
            if (sedAvailCards == null) return;

            List<UserCardDocGroup> cardsDueDocgroupAllowList = new List<UserCardDocGroup>();
            IEnumerable<string> cardsDues = sedAvailCards.Select(x => x.DCode);

            // The concatenation is empty only when there are no cards or every DCode is null or
            // empty, so no query runs in those cases.
            if (string.IsNullOrEmpty(string.Concat(cardsDues))) return;

            // Each code is quoted and inner single quotes are doubled; null becomes an empty
            // literal. Codes "0.1." and "O'x" give '0.1.','O''x'.
            string cardsDuesJoined = string.Join(",", cardsDues.Select(x => $"'{(x ?? string.Empty).Replace("'", "''")}'"));

            string sql = $"SELECT DUE_CARD, DUE, ALLOWED FROM USER_CARD_DOCGROUP WHERE ISN_LCLASSIF={HeadWrapper.ActiveUser.Isn} AND DUE_CARD IN ({cardsDuesJoined}) AND FUNC_NUM=1";
            DataTable userCardDocGroupDt = SqlQueries.ExecQuery(sql, nameof(FillCardsCache));

            List<EdDocGroupModel> docGroups;

            foreach (DataRow documentCardDocGroupRow in userCardDocGroupDt.Rows)
            {
                string dueCard = Convert.ToString(documentCardDocGroupRow["DUE_CARD"]);
                string due = Convert.ToString(documentCardDocGroupRow["DUE"]);
                int allowed = Convert.ToInt32(documentCardDocGroupRow["ALLOWED"]);

                cardsDueDocgroupAllowList.Add(new UserCardDocGroup(dueCard, due, allowed));
            }

            docGroups = new List<EdDocGroupModel>();

            // Without any rule rows, no doc groups are loaded and no card models are built.
            if (cardsDueDocgroupAllowList.Count > 0)
            {
                // Loads every undeleted doc group that is a leaf (IS_NODE=0) or has RC_TYPE 1 or
                // 2. This single list is shared by all cards.
                sql =
                    "SELECT ISN_NODE, DUE, IS_NODE, CLASSIF_NAME, SHABLON, RC_TYPE " +
                    "FROM DOCGROUP_CL " +
                    "WHERE (IS_NODE=0 OR (RC_TYPE=1 or RC_TYPE=2)) AND DELETED=0";

                DataTable dtDocGroup = SqlQueries.ExecQuery(sql, nameof(FillCardsCache));

                foreach (DataRow documentCardDocGroupRow in dtDocGroup.Rows)
                {
                    var docGroup = new EdDocGroupModel(
                        Convert.ToInt32(documentCardDocGroupRow["ISN_NODE"]),
                        Convert.ToString(documentCardDocGroupRow["DUE"]),
                        Convert.ToString(documentCardDocGroupRow["CLASSIF_NAME"]),
                        Convert.ToString(documentCardDocGroupRow["SHABLON"]),
                        Convert.ToInt32(documentCardDocGroupRow["IS_NODE"]),
                        Convert.ToInt32(documentCardDocGroupRow["RC_TYPE"]));

                    docGroups.Add(docGroup);
                }

                foreach (var card in sedAvailCards)
                {
                    bool mainCardOfCurrentUser = (card.Isn == HeadWrapper.ActiveUserMainCard.Isn);
                    List<EdDocGroupModel> goodDocGroups = new List<EdDocGroupModel>();

                    if (docGroups.Count > 0)
                    {
                        // Rules for the current card are applied in ascending Allowed order,
                        // acting on the groups collected so far for that card.
                        foreach (var kvp in cardsDueDocgroupAllowList.Where(x => x.DueCard == card.DCode).OrderBy(a => a.Allowed))
                        {
                            // Values other than 0 and 1 match no case and are ignored. Two allow
                            // rows with the same DUE add the matching groups twice.
                            switch (kvp.Allowed)
                            {
                                //0 - запрет - удалить все записи НПД с таким ДЮЕ, (если они уже были добавлены)
                                case 0:
                                    goodDocGroups.RemoveAll(x => x.DCode == kvp.Due);
                                    break;

                                //1 - разрешение - добавить все записи с таким ДЮЕ
                                case 1:
                                    goodDocGroups.AddRange(docGroups.Where(x => x.DCode == kvp.Due));
                                    break;
                            }
                        }
                    }

                    CardFullModel cfm = new CardFullModel(mainCardOfCurrentUser, card);

                    foreach (var dg in goodDocGroups)
                    {
                        // A fresh copy is made so that filling ArList does not alter the shared
                        // docGroups entry used by other cards.
                        EdDocGroupModel group = new EdDocGroupModel(dg.Isn, dg.DCode, dg.Name, dg.Pattern, dg.IsNode, dg.RcKind);

                        sql =
                           " select AR_DESCRIPT.API_NAME as apiName, AR_DESCRIPT.UI_NAME as uiName from AR_DOCGROUP" +
                           " join AR_DESCRIPT on AR_DESCRIPT.ISN_AR_DESCRIPT = AR_DOCGROUP.ISN_AR_DESCRIPT" +
                           $" where AR_DOCGROUP.ISN_DOCGROUP={dg.Isn}";

                        // One query runs per permitted group per card, so the same group is
                        // queried again for each card that allows it.
                        DataTable ardTypes = SqlQueries.ExecQuery(sql, nameof(FillCardsCache));

                        foreach (DataRow arTypeRow in ardTypes.Rows)
                        {
                            string apiName = Convert.ToString(arTypeRow["apiName"]);
                            string uiName = Convert.ToString(arTypeRow["uiName"]);
                            // Keyed by API name, with the UI name as the value.
                            group.ArList.Add(apiName, uiName);
                        }

                        cfm.DocGroups.Add(group);
                    }
                }
            }
        }


        /// <summary>
        /// Заполнение кэша списков ИС
        /// </summary>
        public static void FillSedListItems(IEnumerable<string> cardsDues)
        {
            // The previous list is replaced before querying, so a failing query leaves an empty
            // list rather than the old items.
            SedCache.SedListItems = new List<SedListItem>();

            // The strings are matched against user_lists.name and quoted the same way as in
            // FillCardsCache. A null argument makes Select throw ArgumentNullException.
            string sedListNamesJoined = string.Join(",", cardsDues.Select(x => $"'{(x ?? string.Empty).Replace("'", "''")}'"));

            // The join to docgroup_cl keeps only items that reference a doc group. Ordering by
            // list name and then weight keeps each list's items together, in ascending weight.
            string sql =
                "select " +
                "   user_lists.name as lst, " +
                "   list_items.ref_isn as isn, " +
                "   list_items.weight as wei " +
                "from " +
                "  user_lists  " +
                "  join " +
                "  list_items on list_items.isn_list = user_lists.isn_list " +
                "  join " +
                "  docgroup_cl on docgroup_cl.isn_node = list_items.ref_isn " +
                "where " +
                $"  user_lists.isn_lclassif = {HeadWrapper.ActiveUser.Isn} and user_lists.name in ({sedListNamesJoined}) " +
                "order by " +
                "   user_lists.name, list_items.weight";

            DataTable dt = SqlQueries.ExecQuery(sql, nameof(FillSedListItems));

            foreach (DataRow dr in dt.Rows)
            {
                string lstName = Convert.ToString(dr["lst"]);
                int lstIsn = Convert.ToInt32(dr["isn"]);
                int lstWeight = Convert.ToInt32(dr["wei"]);
                SedListItem sli = new SedListItem(lstName, lstIsn, lstWeight);
                SedCache.SedListItems.Add(sli);
            }
        }

        public async Task LoginAsync(params string[] values)
        {
            // Passes 5 as the required count, matching the five positions LoginInternalAsync
            // reads.
            CheckLoginParamsCount(5, values);
            await LoginInternalAsync(values);
        }

        public async Task DisconnectAsync()
        {
            // Contains no await, so it completes synchronously.
            HeadWrapper.Disconnect();
            ConnectedAs = string.Empty;
        }

        public RegDialogResult ShowRegistrationDialog()
        {
            // Always returns null; callers must handle a missing dialog result.
            return null;
        }

        public bool IsRcExists(int isn)
        {
            return EosLogic.IsRcExists(isn);
        }

        public async Task<bool> IsRcExistsAsync(int isn)
        {
            return await EosLogic.IsRcExistsAsync(isn);
        }

        public async Task<RcType> GetRcTypeAsync(object isn)
        {
            // Convert.ToInt64 throws for values that are not numeric, so only a number is inserted
            // into the SQL text.
            long isnDoc = Convert.ToInt64(isn);
            int typeInt = await SqlQueries.ExecuteScalarAsync<int>($"select kind_doc from doc_rc where isn_doc={isnDoc}", nameof(GetRcTypeAsync));
            // The cast does not check the value, so any kind_doc integer becomes an RcType, even
            // one without a named member.
            return (RcType)typeInt;
        }

        public async Task EditArAsync(int rcIsn, string arApiName, string arValue)
        {
            await AsyncStoredProcs.EditArAsync(rcIsn, arApiName, arValue);
        }

        public async Task<bool> IsnDocGroupRequiredWhomAsync(int dgIsn)
        {
            return await SedCache.DocGroup_IsWhoNeededAsync(dgIsn);
        } 

        public async Task<T> ExecuteScalarAsync<T>(string query)
        {
            // The query is passed through unchanged, with this method's name as the label.
            return await SqlQueries.ExecuteScalarAsync<T>(query, nameof(ExecuteScalarAsync));
        }

        public async Task<bool> IsDocGroupContainsArAsync(string dgDue, string apiName)
        {
            // Wraps the single API name in an array for the helper, which takes a set of names.
            return await AddPropHelper.IsDocGroupContainsAddPropsAsync(dgDue, new string[]{ apiName });
        }

        public async Task<EdDocGroupModel> GetDocGroupAsync(string due)
        {
            return await Getters.GetDocGroupAsync(due);
        }
    }

}
