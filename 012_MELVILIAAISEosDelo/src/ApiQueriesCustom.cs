/*
 * Reads the current user's card indexes and registration cards from the document system.
 * GetCardList filters the user's cards from HeadWrapper by permission flags.
 * GetDepartmentsByDepositRight sends the codes of cards with the deposit right to a SQL helper.
 * GetRcSafe wraps card loading so that a failure comes back as an error string, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeloProvider;
using EApi;

namespace MELVILIA.AIS.EosDelo
{
    public static class ApiQueriesCustom
    {
        public static IEnumerable<DepartmentModel> GetDepartmentsByDepositRight()
        {
            var list = GetCardList(CardPermission.DEPOSIT);
            // Each code is wrapped in single quotes, so 01 becomes '01' before it reaches
            // SqlQueriesCustom.
            var codes = list.Select(x => "'" + x.DCode + "'").ToArray();
            return SqlQueriesCustom.GetDepartmentsForNomencls(codes, false);
        }

        /// <summary>
        /// Возвращает список картотек пользователя, в которых есть все запрошенные права.
        /// </summary>
        public static List<CardIndexModel> GetCardList(params CardPermission[] rights)
        {
            var cardList = new List<CardIndexModel>();
            foreach (UserCard card in HeadWrapper.HeadLink.UserInfo.Card)
            {
                // With no rights passed the flag stays true, so every card of the user is
                // returned.
                bool allRightExists = true;
                foreach (var right in rights)
                {
                    // Each right's enum name is used as the key into the card; one missing right
                    // clears the flag, and the loop still checks the rest.
                    if (!Convert.ToBoolean(card[right.ToString()]))
                    {
                        allRightExists = false;
                    }
                }

                if (allRightExists)
                {
                    cardList.Add(new CardIndexModel(Convert.ToString(card.CardIndex.DCode), Convert.ToInt32(card.CardIndex.Isn), Convert.ToString(card.CardIndex.Name)));
                }
            }

            return cardList;
        }

        /// <summary>
        /// Безопасная версия получения данных РКК.
        ///     Если РКК не найдено или возникают ошибки в СЭД - вывод ошибки и возвращение Null без явных исключений
        /// </summary>
        public static EdRcOut GetRcSafe(int isn, out string error)
        {
            EdRcOut res = null;
            error = null;
            try {
                res = EosLogic.GetEdRcOut(isn);
                if (res == null) {
                    error = "Документ не найден в СЭД";
                    return null;
                }
            } catch (Exception ex) {
                // An exception leaves res null, so the caller gets null with the exception message
                // in error.
                error = ex.Message;
            }
            return res;
        }

    }
}
