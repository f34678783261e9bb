/*
 * Looks up a card's link references and rubric dues, and catches every exception in each method so
 * callers get an empty list or null instead of an error. GetLinkRefs fetches one card by its ISN
 * through the API, returns its document group code through the out parameter, and maps each link
 * reference into an EdLinkCard. The rubric methods query rubric_cl with SQL, doubling single
 * quotes in each code before embedding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EdExtensions;
using Convert = System.Convert;

namespace DeloProvider {
  public static partial class EosLogic {
    public static List<EdLinkCard> GetLinkRefs(int rcIsn, out string docGroupDcode) {
      var links = new List<EdLinkCard>();
      docGroupDcode = null;
      try {
        dynamic rfcard = ApiQueries.GetFirstItem(new Dictionary<string, string>() { { "Rc.ISN", rcIsn.ToString() } });
        // This is assigned before the links are read, so a failure inside the loop still leaves
        // the code set and returns the links gathered so far.
        docGroupDcode = Convert.ToString(rfcard.DocGroup.DCode);
        EApi.LinksCollection linkRefs = rfcard.LinkRef as EApi.LinksCollection;
        if (linkRefs != null)
          foreach (EApi.LinkRef lr in linkRefs) {
            var lrc = new EdLinkCard(lr.Isn, lr.RcLink.Isn);
            var sublink = lr.TypeLink as EApi.Link;
            if (sublink != null)
              lrc.TypeLink = new EdLink(sublink.Isn);
            lrc.RcKind = Convert.ToString(lr.RcKind);
            links.Add(lrc);
          }
      } catch { }
      return links;
    }
    public static string GetRubricDueByCode(int code) { return GetRubricDueByCode(code.ToString()); }
    public static string GetRubricDueByCode(string code) {
      string res = null;
      try {
        var dt = SqlQueries.ExecQuery("select due from rubric_cl where rubric_code='" + (code ?? "").Replace("'", "''") + "'", "GetRubricDueByCode");
        // Only exactly one matching row yields a due; zero or several rows return null.
        if (dt.Rows.Count == 1) {
          res = Convert.ToString(dt.Rows[0][0]);
        }
      } catch { }
      return res;
    }
    [Obsolete("use async")]
    public static string GetRubricsDuesByCodes(List<string> codes) {
      string res = null;
      try {
        var cs = "select due from rubric_cl where rubric_code in (" + String.Join(",", codes.Select(c => "'" + (c ?? "").Replace("'", "''") + "'")) + ")";
        var dt = SqlQueries.ExecQuery(cs, "GetRubricsDuesByCodes");
        // With no matches the result is null, not an empty string.
        if (dt.Rows.Count == 0) return res;
        var ra = new string[dt.Rows.Count];
        for(var i = 0; i< dt.Rows.Count; i++) {
          ra[i] = Convert.ToString(dt.Rows[i][0]);
        }
        // Rows A and B give "A|B", in the order the query returned them, which need not match the
        // order of codes.
        res = string.Join("|", ra);
      } catch { }
      return res;
    }

  }
}
