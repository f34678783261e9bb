/*
 * Selects the current user's cards that hold every requested permission, and fetches an Rc record
 * by its ISN. GetCardList reads the cards from HeadWrapper.HeadLink.UserInfo.Card, casts each to
 * UserCard and looks up each permission by name; GetRc and GetRcAsync pass the same one-entry
 * filter to ApiQueries.GetFirstItem.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EApi;
using EdExtensions;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

using System.Net.Http.Headers;
using System.Net.Http;
using System.Security.Cryptography;


namespace DeloProvider
{
    public static partial class EosLogic
    {
        #region Группа методов, которые касаются получения
        /// <summary>
        /// With no rights passed, every card is returned, because hasAllRights starts true and the
        /// inner loop never runs.
        /// </summary>
        public static List<CardModel> GetCardList(params CardPermission[] rights)
        {
            var list = new List<CardModel>();
            foreach (dynamic item in HeadWrapper.HeadLink.UserInfo.Card)
            {
                UserCard card = (UserCard)item;

                bool hasAllRights = true;
                foreach (var right in rights)
                {
                    // hasAllRights stays false once any right fails, but the loop keeps checking the
                    // remaining rights.
                    if (!Convert.ToBoolean(card[right.ToString()]))
                    {
                        hasAllRights = false;
                    }

                }
                if (hasAllRights)
                {
                    list.Add(new CardModel(card.CardIndex));
                }
            }

            return list;
        }

        public static object GetRc(int isn)
        {
            // The filter maps Rc.ISN to the decimal text of isn, so 42 becomes "42".
            return ApiQueries.GetFirstItem(
                new Dictionary<string, string>
                {
                    { "Rc.ISN", isn.ToString() }
                });
        }

        public static async Task<dynamic> GetRcAsync(int isn)
        {
            return ApiQueries.GetFirstItem(
                new Dictionary<string, string>
                {
                    { "Rc.ISN", isn.ToString() }
                });
        }
        #endregion


    }
}
