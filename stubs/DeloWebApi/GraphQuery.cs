// Stands in for the EDMS web API's GraphQL endpoint: parses a query or mutation (GraphQL-Parser) and
// answers it from the 'delo' database. A root field names a table (getX: one row by its arguments;
// xPg/xCr: {items, totalCount} with filter/orderby/first; a plural: a list); a field is the column
// named in upper snake case (isnNode -> ISN_NODE); a nested field follows Links. A null value (or a
// column the row lacks, or a row not found) is left out of the reply: the client reads it as null.
// Mutations: updateDocRc (additional attribute values, new files) and createRefLink.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GraphQLParser;
using GraphQLParser.AST;
using Newtonsoft.Json.Linq;

namespace DeloWebApi
{
    internal sealed class GraphQuery
    {
        // Root fields whose table is not the one their name gives.
        private static readonly Dictionary<string, string> Tables = new Dictionary<string, string>
        {
            { "getCurrentUserCl", "USER_CL" }, { "getJournal", "JOURNAL_STEP" }, { "findDnPersonClassif", "DN_PERSON" },
            { "getDepartment", "DEPARTMENT_CARD" }, { "departmentsCr", "DEPARTMENT_CARD" },
        };

        // Root fields that answer a list though their name is singular.
        private static readonly HashSet<string> ListRoots = new HashSet<string> { "getJournal", "getDocRubr" };

        // "TABLE.field" -> the table it leads to and the columns joined (CHILD=PARENT, comma separated).
        private static readonly Dictionary<string, string[]> Links = new Dictionary<string, string[]>
        {
            { "USER_CL.userCardsCr", new[] { "USER_CARD", "ISN_LCLASSIF=ISN_LCLASSIF" } },
            { "USER_CL.userCardsPg", new[] { "USER_CARD", "ISN_LCLASSIF=ISN_LCLASSIF" } },
            { "USER_CARD.userCabinetsPg", new[] { "USER_CARD_CABINET", "ISN_LCLASSIF=ISN_LCLASSIF,DUE=DUE" } },
            { "DOC_RC.refFiles", new[] { "REF_FILE", "ISN_REF_DOC=ISN_DOC" } },
            { "DOC_RC.refLinks", new[] { "REF_LINK", "ISN_REF_DOC=ISN_DOC" } },
            { "DOC_RC.arRcValue", new[] { "AR_RC_VALUE", "ISN_RC=ISN_DOC" } },
            { "DOC_RC.refSends", new[] { "REF_SEND", "ISN_REF_DOC=ISN_DOC" } },
            { "DOC_RC.refLetters", new[] { "REF_LETTER", "ISN_DOC_INP=ISN_DOC" } },
            { "DOC_RC.refCorresps", new[] { "REF_CORRESP", "ISN_DOC_INP=ISN_DOC" } },
            { "REF_LETTER.citizen", new[] { "CITIZEN", "ISN_CITIZEN=ISN_CITIZEN" } },
            { "REF_CORRESP.organizCl", new[] { "ORGANIZ_CL", "DUE=DUE_ORGANIZ" } },
            { "CITIZEN.regionCl", new[] { "REGION_CL", "ISN_NODE=ISN_REGION" } },
            { "ORGANIZ_CL.regionCl", new[] { "REGION_CL", "ISN_NODE=ISN_REGION" } },
            { "REF_LINK.linkCl", new[] { "LINK_CL", "ISN_LCLASSIF=ISN_CLLINK" } },
            { "LINK_CL.pareLinkCl", new[] { "LINK_CL", "ISN_LCLASSIF=ISN_PARE_LINK" } },
            { "ORGANIZ_CL.contactsPg", new[] { "CONTACT", "ISN_ORGANIZ=ISN_NODE" } },
            { "DN_PERSON.identity", new[] { "DN_PERSON", "ISN=ISN" } },
            { "DN_PERSON.identityDocuments", new[] { "CITIZEN_DOC", "ISN_CITIZEN=ISN" } },
        };

        private static readonly string[] RcTypes = { "Unspecified", "Incoming", "CitizenLetter", "Outgoing" };

        private readonly Db _db;
        private readonly int _user;
        private readonly Dictionary<string, byte[]> _files;

        internal GraphQuery(Db db, int user, Dictionary<string, byte[]> files)
        {
            _db = db;
            _user = user;
            _files = files;
        }

        internal JObject Execute(string query)
        {
            // Single throws unless the document holds exactly one operation, whereas GraphQL lets
            // a request carry several and pick one by operationName.
            var op = Parser.Parse(query).Definitions.OfType<GraphQLOperationDefinition>().Single();
            var data = new JObject();
            // Each selection is cast to GraphQLField, so a fragment spread or inline fragment,
            // which GraphQL allows, throws InvalidCastException. The reply key is the field name
            // even when an alias is given, unlike GraphQL, so two aliased uses of one root field
            // overwrite each other. @include and @skip directives are not read.
            foreach (GraphQLField f in op.SelectionSet.Selections)
            {
                string name = f.Name.StringValue;
                Put(data, name, op.Operation == OperationType.Mutation ? Mutate(f)
                    : name == "getCurrentUserCl" ? Fetch("USER_CL", name, f, "ISN_LCLASSIF = @p0", new List<object> { _user })
                    : Fetch(TableOf(name), name, f, "1 = 1", new List<object>()));
            }
            return data;
        }

        private static string TableOf(string root)
        {
            if (Tables.TryGetValue(root, out string table))
                return table;
            string name = Regex.Replace(Regex.Replace(root, "^get(?=[A-Z])", ""), "(Pg|Cr)$", "");
            return Regex.Replace(Snake(name), "S$", "");
        }

        private static string Snake(string name) => Regex.Replace(name, "(?<=[a-z0-9])([A-Z])", "_$1").ToUpperInvariant();

        // Rows of table for field f under the condition where: one object, a list or a page.
        private JToken Fetch(string table, string name, GraphQLField f, string where, List<object> values)
        {
            string order = "", limit = "";
            foreach (GraphQLArgument arg in f.Arguments?.Items ?? new List<GraphQLArgument>())
            {
                string argName = arg.Name.StringValue;
                if (argName == "filter")
                    where += " AND " + Condition((GraphQLObjectValue)arg.Value, values);
                else if (argName == "orderby")
                    order = " ORDER BY " + string.Join(", ", ((GraphQLObjectValue)arg.Value).Fields.Select(o =>
                        Snake(o.Name.StringValue) + (((GraphQLEnumValue)o.Value).Name.StringValue == "Desc" ? " DESC" : " ASC")));
                else if (argName == "first")
                    limit = " LIMIT " + Convert.ToInt32(Scalar(arg.Value));
                else if (table == "DN_PERSON")
                {
                    // The citizen search: the name starts with the text; the classifier options are not read.
                    if (argName == "classifName")
                        where += " AND CLASSIF_NAME LIKE CONCAT(@p" + Add(values, Scalar(arg.Value)) + ", '%')";
                }
                else
                    where += " AND " + Snake(argName) + " = @p" + Add(values, Scalar(arg.Value));
            }
            string sql = "SELECT * FROM " + table + " WHERE " + where + order;
            bool page = Regex.IsMatch(name, "(Pg|Cr)$") || table == "DN_PERSON" && !Links.ContainsKey("DN_PERSON." + name);
            if (!page && !ListRoots.Contains(name) && !name.EndsWith("s"))
            {
                var row = _db.Select(sql + " LIMIT 1", values.ToArray()).FirstOrDefault();
                return row == null ? null : Object(table, row, f.SelectionSet);
            }
            if (!page)
                return new JArray(_db.Select(sql + limit, values.ToArray()).Select(r => Object(table, r, f.SelectionSet)));
            var result = new JObject();
            foreach (GraphQLField pf in f.SelectionSet.Selections)
            {
                string pn = pf.Name.StringValue;
                if (pn == "items")
                    result[pn] = new JArray(_db.Select(sql + limit, values.ToArray()).Select(r => Object(table, r, pf.SelectionSet)));
                else if (pn == "totalCount" || pn == "resultCount")
                    result[pn] = Convert.ToInt32(_db.Select("SELECT COUNT(*) AS N FROM " + table + " WHERE " + where, values.ToArray())[0]["N"]);
                else
                    throw new Exception("Поле " + pn + " не найдено.");
            }
            return result;
        }

        private JObject Object(string table, Dictionary<string, object> row, GraphQLSelectionSet set)
        {
            var o = new JObject();
            // Nested selections have the same limits as the root ones. __typename, which a GraphQL
            // server answers with the type's name, is looked up here as a column and so left out.
            foreach (GraphQLField f in set.Selections)
            {
                string name = f.Name.StringValue;
                if (f.SelectionSet != null)
                {
                    if (!Links.TryGetValue(table + "." + name, out string[] link))
                        throw new Exception("Поле " + name + " не найдено.");
                    var pairs = link[1].Split(',').Select(p => p.Split('=')).ToList();
                    var values = pairs.Select(p => row[p[1]]).ToList();
                    Put(o, name, Fetch(link[0], name, f, string.Join(" AND ", pairs.Select((p, i) => p[0] + " = @p" + i)), values));
                    continue;
                }
                // Attribute values are columns named as the attribute; a file's download handle is its ISN.
                string col = table == "AR_RC_VALUE" ? name : table == "REF_FILE" && name == "contents" ? "ISN_REF_FILE" : Snake(name);
                row.TryGetValue(col, out object value);
                if (col == "RC_TYPE" && value != null)
                    value = RcTypes[Convert.ToInt32(value)];
                Put(o, name, value == null ? null : new JValue(value));
            }
            return o;
        }

        private static void Put(JObject o, string name, JToken value)
        {
            if (value != null)
                o[name] = value;
        }

        private string Condition(GraphQLObjectValue filter, List<object> values)
        {
            var parts = new List<string>();
            foreach (GraphQLObjectField field in filter.Fields)
            {
                string name = field.Name.StringValue;
                if (name == "and" || name == "or")
                {
                    var items = ((GraphQLListValue)field.Value).Values.Select(v => Condition((GraphQLObjectValue)v, values));
                    parts.Add("(" + string.Join(name == "and" ? " AND " : " OR ", items) + ")");
                    continue;
                }
                foreach (GraphQLObjectField op in ((GraphQLObjectValue)field.Value).Fields)
                {
                    object value = Scalar(((GraphQLObjectValue)op.Value).Field("value").Value);
                    string opName = op.Name.StringValue;
                    if (opName != "equal" && opName != "notEqual")
                        throw new Exception("Условие " + opName + " не поддерживается.");
                    bool eq = opName == "equal";
                    parts.Add(Snake(name) + (value == null ? (eq ? " IS NULL" : " IS NOT NULL") : (eq ? " = @p" : " <> @p") + Add(values, value)));
                }
            }
            return string.Join(" AND ", parts);
        }

        private static int Add(List<object> values, object value)
        {
            values.Add(value);
            return values.Count - 1;
        }

        /// <summary>
        /// A variable reference such as $isn, a list or an object reaches the default branch and
        /// throws, so values must be written inline, though GraphQL accepts variables wherever a
        /// value goes.
        /// </summary>
        private static object Scalar(GraphQLValue value)
        {
            switch (value)
            {
                case GraphQLIntValue i: return long.Parse(i.Value.ToString());
                case GraphQLFloatValue d: return double.Parse(d.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                case GraphQLStringValue s: return s.Value.ToString();
                case GraphQLBooleanValue b: return b.BoolValue;
                case GraphQLEnumValue e: return e.Name.StringValue;
                case GraphQLNullValue _: return null;
                default: throw new Exception("Значение " + value.Kind + " не поддерживается.");
            }
        }

        private JObject Mutate(GraphQLField f)
        {
            string name = f.Name.StringValue;
            var input = (GraphQLObjectValue)f.Arguments.ValueFor("input");
            var data = (GraphQLObjectValue)input.Field("data").Value;
            string message = null;
            if (name != "updateDocRc" && name != "createRefLink")
                throw new Exception("Операция " + name + " не найдена.");
            try
            {
                if (name == "updateDocRc")
                    message = UpdateDocRc(data);
                else
                    _db.Execute("INSERT INTO REF_LINK (ISN_REF_DOC, ISN_LINKED_DOC, ISN_CLLINK) VALUES (@p0, @p1, @p2)",
                        Scalar(data.Field("isnRefDoc").Value), Scalar(data.Field("isnLinkedDoc").Value), Scalar(data.Field("isnCllink").Value));
            }
            catch (MySqlConnector.MySqlException ex)
            {
                // The database's refusal (a value of the wrong type, say) is the mutation's message.
                message = ex.Message;
            }
            var result = new JObject();
            foreach (GraphQLField rf in f.SelectionSet.Selections)
            {
                string rn = rf.Name.StringValue;
                Put(result, rn, rn == "success" ? message == null
                    : message != null && rn == "message" ? message
                    : message != null && rn == "messageCode" ? "ERROR"
                    : rn == "clientMutationId" ? Convert.ToString(Scalar(input.Field("clientMutationId").Value))
                    : null);
            }
            return result;
        }

        // Sets additional attribute values and adds files to a card; the refusal's text, or null when done.
        private string UpdateDocRc(GraphQLObjectValue data)
        {
            object isnDoc = Scalar(data.Field("isnDoc").Value);
            if (_db.Select("SELECT 1 FROM DOC_RC WHERE ISN_DOC = @p0", isnDoc).Count == 0)
                return "РК не найдена: " + isnDoc;
            var ar = (data.Field("arRcValue")?.Value as GraphQLObjectValue)?.Field("updateArRcValue")?.Value as GraphQLObjectValue;
            if (ar != null)
            {
                HashSet<string> cols = _db.Columns("AR_RC_VALUE");
                object isnRc = Scalar(ar.Field("isnRc").Value);
                foreach (GraphQLObjectField v in ar.Fields.Where(x => x.Name.StringValue != "isnRc"))
                {
                    string col = v.Name.StringValue;
                    if (!cols.Contains(col))
                        return "Доп. реквизит не найден: " + col;
                    _db.Execute("INSERT IGNORE INTO AR_RC_VALUE (ISN_RC) VALUES (@p0)", isnRc);
                    _db.Execute("UPDATE AR_RC_VALUE SET `" + col + "` = @p0 WHERE ISN_RC = @p1", Scalar(v.Value), isnRc);
                }
            }
            var files = data.Field("refFiles")?.Value as GraphQLListValue;
            foreach (GraphQLObjectValue item in files?.Values ?? new List<GraphQLValue>())
            {
                var file = (GraphQLObjectValue)item.Field("createRefFile").Value;
                string handle = Convert.ToString(Scalar(file.Field("contents").Value));
                if (!_files.TryGetValue(handle, out byte[] bytes))
                    return "Файл " + handle + " не передан.";
                // The client sends no file name apart from the description (the file's name when it gives none).
                string description = Convert.ToString(Scalar(file.Field("description").Value));
                _db.Execute("INSERT INTO REF_FILE (ISN_REF_DOC, KIND_DOC, ORDERNUM, DESCRIPTION, NAME, FILESIZE, INS_DATE, CONTENTS) "
                    + "SELECT ISN_DOC, KIND_DOC, (SELECT IFNULL(MAX(ORDERNUM), 0) + 1 FROM REF_FILE WHERE ISN_REF_DOC = @p0), @p1, @p1, @p2, NOW(), @p3 "
                    + "FROM DOC_RC WHERE ISN_DOC = @p0", isnDoc, description, bytes.Length, bytes);
            }
            return null;
        }
    }
}
