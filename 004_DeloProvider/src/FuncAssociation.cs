/*
 * Maps each card permission to the function code that governs it. The table is built on the first
 * read of Links, and every later read returns that same dictionary instance.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeloProvider
{
    public static class FuncAssociation
    {
        /// <summary>
        /// Null until the first Links read fills it.
        /// </summary>
        private static Dictionary<CardPermission, FuncList> _Links;

        public static Dictionary<CardPermission, FuncList> Links
        {
            get
            {
                // Only the first access builds the table; afterwards the cached dictionary is
                // returned, so any change a caller makes to it is seen by all later readers.
                if (_Links == null)
                {
                    _Links = new Dictionary<CardPermission, FuncList>();
                    // Dictionary.Add throws on a repeated key, so each CardPermission can appear
                    // only once in this list; 21 permissions are mapped here. A permission missing
                    // from the list has no entry, so reading it through the indexer throws
                    // KeyNotFoundException, while TryGetValue returns false.
                    _Links.Add(CardPermission.canSeeCard, FuncList.cKH_View);
                    _Links.Add(CardPermission.canPrintRC, FuncList.cKH_Print);
                    _Links.Add(CardPermission.canSendEmail, FuncList.cKH_Mail);
                    _Links.Add(CardPermission.canDelete, FuncList.cKH_Delete);
                    _Links.Add(CardPermission.canRestore, FuncList.cKH_Restore);
                    _Links.Add(CardPermission.canCopy, FuncList.cKH_Copy);
                    _Links.Add(CardPermission.canEdit, FuncList.cKH_Edit);
                    _Links.Add(CardPermission.canEditLinked, FuncList.cKH_EditUnit);
                    _Links.Add(CardPermission.canEditFiles, FuncList.cKH_EditFiles);
                    _Links.Add(CardPermission.canGetLink, FuncList.cKH_GetLink);
                    _Links.Add(CardPermission.canSendToArchive, FuncList.cKH_SendToArchive);
                    _Links.Add(CardPermission.canViewForAll, FuncList.cKH_LookForAll);
                    _Links.Add(CardPermission.canSendByLinks, FuncList.cKH_MailLink);
                    _Links.Add(CardPermission.canSeeInCollectiveBlock, FuncList.cKH_ViewCollective);
                    _Links.Add(CardPermission.canViewRouteList, FuncList.cKH_RRoute);
                    _Links.Add(CardPermission.canChangeRubrics, FuncList.cKH_RShift);
                    _Links.Add(CardPermission.canSignatureRegistration, FuncList.RegSign);
                    _Links.Add(CardPermission.canPrintRegisterCard, FuncList.Regventil);
                    _Links.Add(CardPermission.canChangeSecurityLevel, FuncList.cChangeSecurityLevel);
                    _Links.Add(CardPermission.canEditProperties, FuncList.cChangeProperties);
                    _Links.Add(CardPermission.canChangeFilter, FuncList.cChangeFilter);
                }
                return _Links;
            }
        }
    }

}
