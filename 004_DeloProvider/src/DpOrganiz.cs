/*
 * Holds one organization classifier entry for both tree and list views, built either from an
 * EApi.Organiz or from plain column values. ParentIsn places it in the tree. Neither constructor
 * sets the region or the representatives; they are assigned internally afterwards.
 */
using System;
using EdExtensions;

namespace DeloProvider
{
    public sealed class DpOrganiz : IClassifTree, IClassifList
    {
        internal DpOrganiz() { }

        internal DpOrganiz(EApi.Organiz source)
        {
            Isn = Convert.ToInt32(source.Isn);
            ParentIsn = Convert.ToInt32(source.Parent.Isn);
            // IsExpandable is the negation of the node flag, so a source marked as a node reports
            // that it cannot be expanded.
            IsExpandable = !source.IsNode;
            DCode = CustomConverter.ToString(source.DCode);
            Name = CustomConverter.ToString(source.Name);
            UNP = CustomConverter.ToString(source.INN);
            PIndex = CustomConverter.ToString(source.PostIndex);
            Email = CustomConverter.ToString(source.EMAIL);
        }

        internal DpOrganiz(
            int isn,
            int parentIsn,
            bool isNode,
            string due,
            string name,
            string unp,
            string pindex,
            string email)
        {
            Isn = isn;
            ParentIsn = parentIsn;
            IsExpandable = !isNode;
            // Each string goes through EmptyToNull, and the due argument is stored as DCode.
            DCode = due.EmptyToNull();
            Name = name.EmptyToNull();
            UNP = unp.EmptyToNull();
            PIndex = pindex.EmptyToNull();
            Email = email.EmptyToNull();
        }

        public int ParentIsn { get; }
        public bool IsExpandable { get; }
        public int Isn { get; internal set; }
        public string DCode { get; internal set; }
        public string Name { get; internal set; }
        public string UNP { get; internal set; }
        public string PIndex { get; internal set; }
        public string Email { get; internal set; }

        [Obsolete("unused")]
        public string Phone { get; internal set; }

        public DpRegion Region { get; internal set; }
        internal DpRepresentative[] _Representatives;
        /// <summary>
        /// Returns the internal array itself, so callers see later changes to _Representatives.
        /// </summary>
        public DpRepresentative[] Representatives => _Representatives;
    }
}
