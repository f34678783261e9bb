/*
 * Plain data holder for a card addressee, filled through internal setters within this assembly;
 * the nullable properties stay null unless a value is assigned.
 */
using System;

namespace DeloProvider
{
    public sealed class RcAddr
    {
        internal RcAddr() { }

        /// <summary>
        /// IsOrg is set independently of the Org* and Ctz* properties; nothing in this class keeps
        /// them consistent with each other.
        /// </summary>
        public bool IsOrg { get; internal set; }

        public int Isn { get; internal set; }

        public int RcIsn { get; internal set; }

        public DateTime? SendDat { get; internal set; }

        public string Note { get; internal set; }

        public string RegNum { get; internal set; }

        public DateTime? RegDat { get; internal set; }

        public int? DelivIsn { get; internal set; }

        public string DelivName { get; internal set; }

        public int? CtzIsn { get; internal set; }

        public string CtzName { get; internal set; }

        public string OrgDue { get; internal set; }

        public string OrgName { get; internal set; }

        public string OrgUnp { get; internal set; }

        public int? OrgCtIsn { get; internal set; }

        public string OrgCtName { get; internal set; }
    }
}
