/*
 * A static cache of the current user's cards with their allowed document groups, list weights for
 * those groups, and per-group flags saying whether an author is required. UpdateCache keeps only
 * the available cards that have W_DELO permission and rebuilds Cards through FillCardsCache. If
 * sorting is requested, it then loads list items through FillSedListItems and copies their weights
 * onto the groups. IsNeedWhoRequiredByCache memoizes DocGroup_IsWhoNeeded results by group
 * identifier. The refresh methods replace the collections rather than editing them in place.
 */
namespace DeloProvider
{
	using EdExtensions;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Threading.Tasks;

	public static class SedCache
	{
		public static List<CardFullModel> Cards { get; set; }

		[Obsolete("use from interface", true)]
		public static EdDocGroupModel DocGroup { get; set; } = null;

		[Obsolete("use from interface", true)]
		public static int IsnOfMainCabinetOfMainCardOfCurrentUser { get; private set; }

		public static List<SedListItem> SedListItems { get; set; }

		public static Dictionary<int, bool> DocGroupsWhoRequiredStatuses { get; set; }

		/// <summary>
		/// All three collections start non-null, so callers can read them before the first refresh.
		/// </summary>
		static SedCache()
		{
			Cards = new List<CardFullModel>();
			DocGroupsWhoRequiredStatuses = new Dictionary<int, bool>();
			SedListItems = new List<SedListItem>();
		}

		/// <summary>
		/// Кэш статусов DocGroup
		/// </summary>
		public static bool IsNeedWhoRequiredByCache(int isn)
		{
			// The public setter can leave the dictionary null, so it is recreated on demand.
			if (DocGroupsWhoRequiredStatuses == null)
				DocGroupsWhoRequiredStatuses = new Dictionary<int, bool>();

			if (DocGroupsWhoRequiredStatuses.ContainsKey(isn))
			{
				return DocGroupsWhoRequiredStatuses[isn];
			}
			else
			{
				// On a miss the query runs once and its result is stored; later calls for the same
				// identifier return the stored value even if the data has changed.
				bool isNeedWho = DocGroup_IsWhoNeeded(isn);
				DocGroupsWhoRequiredStatuses.Add(isn, isNeedWho);
				return isNeedWho;
			}
		}


		/// <summary>
		/// Проверка документа на необходимость заполнения автора - бюрократика
		/// </summary>
		/// <returns>Результат проверки</returns>
		public static bool DocGroup_IsWhoNeeded(int docGroupIsn)
		{
			// Counts rows where the 'docwho_m' default has value 1 for the group; any nonzero
			// count means an author must be filled in.
			string query =
			"select count(doc_default.description) " +
			"from doc_default join " +
			"  doc_default_value on " +
			"  doc_default.default_id = doc_default_value.default_id " +
			$"where " +
			$"  doc_default_value.isn_docgroup = {docGroupIsn} and " +
			"  doc_default_value.value = 1 and " +
			"  doc_default_value.default_id = 'docwho_m'";
			var cnt = SqlQueries.ExecuteScalar<int>(query, "DocGroup_IsWhoNeeded");
			return cnt != 0;
		}

		/// <summary>
		/// Same query as DocGroup_IsWhoNeeded, run asynchronously; it neither reads nor writes the
		/// cache.
		/// </summary>
		public static async Task<bool> DocGroup_IsWhoNeededAsync(int docGroupIsn)
		{
			string query =
			"select count(doc_default.description) " +
			"from doc_default join " +
			"  doc_default_value on " +
			"  doc_default.default_id = doc_default_value.default_id " +
			$"where " +
			$"  doc_default_value.isn_docgroup = {docGroupIsn} and " +
			"  doc_default_value.value = 1 and " +
			"  doc_default_value.default_id = 'docwho_m'";
			var cnt = await SqlQueries.ExecuteScalarAsync<int>(query, "DocGroup_IsWhoNeededAsync");
			return cnt != 0;
		}

		public static void UpdateCache(bool useSedSortForDocGroup)
		{
			// Only cards that carry the W_DELO permission take part.
			var sedAvailCards = HeadWrapper.AvailableCards.Where(x => x.Permissions.Contains(CardPermission.W_DELO));

			FillCardsCache(sedAvailCards);

			if (useSedSortForDocGroup)
			{
				// List names are compared with card codes, so each card's weights come from the
				// list named after its code.
				FillSedListItems(Cards.Select(x => x.Card.DCode));

				foreach (var card in Cards)
				{
					// Groups with no matching list item get weight 0; for example, a group whose
					// identifier appears in its card's list with weight 3 gets 3.
					var q = SedListItems.Where(x => x.ListName == card.Card.DCode);
					foreach (var dg in card.DocGroups)
					{
						var k = q.FirstOrDefault(x => x.ListName == card.Card.DCode && x.ItemIsn == dg.Isn);
						dg.Weight = (k == null) ? 0 : k.ItemWeight;
					}
				}
			}
		}

		public static void FillSedListItems(IEnumerable<string> cardsDues)
		{
			// The list is reset first, so an empty input leaves no stale items.
			SedListItems = new List<SedListItem>();

			// Each code is quoted with inner single quotes doubled, so O'K becomes 'O''K', and a
			// null code becomes ''.
			string cards = string.Join(",", cardsDues.Select(x => "'" + x?.Replace("'", "''") + "'"));
			// An empty IN list would be invalid SQL, so with no cards the list stays empty.
			if (string.IsNullOrEmpty(cards))
				return;

			// Only the active user's lists are read, and the join with docgroup_cl keeps only
			// items that reference group nodes; rows are ordered by list name and weight.
			string query = "select " +
				"  user_lists.name as lst, " +
				"  list_items.ref_isn as isn, " +
				"  list_items.weight as wei " +
				"from " +
				"  user_lists join " +
				"  list_items on list_items.isn_list = user_lists.isn_list join " +
				"  docgroup_cl on docgroup_cl.isn_node = list_items.ref_isn " +
				"where " +
				$"  user_lists.isn_lclassif = {HeadWrapper.ActiveUser.Isn} and user_lists.name in ({cards}) " +
				"order by " +
				"  user_lists.name, list_items.weight";

			var dt = SqlQueries.ExecQuery(query, "FillSedListItems");

			foreach (DataRow dr in dt.Rows)
			{
				var lst = Convert.ToString(dr["lst"]);
				var isn = Convert.ToInt32(dr["isn"]);
				var wei = Convert.ToInt32(dr["wei"]);

				var item = new SedListItem(lst, isn, wei);
				SedListItems.Add(item);
			}
		}

		public static void FillCardsCache(IEnumerable<CardModel> sedAvailCards)
		{
			// Cards is replaced up front, so a null or empty input leaves the cache empty.
			Cards = new List<CardFullModel>();

			if (sedAvailCards == null)
				return;

			var cardDocGroups = new List<UserCardDocGroup>();
			var dues = sedAvailCards.Select(x => "'" + x.DCode?.Replace("'", "''") + "'");
			string cardDues = string.Join(",", dues);
			if (string.IsNullOrEmpty(cardDues))
				return;

			// Rows with FUNC_NUM=1 give per-card allow or deny entries keyed by group code.
			var query = $"SELECT DUE_CARD, DUE, ALLOWED " +
				$"FROM USER_CARD_DOCGROUP " +
				$"WHERE " +
				$"ISN_LCLASSIF={HeadWrapper.ActiveUser.Isn} " +
				$"AND DUE_CARD IN ({cardDues}) " +
				$"AND FUNC_NUM=1";

			DataTable dt = SqlQueries.ExecQuery(query, nameof(FillCardsCache));
			foreach (DataRow dr in dt.Rows)
			{
				string cardDue = Convert.ToString(dr["DUE_CARD"]);
				string dgDue = Convert.ToString(dr["DUE"]);
				int allowed = Convert.ToInt32(dr["ALLOWED"]);

				UserCardDocGroup cardDocGroup = new UserCardDocGroup(cardDue, dgDue, allowed);

				cardDocGroups.Add(cardDocGroup);
			}

			var allDocGroups = new List<EdDocGroupModel>();
			// With no rule rows the group catalog is never loaded and Cards stays empty, even when
			// cards were passed in.
			if (cardDocGroups.Count > 0)
			{
				// Loads non-deleted groups that are either IS_NODE=0 or RC_TYPE 1 or 2; the rules
				// are matched against this catalog.
				query = "SELECT ISN_NODE, DUE, IS_NODE, CLASSIF_NAME, SHABLON, RC_TYPE " +
					"FROM DOCGROUP_CL " +
					"WHERE " +
					"(IS_NODE=0 OR (RC_TYPE=1 or RC_TYPE=2)) AND DELETED=0";
				DataTable dt2 = SqlQueries.ExecQuery(query, nameof(FillCardsCache));
				foreach (DataRow dr in dt2.Rows)
				{
					EdDocGroupModel docGroup = new EdDocGroupModel(Convert.ToInt32(dr["ISN_NODE"]), Convert.ToString(dr["DUE"]), Convert.ToString(dr["CLASSIF_NAME"]), Convert.ToString(dr["SHABLON"]), Convert.ToInt32(dr["IS_NODE"]), Convert.ToInt32(dr["RC_TYPE"]));
					allDocGroups.Add(docGroup);
				}

				foreach (var card in sedAvailCards)
				{
					// The main card is recognised by comparing identifiers with the active user's
					// main card.
					var isMainCard = card.Isn == HeadWrapper.ActiveUserMainCard.Isn;
					var allwDgs = new List<EdDocGroupModel>();
					// Rules are applied from shallow to deep by the number of dots in the group
					// code. An allow on 0.2. followed by a deny on 0.2.4. therefore keeps the
					// matched groups under 0.2. except those under 0.2.4.
					var rowsOfCard = cardDocGroups.Where(x => x.CardDue == card.DCode).OrderBy(x => x.DocGroupDue.Count(y => y == '.'));
					foreach (var cardDocGroup in rowsOfCard)
					{
						switch (cardDocGroup.Allowed)
						{
							// A value of 0 removes groups by code prefix, 1 adds catalog groups
							// with that prefix and IsNode 1, and any other value is ignored.
							case 0:
								allwDgs.RemoveAll(x => x.DCode.StartsWith(cardDocGroup.DocGroupDue));
								break;
							case 1:
								allwDgs.AddRange(allDocGroups.Where(x => x.DCode.StartsWith(cardDocGroup.DocGroupDue) && x.IsNode == 1));
								break;
							default:
								break;
						}
					}

					var cardFullModel = new CardFullModel(isMainCard, card);

					foreach (var docGroup in allwDgs)
					{
						// Each card gets a fresh copy, so per-card changes such as the Weight set
						// in UpdateCache do not touch the shared catalog object.
						var group = new EdDocGroupModel(docGroup.Isn, docGroup.DCode, docGroup.Name, docGroup.Pattern, docGroup.IsNode, docGroup.RcKind);

						// One query per group per card loads the group's pairs of API name and UI
						// name.
						query = " select AR_DESCRIPT.API_NAME as apiName, AR_DESCRIPT.UI_NAME as uiName " +
							"from AR_DOCGROUP " +
							"join AR_DESCRIPT on AR_DESCRIPT.ISN_AR_DESCRIPT = AR_DOCGROUP.ISN_AR_DESCRIPT" +
							$" where AR_DOCGROUP.ISN_DOCGROUP={docGroup.Isn}";
						var arTypes = SqlQueries.ExecQuery(query, nameof(FillCardsCache));
						foreach (DataRow dr2 in arTypes.Rows)
						{
							string apiName = Convert.ToString(dr2["apiName"]);
							string uiName = Convert.ToString(dr2["uiName"]);

							group.ArList.Add(apiName, uiName);
						}
						cardFullModel.DocGroups.Add(group);
					}

					Cards.Add(cardFullModel);
				}
			}
		}
	}
}
