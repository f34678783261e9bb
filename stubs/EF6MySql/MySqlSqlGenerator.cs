// Stands in for the SQL Server EF6 provider's SQL generator: writes MariaDB SQL for the command trees
// the project's queries and saves produce (Where/First/FirstOrDefault with comparisons, navigation
// loads, insert with the new identity, update, delete). Every relational node becomes a derived table
// whose columns are the flattened names of its row type ("Extent1.Id" for the Id of join input Extent1).
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using MySqlConnector;

namespace EF6MySql
{
    internal sealed class MySqlSqlGenerator
    {
        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>();
        private bool _constantsAsParameters;
        private int _aliasCount;

        /// <summary>Values of the constants the statement takes as parameters (@p0, @p1, ...).</summary>
        public List<MySqlParameter> Parameters { get; } = new List<MySqlParameter>();

        public string Generate(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree q:
                    return Relation(q.Query);
                case DbInsertCommandTree i:
                    return Insert(i);
                case DbUpdateCommandTree u:
                    _constantsAsParameters = true;
                    _aliases[u.Target.VariableName] = "";
                    // Returning is not read for updates, so computed values are not read back; the
                    // SQL Server generator appends a SELECT of them.
                    return "UPDATE " + Quote(Table(u.Target)) + " SET " + string.Join(", ", u.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Property) + " = " + Scalar(c.Value)))
                        + " WHERE " + Scalar(u.Predicate);
                case DbDeleteCommandTree d:
                    _constantsAsParameters = true;
                    _aliases[d.Target.VariableName] = "";
                    return "DELETE FROM " + Quote(Table(d.Target)) + " WHERE " + Scalar(d.Predicate);
            }
            // Function command trees throw here, unlike the SQL Server generator, which calls the
            // stored procedure.
            throw new NotSupportedException(tree.CommandTreeKind.ToString());
        }

        private string Insert(DbInsertCommandTree tree)
        {
            _constantsAsParameters = true;
            _aliases[tree.Target.VariableName] = "";
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            string table = Quote(Table(tree.Target));
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", clauses.Select(c => Scalar(c.Property)))
                + ") VALUES (" + string.Join(", ", clauses.Select(c => Scalar(c.Value))) + ")";
            if (tree.Returning == null)
                return sql;
            // The row just inserted, found by the identity key it got.
            var keys = ((EntitySet)((DbScanExpression)tree.Target.Expression).Target).ElementType.KeyMembers.Select(k => Quote(k.Name) + " = LAST_INSERT_ID()");
            return sql + "; SELECT " + Select(tree.Returning) + " FROM " + table + " WHERE " + string.Join(" AND ", keys);
        }

        private string Relation(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression s:
                    return "SELECT * FROM " + Quote(Table(s));
                case DbFilterExpression f:
                    return "SELECT * FROM " + From(f.Input) + " WHERE " + Scalar(f.Predicate);
                case DbProjectExpression p:
                    string from = From(p.Input);
                    return "SELECT " + Select(p.Projection) + " FROM " + from;
                case DbLimitExpression l:
                    return "SELECT * FROM (" + Relation(l.Argument) + ") AS " + Quote("T" + ++_aliasCount + "_") + " LIMIT " + Scalar(l.Limit);
                case DbJoinExpression j when j.ExpressionKind == DbExpressionKind.InnerJoin || j.ExpressionKind == DbExpressionKind.LeftOuterJoin:
                    string columns = string.Join(", ", new[] { j.Left, j.Right }.SelectMany(b => Columns(ElementType(b.Expression))
                        .Select(c => Column(b.VariableName, c) + " AS " + Quote(b.VariableName + "." + c))));
                    return "SELECT " + columns + " FROM " + From(j.Left) + (j.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ")
                        + From(j.Right) + " ON " + Scalar(j.JoinCondition);
            }
            // Sort, Skip, GroupBy, Distinct, set operations, cross and full outer joins and other
            // relational nodes throw here; the SQL Server generator translates them.
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        private string From(DbExpressionBinding binding)
        {
            _aliases[binding.VariableName] = binding.VariableName;
            string source = binding.Expression is DbScanExpression s ? Quote(Table(s)) : "(" + Relation(binding.Expression) + ")";
            return source + " AS " + Quote(binding.VariableName);
        }

        /// <summary>The select list of a projection, one column for each primitive member, in member order.</summary>
        private string Select(DbExpression projection)
        {
            var columns = new List<string>();
            SelectColumns((DbNewInstanceExpression)projection, "", columns);
            return string.Join(", ", columns);
        }

        private void SelectColumns(DbNewInstanceExpression n, string prefix, List<string> columns)
        {
            var properties = Properties(n.ResultType);
            for (int i = 0; i < properties.Count; i++)
            {
                if (IsStructural(properties[i].TypeUsage))
                    SelectColumns((DbNewInstanceExpression)n.Arguments[i], prefix + properties[i].Name + ".", columns);
                else
                    columns.Add(Scalar(n.Arguments[i]) + " AS " + Quote(prefix + properties[i].Name));
            }
        }

        private string Scalar(DbExpression e)
        {
            switch (e)
            {
                case DbConstantExpression c:
                    return Constant(c.Value);
                case DbNullExpression _:
                    return "NULL";
                case DbParameterReferenceExpression p:
                    return "@" + p.ParameterName;
                case DbPropertyExpression p:
                    Tuple<string, string> path = Path(p.Instance);
                    return Column(path.Item1, path.Item2 + p.Property.Name);
                case DbComparisonExpression c:
                    return "(" + Scalar(c.Left) + Comparison(c.ExpressionKind) + Scalar(c.Right) + ")";
                case DbAndExpression a:
                    return "(" + Scalar(a.Left) + " AND " + Scalar(a.Right) + ")";
                case DbOrExpression o:
                    return "(" + Scalar(o.Left) + " OR " + Scalar(o.Right) + ")";
                case DbNotExpression n:
                    return "(NOT " + Scalar(n.Argument) + ")";
                case DbIsNullExpression n:
                    return "(" + Scalar(n.Argument) + " IS NULL)";
                case DbCastExpression c:
                    // The target type is dropped; the SQL Server generator writes CAST(... AS
                    // type).
                    return Scalar(c.Argument);
            }
            // Function calls, arithmetic, LIKE, CASE and other scalar nodes throw here, all of
            // which the SQL Server generator supports.
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        private static string Comparison(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return " = ";
                case DbExpressionKind.NotEquals: return " <> ";
                case DbExpressionKind.LessThan: return " < ";
                case DbExpressionKind.LessThanOrEquals: return " <= ";
                case DbExpressionKind.GreaterThan: return " > ";
                default: return " >= ";
            }
        }

        /// <summary>Numbers and flags go in as literals in queries; other values, and all values of a save, as parameters.</summary>
        private string Constant(object value)
        {
            if (!_constantsAsParameters)
            {
                if (value is bool b)
                    return b ? "1" : "0";
                // In queries, strings and dates become parameters here; the SQL Server generator
                // writes them as literals.
                if (value is IConvertible && !(value is string) && !(value is DateTime) && !(value is char))
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            string name = "p" + Parameters.Count;
            Parameters.Add(new MySqlParameter(name, value));
            return "@" + name;
        }

        /// <summary>The table alias and the column prefix a structural expression stands for.</summary>
        private Tuple<string, string> Path(DbExpression e)
        {
            if (e is DbVariableReferenceExpression v)
                return Tuple.Create(_aliases[v.VariableName], "");
            var p = (DbPropertyExpression)e;
            Tuple<string, string> inner = Path(p.Instance);
            return Tuple.Create(inner.Item1, inner.Item2 + p.Property.Name + ".");
        }

        private static IEnumerable<string> Columns(TypeUsage type, string prefix = "")
        {
            foreach (EdmProperty p in Properties(type))
            {
                if (IsStructural(p.TypeUsage))
                {
                    foreach (string c in Columns(p.TypeUsage, prefix + p.Name + "."))
                        yield return c;
                }
                else
                    yield return prefix + p.Name;
            }
        }

        private static IList<EdmProperty> Properties(TypeUsage type) =>
            type.EdmType is RowType r ? r.Properties : (IList<EdmProperty>)((EntityType)type.EdmType).Properties;

        private static bool IsStructural(TypeUsage type) => type.EdmType is RowType || type.EdmType is EntityType;

        private static TypeUsage ElementType(DbExpression collection) => ((CollectionType)collection.ResultType.EdmType).TypeUsage;

        private static string Table(DbScanExpression scan) => ((EntitySet)scan.Target).Table ?? scan.Target.Name;

        private static string Table(DbExpressionBinding target) => Table((DbScanExpression)target.Expression);

        private static string Column(string alias, string name) => (alias.Length == 0 ? "" : Quote(alias) + ".") + Quote(name);

        private static string Quote(string name) => "`" + name.Replace("`", "``") + "`";
    }
}
