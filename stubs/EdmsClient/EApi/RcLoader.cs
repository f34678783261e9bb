// Stands in for how the EDMS client library's COM API builds its objects: the card (EApi.RcIn/RcOut with its
// counted lists) and the vocabulary entries, read from the stand-in database's tables (stubs/EdmsClient/delo.sql).
// IsNode is the tables' IS_NODE flag (1: a leaf entry, 0: a folder), as DpOrganiz reads it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace EApi
{
    internal static class RcLoader
    {
        private static int I(object v) => v is DBNull ? 0 : Convert.ToInt32(v);
        private static string S(object v) => v is DBNull ? null : Convert.ToString(v);
        private static DateTime? D(object v) => v is DBNull ? (DateTime?)null : Convert.ToDateTime(v);
        private static IEnumerable<DataRow> Rows(Head head, string sql, params object[] args) => head.Query(sql, args).Rows.Cast<DataRow>();

        public static Rc Load(Head head, int isn)
        {
            DataRow r = Rows(head, "SELECT R.*, C.ISN_NODE AS CARD_ISN, C.CLASSIF_NAME AS CARD_NAME, G.ISN_NODE AS G_ISN, S.GRIF_NAME, S.NOTE AS S_NOTE, " +
                "V.CLASSIF_NAME AS V_NAME FROM DOC_RC R LEFT JOIN DEPARTMENT C ON C.DUE = R.DUE_CARD LEFT JOIN DOCGROUP_CL G ON G.DUE = R.DUE_DOCGROUP " +
                "LEFT JOIN SECURITY_CL S ON S.SECURLEVEL = R.SECURLEVEL LEFT JOIN DELIVERY_CL V ON V.ISN_LCLASSIF = R.ISN_DELIVERY WHERE R.ISN_DOC = @p0", isn).FirstOrDefault();
            if (r == null)
                return null;
            Rc rc = I(r["KIND_DOC"]) == 3 ? new RcOut() : (Rc)new RcIn();
            rc._ObjectKind = I(r["KIND_DOC"]);
            rc.Isn = isn;
            rc.CardReg = new CardIndex { Isn = I(r["CARD_ISN"]), DCode = S(r["DUE_CARD"]), Name = S(r["CARD_NAME"]) };
            rc.RegNum = S(r["FREE_NUM"]);
            rc.DocDate = D(r["DOC_DATE"]) ?? default;
            rc.PlanDate = D(r["PLAN_DATE"]);
            rc.FactDate = D(r["FACT_DATE"]);
            rc.IsControl = I(r["CONTROL_STATE"]) == 1;
            rc.Contents = S(r["ANNOTAT"]);
            rc.Note = S(r["NOTE"]);
            rc.Consist = S(r["CONSISTS"]);
            rc.Specimen = S(r["SPECIMEN"]);
            rc.IsCollective = I(r["COLLECTIVE"]) == 1;
            rc.IsAnonim = I(r["ANONIM"]) == 1;
            rc.Cito = I(r["CITO"]) == 1;
            rc.OrderNum = I(r["ORDERNUM"]);
            rc.EDocument = I(r["E_DOCUMENT"]) == 1;
            rc.Telegram = S(r["TEL_NUM"]);
            rc.AccessMode = I(r["ACCESS_MODE"]);
            if (!(r["SECURLEVEL"] is DBNull))
                rc.Security = new Security { Isn = I(r["SECURLEVEL"]), Name = S(r["GRIF_NAME"]), Note = S(r["S_NOTE"]) };
            if (!(r["ISN_DELIVERY"] is DBNull))
                rc.Delivery = new Delivery { Isn = I(r["ISN_DELIVERY"]), Name = S(r["V_NAME"]) };
            if (!(r["G_ISN"] is DBNull))
                rc.DocGroup = (DocGroup)Vocabulary(head, "DocGroup", false, null, I(r["G_ISN"])).First();
            foreach (DataRow f in Rows(head, "SELECT ISN_REF_FILE, DESCRIPTION, NAME, INS_DATE, FILESIZE, CASE WHEN CONTENTS IS NULL THEN 1 ELSE 0 END AS NO_CONTENT " +
                "FROM REF_FILE WHERE ISN_REF_DOC = @p0 ORDER BY ORDERNUM", isn))
            {
                var file = new Files { Isn = I(f["ISN_REF_FILE"]), Descript = S(f["DESCRIPTION"]), Name = S(f["NAME"]), Date_CR = D(f["INS_DATE"]) ?? default,
                    Ext = Path.GetExtension(S(f["NAME"]) ?? ""), Size = I(f["FILESIZE"]) };
                file.Contents = I(f["NO_CONTENT"]) == 1 ? (object)DBNull.Value : new Contents(head, file.Isn, file.Name);
                foreach (DataRow e in Rows(head, "SELECT E.ISN_REF_FILE_EDS, E.CERTIFICATE_OWNER, E.SIGN_DATE, K.ISN_LCLASSIF, K.CLASSIF_NAME, K.SIGN_TEXT " +
                    "FROM REF_FILE_EDS E LEFT JOIN SIGN_KIND_CL K ON K.ISN_LCLASSIF = E.ISN_SIGN_KIND WHERE E.ISN_REF_FILE = @p0 ORDER BY E.ISN_REF_FILE_EDS", file.Isn))
                    file.EDS.Add(new FileEDS(head) { Isn = I(e[0]), Certificate_Owner = S(e[1]), SignDate = D(e[2]),
                        SignKind = e[3] is DBNull ? null : new SignKind { Isn = I(e[3]), Name = S(e[4]), SignText = S(e[5]) } });
                rc.Files.Add(file);
            }
            foreach (DataRow c in Rows(head, "SELECT * FROM REF_CORRESP WHERE ISN_DOC_INP = @p0 ORDER BY CORRESP_KIND, ORDERNUM", isn))
                rc.Corresp.Add(new Correspondent { Isn = I(c["ISN_REF_CORRESP"]), Kind = I(c["CORRESP_KIND"]), Sign = S(c["CORRESP_SIGN"]), Contents = S(c["ANNOTAT"]),
                    OutNum = S(c["CORRESP_NUM"]), OutDate = D(c["CORRESP_DATE"]), Consists = S(c["CONSISTS"]), Note = S(c["NOTE"]),
                    Organiz = Organizations(head, "O.DUE = @p0", S(c["DUE_ORGANIZ"])).FirstOrDefault() });
            foreach (DataRow a in Rows(head, "SELECT C.*, G.DUE AS G_DUE, G.CLASSIF_NAME AS G_NAME, G.COD_OKATO FROM REF_LETTER L JOIN CITIZEN C ON C.ISN_CITIZEN = L.ISN_CITIZEN " +
                "LEFT JOIN REGION_CL G ON G.ISN_NODE = C.ISN_REGION WHERE L.ISN_DOC_INP = @p0 ORDER BY L.ORDERNUM", isn))
                rc.Author.Add(new Author { Citizen = new Citizen { Name = S(a["CITIZEN_SURNAME"]), EMAIL = S(a["E_MAIL"]), SNILS = S(a["SNILS"]),
                    PostIndex = S(a["ZIPCODE"]), City = S(a["CITIZEN_CITY"]), Address = S(a["CITIZEN_ADDR"]), Phone = S(a["PHONE"]),
                    Region = a["ISN_REGION"] is DBNull ? null : new Regions { Isn = I(a["ISN_REGION"]), DCode = S(a["G_DUE"]), Name = S(a["G_NAME"]), OKATO = S(a["COD_OKATO"]) } } });
            foreach (DataRow j in Rows(head, "SELECT * FROM JOURNAL WHERE ISN_DOC = @p0 ORDER BY ISN_JOURNAL", isn))
                rc.Journal.Add(new Journal { Isn = I(j["ISN_JOURNAL"]), Kind = I(j["KIND_JOURNAL"]), EDocument = I(j["E_DOCUMENT"]) == 1,
                    OrigFlag = I(j["ORIG_FLAG"]) == 1, OwnerFlag = I(j["OWNER_FLAG"]) == 1, Notes = S(j["NOTE"]) });
            foreach (DataRow u in Rows(head, "SELECT ISN_RUBRIC FROM REF_RUBRIC WHERE ISN_REF_DOC = @p0 ORDER BY ISN_RUBRIC", isn))
                rc.Rubric.Add(Rubric(head, I(u[0])));
            foreach (DataRow l in Rows(head, "SELECT L.ISN_REF_LINK, L.ISN_LINKED_DOC, L.ISN_CLLINK, D.KIND_DOC FROM REF_LINK L LEFT JOIN DOC_RC D ON D.ISN_DOC = L.ISN_LINKED_DOC " +
                "WHERE L.ISN_REF_DOC = @p0 ORDER BY L.ISN_REF_LINK", isn))
                rc.LinkRef.Add(new LinkRef { Isn = I(l[0]), RcLink = new RcIn { Isn = I(l[1]), _ObjectKind = I(l[3]) }, RcKind = S(l[3]),
                    TypeLink = (Link)Vocabulary(head, "Link", false, null, I(l[2])).FirstOrDefault() });
            if (rc.DocGroup != null)
                // The value type is that of the property's AR_RC_VALUE column (AddPropsType: Bool 0, Date 1, Dec 2, Int 3, Text 4).
                foreach (DataRow p in Rows(head, "SELECT A.API_NAME, A.UI_NAME, CASE C.DATA_TYPE WHEN 'tinyint' THEN 0 WHEN 'date' THEN 1 WHEN 'datetime' THEN 1 " +
                    "WHEN 'decimal' THEN 2 WHEN 'int' THEN 3 ELSE 4 END FROM AR_DOCGROUP G JOIN AR_DESCRIPT A ON A.ISN_AR_DESCRIPT = G.ISN_AR_DESCRIPT " +
                    "LEFT JOIN information_schema.COLUMNS C ON C.TABLE_SCHEMA = DATABASE() AND BINARY C.TABLE_NAME = 'AR_RC_VALUE' AND C.COLUMN_NAME = A.API_NAME " +
                    "WHERE G.ISN_DOCGROUP = @p0 ORDER BY A.ISN_AR_DESCRIPT", rc.DocGroup.Isn))
                    rc.AddProps.Add(new AddProp { APIName = S(p[0]), UIName = S(p[1]), Type_ = I(p[2]) });
            foreach (DataRow v in Rows(head, "SELECT * FROM AR_RC_VALUE WHERE ISN_RC = @p0", isn))
                foreach (DataColumn col in v.Table.Columns)
                    rc.AddPropValues[col.ColumnName] = v[col];
            foreach (DataRow s in Rows(head, "SELECT ISN_REF_SEND, SEND_DATE, KIND_ADDR FROM REF_SEND WHERE ISN_REF_DOC = @p0 ORDER BY ISN_REF_SEND", isn))
                rc.Addr.Add(new Addr { Isn = I(s[0]), SendDate = D(s[1]), KindAddr = S(s[2]) });
            if (rc is RcOut rcOut)
                foreach (DataRow s in Rows(head, "SELECT S.ISN_DOC_SIGN, D.ISN_NODE, D.DUE, D.CLASSIF_NAME, D.SURNAME FROM DOC_SIGN S JOIN DEPARTMENT D ON D.DUE = S.DUE_PERSON " +
                    "WHERE S.ISN_DOC = @p0 ORDER BY S.ISN_DOC_SIGN", isn))
                    rcOut.Personsigns.Add(new Signs { Isn = I(s[0]), Who_sign = new Department { Isn = I(s[1]), DCode = S(s[2]), Name = S(s[3]), Surname = S(s[4]) } });
            return rc;
        }

        private static Rubric Rubric(Head head, int isn)
        {
            DataRow r = Rows(head, "SELECT * FROM RUBRIC_CL WHERE ISN_NODE = @p0", isn).First();
            return new Rubric { Isn = isn, Index = S(r["RUBRIC_CODE"]), Name = S(r["CLASSIF_NAME"]), IsNode = I(r["IS_NODE"]) == 1,
                Parent = r["ISN_HIGH_NODE"] is DBNull ? null : Rubric(head, I(r["ISN_HIGH_NODE"])) };
        }

        private static IEnumerable<Organiz> Organizations(Head head, string where, params object[] args) =>
            Rows(head, "SELECT O.*, G.DUE AS G_DUE, G.CLASSIF_NAME AS G_NAME, G.COD_OKATO FROM ORGANIZ_CL O LEFT JOIN REGION_CL G ON G.ISN_NODE = O.ISN_REGION WHERE " + where + " ORDER BY O.ISN_NODE", args)
            .Select(o =>
            {
                var org = new Organiz { Isn = I(o["ISN_NODE"]), DCode = S(o["DUE"]), Name = S(o["CLASSIF_NAME"]), FullName = S(o["FULLNAME"]), IsNode = I(o["IS_NODE"]) == 1,
                    Parent = o["ISN_HIGH_NODE"] is DBNull ? null : new Organiz { Isn = I(o["ISN_HIGH_NODE"]) }, INN = S(o["INN"]), PostIndex = S(o["ZIPCODE"]),
                    EMAIL = S(o["E_MAIL"]), Address = S(o["ADDRESS"]),
                    Region = o["ISN_REGION"] is DBNull ? null : new Regions { Isn = I(o["ISN_REGION"]), DCode = S(o["G_DUE"]), Name = S(o["G_NAME"]), OKATO = S(o["COD_OKATO"]) } };
                foreach (DataRow c in Rows(head, "SELECT SURNAME, DUTY, PHONE FROM CONTACT WHERE ISN_ORGANIZ = @p0 AND DELETED = 0 ORDER BY ORDERNUM", org.Isn))
                    org.New_Contact.Add(new Contacts { Surname = S(c[0]), Post = S(c[1]), Phone = S(c[2]) });
                org.New_ContCnt = org.New_Contact.Count;
                return org;
            });

        /// <summary>
        /// The entries of the vocabulary named like the EApi type; itemType "Leaf" or "Node" keeps only those, baseDue
        /// only the entries below that DUE.
        /// </summary>
        public static IEnumerable<object> Vocabulary(Head head, string name, bool notDeleted, string itemType, int? isn = null, string baseDue = null)
        {
            string Where(string isnColumn, bool tree) => "1 = 1" + (notDeleted ? " AND DELETED = 0" : "") + (isn != null ? $" AND {isnColumn} = @p0" : "")
                + (tree && itemType == "Leaf" ? " AND IS_NODE = 1" : tree && itemType == "Node" ? " AND IS_NODE = 0" : "")
                + (baseDue != null ? " AND DUE LIKE CONCAT(@p1, '%') AND DUE <> @p1" : "");
            switch (name)
            {
                case "Delivery":
                    return Rows(head, "SELECT * FROM DELIVERY_CL WHERE " + Where("ISN_LCLASSIF", false) + " ORDER BY ISN_LCLASSIF", isn)
                        .Select(r => new Delivery { Isn = I(r["ISN_LCLASSIF"]), Name = S(r["CLASSIF_NAME"]) }).ToList();
                case "Security":
                    return Rows(head, "SELECT * FROM SECURITY_CL WHERE " + Where("SECURLEVEL", false) + " ORDER BY SECURLEVEL", isn)
                        .Select(r => new Security { Isn = I(r["SECURLEVEL"]), Name = S(r["GRIF_NAME"]), Note = S(r["NOTE"]) }).ToList();
                case "Link":
                    return Rows(head, "SELECT * FROM (SELECT L.*, P.CLASSIF_NAME AS PARE_NAME FROM LINK_CL L LEFT JOIN LINK_CL P ON P.ISN_LCLASSIF = L.ISN_PARE_LINK) X WHERE "
                        + Where("ISN_LCLASSIF", false) + " ORDER BY ISN_LCLASSIF", isn)
                        .Select(r => new Link { Isn = I(r["ISN_LCLASSIF"]), Name = S(r["CLASSIF_NAME"]),
                            BackLink = r["ISN_PARE_LINK"] is DBNull ? null : new Link { Isn = I(r["ISN_PARE_LINK"]), Name = S(r["PARE_NAME"]) } }).ToList();
                case "DocGroup":
                    return Rows(head, "SELECT * FROM DOCGROUP_CL WHERE " + Where("ISN_NODE", true) + " ORDER BY ISN_NODE", isn, baseDue)
                        .Select(r => new DocGroup { Isn = I(r["ISN_NODE"]), DCode = S(r["DUE"]), Name = S(r["CLASSIF_NAME"]), IsNode = I(r["IS_NODE"]) == 1,
                            RcKind = I(r["RC_TYPE"]), Parent = r["ISN_HIGH_NODE"] is DBNull ? null : new DocGroup { Isn = I(r["ISN_HIGH_NODE"]) } }).ToList();
                case "Department":
                    return Rows(head, "SELECT * FROM DEPARTMENT WHERE " + Where("ISN_NODE", true) + " ORDER BY ISN_NODE", isn, baseDue)
                        .Select(r => new Department { Isn = I(r["ISN_NODE"]), DCode = S(r["DUE"]), Name = S(r["CLASSIF_NAME"]), Surname = S(r["SURNAME"]),
                            IsNode = I(r["IS_NODE"]) == 1 }).ToList();
                case "Organiz":
                    return Organizations(head, Where("O.ISN_NODE", true).Replace("DELETED", "O.DELETED").Replace("IS_NODE", "O.IS_NODE").Replace("DUE", "O.DUE"), isn, baseDue).ToList();
                default:
                    throw new NotSupportedException($"Справочник {name} не поддерживается.");
            }
        }
    }
}
