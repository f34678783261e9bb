/*
 * Finds a file attached to a card and passes a target path to that file's Contents.Prepare. Each
 * overload looks up the card by its Rc.ISN and scans the card's Files for the first entry whose
 * Isn matches. The overloads differ in how they treat contents that arrive as DBNull: one calls
 * Prepare anyway, one reports it through noAccess, one returns silently and one throws
 * FileAccessDenyException.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using EdExtensions;

namespace DeloProvider
{
    public static partial class EosLogic
    {
        [Obsolete("use with noAccess")]
        public static void UnloadFile(int rcIsn, int fileIsn, string path)
        {
            dynamic card = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", rcIsn.ToString() } });
            // card is dynamic, so Files is cast to IEnumerable for foreach, and each item is cast
            // to EApi.Files.
            foreach (EApi.Files file in (IEnumerable)card.Files)
                if (file.Isn == fileIsn)
                {
                    file.Contents.Prepare(path);
                    // break stops at the first matching Isn, so any later duplicates are ignored.
                    break;
                }
        }

        public static void UnloadFile(int rcIsn, int fileIsn, string path, out bool noAccess)
        {
            // noAccess stays false when no file matches, so false alone does not prove anything
            // was written.
            noAccess = false;
            dynamic card = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", rcIsn.ToString() } });
            foreach (EApi.Files file in (IEnumerable)card.Files)
                if (file.Isn == fileIsn)
                {
                    if (file.Contents is DBNull)
                    {
                        noAccess = true;
                    }
                    else
                        file.Contents.Prepare(path);
                    break;
                }
        }

        public static void UnloadFile(EdFile edFile, string dir)
        {
            dynamic card = ApiQueries.GetFirstItem(new Dictionary<string, string> {{"Rc.ISN", edFile.ParentRcIsn.ToString() } });
            foreach (EApi.Files file in (IEnumerable)card.Files)
                if (file.Isn == edFile.Isn)
                {
                    if (file.Contents is DBNull)
                        return;
                    file.Contents.Prepare(dir);
                    break;
                }
        }

        public static void UnloadFile(EdFile edFile, string dir, out bool noAccess)
        {
            noAccess = false;
            // Only this overload creates the target directory before calling Prepare.
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            dynamic card = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", edFile.ParentRcIsn.ToString() } });
            foreach (EApi.Files file in (IEnumerable)card.Files)
                if (file.Isn == edFile.Isn)
                {
                    if (file.Contents is DBNull)
                    {
                        // DBNull contents throw here, so noAccess is only ever set to false in
                        // this overload.
                        throw new FileAccessDenyException("У пользователя " + HeadWrapper.ActiveUser.Login + " нет доступа к файлу '" + edFile.Descript + "'");
                    }
                    else
                        file.Contents.Prepare(dir);
                    break;
                }
        }
    }
}
