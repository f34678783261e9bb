/*
 * Gathers one card's data as an object graph. The Isn and kind are fixed at construction. The
 * assembly then fills the scalar fields and nested objects, such as the document group, card index
 * and security package. It also fills child lists of files, rubrics, links, extra properties,
 * addressees, signers and correspondents.
 */
using System;
using System.Collections.Generic;

namespace DeloProvider
{
    public sealed class EdRcOut
        : EApiBase
    {
        #region Ctor

        internal EdRcOut(int isn, RcType kind) : base(isn)
        {
            Kind = kind;
        }

        #endregion

        public RcType Kind { get; }

        public EdDocGroup DocGroup { get; internal set; }

        /// <summary>
        /// Рег. индекс документа.
        /// </summary>
        public string RegNum { get; internal set; }

        public DateTime DocDate { get; internal set; }

        /// <summary>
        /// This can be an EdCardIndex built from a null or error record, and then its Name is null.
        /// </summary>
        public EdCardIndex CardReg { get; internal set; }

        public string Contents { get; internal set; }

        public string Note { get; internal set; }

        public string Consist { get; internal set; }

        public string Specimen { get; internal set; }

        /// <summary>
        /// Пакет грифа секретности.
        /// </summary>
        public EdSecurity Security { get; internal set; }

        /// <summary>
        /// Each list starts empty, so its getter never returns null. The getter hands out the same
        /// list object, so a caller's Add or Remove changes this card's own data.
        /// </summary>
        internal List<EdFile> _Files = new List<EdFile>();
        public List<EdFile> Files => _Files;

        internal List<EdRubric> _Rubrics = new List<EdRubric>();
        public List<EdRubric> Rubrics => _Rubrics;

        internal List<EdLinkCard> _LinkRefs = new List<EdLinkCard>();
        public List<EdLinkCard> LinkRefs => _LinkRefs;

        internal List<EdAddProp> _AddProps = new List<EdAddProp>();
        public List<EdAddProp> AddProps => _AddProps;

        internal List<EdAddresse> _Addresses = new List<EdAddresse>();
        public List<EdAddresse> Addresses => _Addresses;

        internal List<EdSign> _PersonSigns = new List<EdSign>();
        public List<EdSign> PersonSigns => _PersonSigns;

        internal List<EdCorresp> _Corresps = new List<EdCorresp>();
        public List<EdCorresp> Corresps => _Corresps;
    }
} // namespace
