// Stands in for what the EDMS client library's COM card types (EApi.RcIn, EApi.RcOut) share: a registration card and its counted lists; a plain class created with new.
using System;
using System.Collections.Generic;

namespace EApi
{
    public abstract class Rc : BaseObject
    {
        public int _ObjectKind { get; set; }
        public int Isn { get; set; }
        public CardIndex CardReg { get; set; }
        public string RegNum { get; set; }
        public DateTime DocDate { get; set; }
        public DateTime? PlanDate { get; set; }
        public DateTime? FactDate { get; set; }
        public bool IsControl { get; set; }
        public string Contents { get; set; }
        public string Note { get; set; }
        public string Consist { get; set; }
        public string Specimen { get; set; }
        public bool IsCollective { get; set; }
        public bool IsAnonim { get; set; }
        public bool Cito { get; set; }
        public int OrderNum { get; set; }
        public bool EDocument { get; set; }
        public string Telegram { get; set; }
        public int AccessMode { get; set; }
        public Security Security { get; set; }
        public Delivery Delivery { get; set; }
        public DocGroup DocGroup { get; set; }
        public List<Files> Files { get; } = new List<Files>();
        public int FilesCnt => Files.Count;
        public CorrespCollection Corresp { get; } = new CorrespCollection();
        public int CorrespCnt => Corresp.Count;
        public List<Journal> Journal { get; } = new List<Journal>();
        public int JournalCnt => Journal.Count;
        public List<Rubric> Rubric { get; } = new List<Rubric>();
        public int RubricCnt => Rubric.Count;
        public List<Author> Author { get; } = new List<Author>();
        public int AuthorCnt => Author.Count;
        public AddPropCollection AddProps { get; } = new AddPropCollection();
        public int AddPropsCnt => AddProps.Count;
        public LinksCollection LinkRef { get; } = new LinksCollection();
        public int LinkCnt => LinkRef.Count;
        public AddressesCollection Addr { get; } = new AddressesCollection();
        public Dictionary<string, object> AddPropValues { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object ValueAddProps(string apiName) => AddPropValues.TryGetValue(apiName, out var v) ? v : null;
    }
}
