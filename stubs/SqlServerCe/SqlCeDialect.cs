// Stand-in for the SQL Server Compact engine over SQLite: the dialect translator for queries and
// data changes. A command holds one statement, as SQL Server Compact requires; several statements
// separated by ";" or by "GO" lines are also taken and run in order.
// Translated: TOP (n) / TOP n (to LIMIT), ISNULL, GETDATE(), NEWID(), DATEPART, DATEADD,
// CONVERT(type, x[, style]), CAST(x AS datetime), "+" joining strings (to "||", decided by the
// operand types), N'..', DELETE without FROM, parenthesised UNION members, @@IDENTITY,
// information_schema.tables/columns, year-first date literals (to the stored date text).
// The types of result columns are worked out from the tables and expressions, so values come
// back as the CLR types SQL Server Compact gives.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal sealed class Tok
    {
        public char K;      // w word, q quoted name, s string, n number, p parameter, o operator
        public string T, O, Suffix;
    }

    internal sealed class Col
    {
        public readonly string Name, Type;
        public Col(string name, string type) { Name = name; Type = type; }
    }

    internal sealed class TableInfo
    {
        public List<Col> Columns;
        public string Identity;
    }

    internal sealed class Scope
    {
        public Scope Parent;
        public readonly List<(string Alias, string Table, List<Col> Cols)> Sources = new List<(string, string, List<Col>)>();

        public string Find(string q, string name)
        {
            for (var s = this; s != null; s = s.Parent)
                foreach (var src in s.Sources)
                    if (q == null || Dialect.Eq(q, src.Alias) || Dialect.Eq(q, src.Table))
                        foreach (var c in src.Cols ?? new List<Col>())
                            if (Dialect.Eq(c.Name, name))
                                return c.Type;
            return null;
        }
    }

    internal sealed partial class Dialect
    {
        private static readonly HashSet<string> Delims = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "DISTINCT", "WHERE", "ON", "AND", "OR", "NOT", "WHEN", "THEN", "ELSE", "CASE", "AS", "BY",
            "HAVING", "SET", "VALUES", "IN", "LIKE", "IS", "BETWEEN", "FROM", "JOIN", "UNION", "ALL", "EXISTS", "TOP", "INTO"
        };

        private static readonly HashSet<string> NotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ON", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "JOIN", "WHERE", "GROUP", "ORDER", "HAVING",
            "UNION", "EXCEPT", "INTERSECT", "WITH", "END", "NULL", "AND", "OR", "NOT", "THEN", "ELSE", "WHEN", "CASE",
            "FROM", "SELECT", "IS", "IN", "LIKE", "BETWEEN", "AS", "DISTINCT"
        };

        private static readonly Dictionary<string, Dictionary<string, TableInfo>> Cache =
            new Dictionary<string, Dictionary<string, TableInfo>>(StringComparer.Ordinal);

        private readonly SqlCeConnection _conn;
        private readonly SqlCeTransaction _tx;
        private readonly List<Tok> t;
        private readonly int n;
        private readonly int[] M;
        private readonly Dictionary<int, List<Col>> _memo = new Dictionary<int, List<Col>>();
        private readonly HashSet<int> _done = new HashSet<int>();
        private SqlCeParameterCollection _ps;

        internal Dialect(SqlCeConnection conn, SqlCeTransaction tx, List<Tok> tokens)
        {
            _conn = conn;
            _tx = tx;
            t = tokens;
            n = t.Count;
            M = Enumerable.Range(0, n).ToArray();
            var open = new Stack<int>();
            for (int i = 0; i < n; i++)
            {
                if (t[i].T == "(" || Is(i, "CASE"))
                    open.Push(i);
                else if ((t[i].T == ")" || Is(i, "END")) && open.Count > 0)
                {
                    int o = open.Pop();
                    M[o] = i;
                    M[i] = o;
                }
            }
        }

        internal static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        internal static IEnumerable<List<Tok>> Split(string text)
        {
            foreach (string chunk in Regex.Split(text ?? "", @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                var cur = new List<Tok>();
                foreach (var tok in Lex(chunk))
                {
                    if (tok.T != ";")
                        cur.Add(tok);
                    else if (cur.Count > 0)
                    {
                        yield return cur;
                        cur = new List<Tok>();
                    }
                }
                if (cur.Count > 0)
                    yield return cur;
            }
        }

        private static List<Tok> Lex(string s)
        {
            var r = new List<Tok>();
            int i = 0;
            char At(int k) => k < s.Length ? s[k] : '\0';
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && At(i + 1) == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? s.Length : e + 2; continue; }
                if ((c == 'N' || c == 'n') && At(i + 1) == '\'') c = s[++i];
                int st = i;
                char k;
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    for (i++; i < s.Length; i++)
                        if (s[i] == close && At(i + 1) == close) i++;
                        else if (s[i] == close) break;
                    i++;
                    k = c == '\'' ? 's' : 'q';
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(i + 1))))
                {
                    while (char.IsDigit(At(i)) || At(i) == '.') i++;
                    k = 'n';
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (char.IsLetterOrDigit(At(i)) || "_@#$".IndexOf(At(i)) >= 0) i++;
                    k = c == '@' ? 'p' : 'w';
                }
                else
                {
                    string two = s.Substring(i, Math.Min(2, s.Length - i));
                    i += two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" ? 2 : 1;
                    k = 'o';
                }
                string text = s.Substring(st, Math.Min(i, s.Length) - st);
                r.Add(new Tok { K = k, T = text, O = text });
            }
            return r;
        }

        internal SqlCeDataReader Execute(SqlCeParameterCollection ps)
        {
            _ps = ps;
            try
            {
                switch (Up(0))
                {
                    case "SET": SetIdentityInsert(); return Done(-1);
                    case "CREATE": if (Up(1) == "TABLE") CreateTable(); else CreateIndex(); return Done(-1);
                    case "DROP": Drop(); return Done(-1);
                    case "ALTER": AlterTable(); return Done(-1);
                    default: return Dml(ps);
                }
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        private static SqlCeDataReader Done(int affected) =>
            new SqlCeDataReader(new string[0], new Type[0], new List<object[]>(), affected);

        private SqlCeDataReader Dml(SqlCeParameterCollection ps)
        {
            PassA();
            List<Col> cols = null;
            string idTable = null, idCol = null;
            switch (Up(0))
            {
                case "INSERT": Insert(ref idTable, ref idCol); break;
                case "UPDATE": Walk(2, n, Single(Name(1))); break;
                case "DELETE":
                    int k = Is(1, "FROM") ? 2 : 1;
                    if (k == 1)
                        t[0].O = "DELETE FROM";
                    Walk(k + 1, n, Single(Name(k)));
                    break;
                default:
                    if (QueryStart(0)) cols = Select(0, n, null); else Walk(0, n, null);
                    break;
            }
            using (var cmd = Command(Emit(0, n)))
            {
                foreach (SqlCeParameter p in ps)
                    cmd.Parameters.Add(new SqliteParameter(p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName, p.StoreValue()));
                if (cols != null)
                    return Read(cmd, cols);
                int count = cmd.ExecuteNonQuery();
                if (idTable != null && count > 0)
                    _conn.LastIdentity = Scalar($"SELECT {Q(idCol)} FROM {Q(idTable)} WHERE rowid = last_insert_rowid()");
                return Done(count);
            }
        }

        private static SqlCeDataReader Read(SqliteCommand cmd, List<Col> cols)
        {
            using (var r = cmd.ExecuteReader())
            {
                int f = r.FieldCount;
                var names = new string[f];
                var types = new Type[f];
                var scales = new int[f];
                for (int i = 0; i < f; i++)
                {
                    names[i] = r.GetName(i);
                    string type = (cols.Count == f ? cols[i].Type : null) ?? r.GetDataTypeName(i);
                    types[i] = Values.Clr(type);
                    scales[i] = Values.Scale(type);
                }
                var rows = new List<object[]>();
                while (r.Read())
                {
                    var row = new object[f];
                    for (int i = 0; i < f; i++)
                    {
                        object v;
                        try { v = r.GetValue(i); }
                        catch (FormatException) { v = r.GetString(i); }
                        row[i] = Values.Coerce(v, types[i], scales[i]);
                    }
                    rows.Add(row);
                }
                for (int i = 0; i < f; i++)
                    types[i] = types[i] ?? rows.Select(x => x[i]).FirstOrDefault(v => !(v is DBNull))?.GetType() ?? typeof(object);
                return new SqlCeDataReader(names, types, rows, -1);
            }
        }

        private void Insert(ref string idTable, ref string idCol)
        {
            int k = Is(1, "INTO") ? 2 : 1;
            string table = Name(k);
            int next = k + 1;
            List<string> list = null;
            if (next < n && t[next].T == "(" && !QueryStart(next + 1))
                list = Args(next + 1, M[next]).Select(r => Name(r.Item1)).ToList();
            var info = Table(table);
            if (info?.Identity != null)
            {
                bool on = _conn.IdentityInsert.Contains(table);
                if (!on && list != null && list.Contains(info.Identity, StringComparer.OrdinalIgnoreCase))
                    throw new SqlCeException($"The column cannot be modified. [ Column name = {info.Identity} ]");
                if (!on && list == null)
                    t[k].Suffix = "(" + string.Join(", ", info.Columns.Where(c => !Eq(c.Name, info.Identity)).Select(c => Q(c.Name))) + ")";
                idTable = table;
                idCol = info.Identity;
            }
            Walk(next, n, null);
        }

        /// <summary>Rewrites that need no context.</summary>
        private void PassA()
        {
            for (int i = 0; i < n; i++)
            {
                var x = t[i];
                if (x.K == 's')
                {
                    var d = Values.YearFirstDate(x.T.Substring(1, x.T.Length - 2));
                    if (d != null)
                        x.O = "'" + Values.Canon(d.Value) + "'";
                }
                else if (x.K == 'p' && Eq(x.T, "@@IDENTITY"))
                    x.O = _conn.LastIdentity == null ? "NULL" : Convert.ToString(_conn.LastIdentity, CultureInfo.InvariantCulture);
                else if (x.K == 'w' && i + 1 < n && t[i + 1].T == "(")
                    Function(i);
                else if (Is(i, "information_schema") && i + 2 < n && t[i + 1].T == ".")
                {
                    x.O = t[i + 1].O = "";
                    t[i + 2].O = "__ce_" + t[i + 2].T.ToLowerInvariant();
                }
            }
        }

        private void Function(int i)
        {
            int p = i + 1, c = M[p];
            switch (Up(i))
            {
                case "ISNULL": t[i].O = "IFNULL"; break;
                case "GETDATE": t[i].O = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')"; t[p].O = t[c].O = ""; break;
                case "NEWID": t[i].O = "ce_newid"; break;
                case "DATEPART":
                case "DATEADD":
                    t[i].O = "ce_" + t[i].T.ToLowerInvariant();
                    t[p + 1].O = "'" + t[p + 1].T.ToLowerInvariant() + "'";
                    break;
                case "CONVERT":
                    var args = Args(p + 1, c);
                    string type = Join(args[0].Item1, args[0].Item2);
                    Blank(args[0].Item1, args[1].Item1);
                    if (IsDate(type))
                        t[i].O = "ce_date";
                    else
                    {
                        t[i].O = "CAST";
                        if (args.Count > 2)
                            Blank(args[1].Item2, c);
                        t[args[1].Item2 - 1].Suffix += " AS " + CastType(type);
                    }
                    break;
                case "CAST":
                    int a = Find(p + 1, c, "AS");
                    string to = Join(a + 1, c);
                    if (IsDate(to))
                    {
                        t[i].O = "ce_date";
                        Blank(a, c);
                    }
                    else
                    {
                        Blank(a + 1, c);
                        t[a + 1].O = CastType(to);
                    }
                    break;
            }
        }

        private static bool IsDate(string type) => Values.Clr(type) == typeof(DateTime);

        private static string CastType(string type) => Values.Base(type) == "uniqueidentifier" ? "TEXT" : type;

        private bool QueryStart(int i) => i < n && (Is(i, "SELECT") || (t[i].T == "(" && QueryStart(i + 1)));

        /// <summary>A SELECT, possibly a UNION of several, in [a, b); returns its result columns.</summary>
        private List<Col> Select(int a, int b, Scope parent)
        {
            if (_memo.TryGetValue(a, out var known))
                return known;
            var bounds = Top(a, b).Where(i => Is(i, "UNION") || Is(i, "EXCEPT") || Is(i, "INTERSECT")).ToList();
            bounds.Add(b);
            List<Col> result = null;
            int s = a;
            foreach (int e in bounds)
            {
                var cols = Member(s, e, parent);
                result = result == null ? cols
                    : result.Count != cols.Count ? result : result.Select((c, i) => new Col(c.Name, Values.Merge(c.Type, cols[i].Type))).ToList();
                s = Is(e + 1, "ALL") ? e + 2 : e + 1;
            }
            _memo[a] = result;
            return result;
        }

        private List<Col> Member(int a, int b, Scope parent)
        {
            if (t[a].T == "(" && M[a] == b - 1)
            {
                t[a].O = t[b - 1].O = "";
                return Select(a + 1, b - 1, parent);
            }
            int i = a + 1;
            if (Is(i, "DISTINCT") || Is(i, "ALL"))
                i++;
            if (Is(i, "TOP"))
            {
                int e = t[i + 1].T == "(" ? M[i + 1] + 1 : i + 2;
                t[b - 1].Suffix += " LIMIT " + (t[i + 1].T == "(" ? Join(i + 2, e - 1) : t[i + 1].T);
                Blank(i, e);
                i = e;
            }
            int from = Find(i, b, "FROM");
            var sc = new Scope { Parent = parent };
            if (from >= 0)
                Sources(from + 1, FindOr(from + 1, b, "WHERE", "GROUP", "ORDER", "HAVING"), sc, parent);
            Walk(i, b, sc);
            var cols = new List<Col>();
            int end = from >= 0 ? from : FindOr(i, b, "WHERE", "GROUP", "ORDER", "HAVING");
            foreach (var (s, e) in Args(i, end))
                Item(s, e, sc, cols);
            return cols;
        }

        private void Sources(int a, int b, Scope sc, Scope parent)
        {
            for (int j = a; j < b; j++)
            {
                string table = null;
                List<Col> cols;
                if (t[j].T == "(")
                {
                    cols = QueryStart(j + 1) ? Select(j + 1, M[j], parent) : null;
                    j = M[j] + 1;
                }
                else
                {
                    table = Name(j++);
                    if (j + 1 < b && t[j].T == ".")
                    {
                        table = Eq(table, "information_schema") ? "__ce_" + Name(j + 1) : Name(j + 1);
                        j += 2;
                    }
                    cols = Table(table)?.Columns;
                }
                if (Is(j, "AS"))
                    j++;
                string alias = null;
                if (j < b && (t[j].K == 'q' || (t[j].K == 'w' && !NotAlias.Contains(t[j].T))))
                    alias = Name(j++);
                sc.Sources.Add((alias ?? table, table, cols));
                while (j < b && t[j].T != "," && !Is(j, "JOIN"))
                    j = t[j].T == "(" ? M[j] + 1 : j + 1;
            }
        }

        private void Item(int s, int e, Scope sc, List<Col> cols)
        {
            if (e - s == 1 && t[s].T == "*")
            {
                foreach (var src in sc.Sources)
                    cols.AddRange(src.Cols ?? new List<Col>());
                return;
            }
            if (e - s == 3 && t[e - 1].T == "*")
            {
                string q = Name(s);
                foreach (var src in sc.Sources.Where(x => Eq(x.Alias, q) || Eq(x.Table, q)).Take(1))
                    cols.AddRange(src.Cols ?? new List<Col>());
                return;
            }
            string alias = null;
            if (e - s >= 3 && Is(e - 2, "AS"))
            {
                alias = Name(e - 1);
                e -= 2;
            }
            else if (e - s >= 2 && IsName(e - 1) && (t[e - 2].T == ")" || "sqnp".IndexOf(t[e - 2].K) >= 0 || Is(e - 2, "END") || IsName(e - 2)))
            {
                alias = Name(e - 1);
                e--;
            }
            string name = alias ?? (IsName(e - 1) && (e - s == 1 || t[e - 2].T == ".") ? Name(e - 1) : null);
            cols.Add(new Col(name, Type(s, e, sc)));
        }

        /// <summary>Goes through [a, b): nested queries, and "+" chains that join strings.</summary>
        private void Walk(int a, int b, Scope sc)
        {
            for (int i = a; i < b; i++)
            {
                if (t[i].T == "(" && QueryStart(i + 1))
                {
                    Select(i + 1, M[i], sc);
                    i = M[i];
                }
                else if (Is(i, "SELECT"))
                {
                    Select(i, b, sc);
                    return;
                }
                else if (t[i].T == "+" && !_done.Contains(i))
                    Concat(i, a, b, sc);
            }
        }

        private void Concat(int p, int a, int b, Scope sc)
        {
            int j = p - 1;
            while (j >= a)
            {
                if (t[j].T == ")" || Is(j, "END"))
                    j = M[j] - 1;
                else if (t[j].T == "(" || t[j].T == "," || (t[j].K == 'o' && "=<><=>=!=".Contains(t[j].T)) || (t[j].K == 'w' && Delims.Contains(t[j].T)))
                    break;
                else
                    j--;
            }
            var ops = new List<int>();
            var terms = Chain(j + 1, b, out _, ops);
            bool text = terms.Any(r => Values.IsText(TermType(r.Item1, r.Item2, sc)));
            foreach (int o in ops)
            {
                _done.Add(o);
                if (text && t[o].T == "+")
                    t[o].O = "||";
            }
        }

        private List<(int, int)> Chain(int a, int b, out int end, List<int> ops)
        {
            var terms = new List<(int, int)>();
            for (int k = a; ; )
            {
                int e = Term(k, b);
                terms.Add((k, e));
                if (e < b && (t[e].T == "+" || t[e].T == "-"))
                {
                    ops?.Add(e);
                    k = e + 1;
                }
                else
                {
                    end = e;
                    return terms;
                }
            }
        }

        private static bool MulOp(string s) => s == "*" || s == "/" || s == "%" || s == "&" || s == "|" || s == "^";

        private int Term(int i, int b)
        {
            i = Factor(i, b);
            while (i < b && MulOp(t[i].T))
                i = Factor(i + 1, b);
            return i;
        }

        private int Factor(int i, int b)
        {
            while (i < b && (t[i].T == "-" || t[i].T == "+" || t[i].T == "~"))
                i++;
            if (i >= b)
                return i;
            if (t[i].T == "(" || Is(i, "CASE"))
                return M[i] + 1;
            if (t[i].K == 'w' && i + 1 < b && t[i + 1].T == "(")
                return M[i + 1] + 1;
            for (i++; i + 1 < b && t[i].T == "."; i += 2) { }
            return i;
        }

        /// <summary>The SQL Server type of the expression in [a, b), or null when unknown.</summary>
        private string Type(int a, int b, Scope sc)
        {
            if (a >= b)
                return null;
            var terms = Chain(a, b, out int end, null);
            if (end != b)
                return null;
            var types = terms.Select(r => TermType(r.Item1, r.Item2, sc)).ToList();
            return terms.Count > 1 && types.Any(Values.IsText) ? "nvarchar" : types.Aggregate((string)null, Values.Merge);
        }

        private string TermType(int a, int b, Scope sc)
        {
            string type = null;
            for (int k = a; k < b; )
            {
                int e = Factor(k, b);
                type = Values.Merge(type, FactorType(k, e, sc));
                k = e + 1;
            }
            return type;
        }

        private string FactorType(int a, int b, Scope sc)
        {
            while (a < b && (t[a].T == "-" || t[a].T == "+" || t[a].T == "~"))
                a++;
            if (a >= b)
                return null;
            var x = t[a];
            if (x.T == "(")
                return QueryStart(a + 1) ? Select(a + 1, M[a], sc)?.FirstOrDefault()?.Type : Type(a + 1, M[a], sc);
            if (Is(a, "CASE"))
            {
                string type = null;
                int start = -1, end = M[a];
                for (int j = a + 1; j <= end; j++)
                {
                    if ((j == end || Is(j, "WHEN") || Is(j, "ELSE")) && start >= 0)
                    {
                        type = Values.Merge(type, Type(start, j, sc));
                        start = -1;
                    }
                    if (Is(j, "THEN") || Is(j, "ELSE"))
                        start = j + 1;
                    else if (j < end && (t[j].T == "(" || Is(j, "CASE")))
                        j = M[j];
                }
                return type;
            }
            if (x.K == 'w' && a + 1 < b && t[a + 1].T == "(")
                return FunctionType(a, sc);
            if (x.K == 's')
                return "nvarchar";
            if (x.K == 'n')
                return x.T.Contains(".") ? "numeric" : x.T.Length > 9 ? "bigint" : "int";
            if (x.K == 'p')
                return Eq(x.T, "@@IDENTITY") ? "numeric" : _ps.IndexOf(x.T) is int i && i >= 0 ? ((SqlCeParameter)_ps[i]).TypeName : null;
            if (Is(a, "NULL") || sc == null)
                return null;
            return a + 2 < b && t[a + 1].T == "." ? sc.Find(Name(a), Name(a + 2)) : sc.Find(null, Name(a));
        }

        private string FunctionType(int i, Scope sc)
        {
            int p = i + 1, c = M[p];
            var args = Args(p + 1, c);
            string Arg(int k) => k < args.Count ? Type(args[k].Item1, args[k].Item2, sc) : null;
            switch (Up(i))
            {
                case "COUNT": case "DATEPART": case "DATEDIFF": case "LEN": case "YEAR": case "MONTH": case "DAY": case "CHARINDEX":
                    return "int";
                case "SUM": case "AVG":
                    string b = Values.Base(Arg(0));
                    return b == "tinyint" || b == "smallint" || b == "bit" ? "int" : b == "real" ? "float" : Arg(0);
                case "MIN": case "MAX": case "ABS": case "ROUND": case "FLOOR": case "CEILING": case "ISNULL":
                    return Arg(0);
                case "COALESCE":
                    return Enumerable.Range(0, args.Count).Select(Arg).Aggregate((string)null, Values.Merge);
                case "DATEADD": case "GETDATE":
                    return "datetime";
                case "NEWID":
                    return "uniqueidentifier";
                case "CAST":
                    int a = Find(p + 1, c, "AS");
                    return a < 0 ? null : Join(a + 1, c);
                case "CONVERT":
                    return Join(args[0].Item1, args[0].Item2);
                case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "SUBSTRING": case "REPLACE": case "LEFT": case "RIGHT":
                    return "nvarchar";
                default:
                    return null;
            }
        }

        private Scope Single(string table)
        {
            var sc = new Scope();
            sc.Sources.Add((table, table, Table(table)?.Columns));
            return sc;
        }

        // Token helpers.
        private bool Is(int i, string w) => i >= 0 && i < n && t[i].K == 'w' && Eq(t[i].T, w);

        private string Up(int i) => i < n ? t[i].T.ToUpperInvariant() : "";

        private bool IsName(int i) => t[i].K == 'q' || (t[i].K == 'w' && !NotAlias.Contains(t[i].T));

        private string Name(int i)
        {
            string s = t[i].T;
            return t[i].K == 'q' ? s.Substring(1, s.Length - 2).Replace(s[0] == '[' ? "]]" : "\"\"", s[0] == '[' ? "]" : "\"") : s;
        }

        internal static string Q(string name) => "[" + name.Replace("]", "]]") + "]";

        private void Blank(int a, int b)
        {
            for (int i = a; i < b; i++)
                t[i].O = "";
        }

        private string Join(int a, int b) => string.Concat(t.Skip(a).Take(b - a).Select(x => x.T)).ToLowerInvariant();

        private string Emit(int a, int b)
        {
            var sb = new StringBuilder();
            for (int i = a; i < b; i++)
                sb.Append(t[i].O).Append(' ').Append(t[i].Suffix);
            return sb.ToString();
        }

        /// <summary>Indexes in [a, b) outside any parentheses or CASE.</summary>
        private IEnumerable<int> Top(int a, int b)
        {
            for (int i = a; i < b; i++)
            {
                yield return i;
                if (t[i].T == "(" || Is(i, "CASE"))
                    i = M[i];
            }
        }

        private int Find(int a, int b, params string[] words) =>
            Top(a, b).Where(i => t[i].K == 'w' && words.Any(w => Eq(w, t[i].T))).DefaultIfEmpty(-1).First();

        private int FindOr(int a, int b, params string[] words) => Find(a, b, words) is int i && i >= 0 ? i : b;

        private List<(int, int)> Args(int a, int b)
        {
            var r = new List<(int, int)>();
            int s = a;
            foreach (int i in Top(a, b).Where(i => t[i].T == ",").Concat(new[] { b }))
            {
                r.Add((s, i));
                s = i + 1;
            }
            return r;
        }

        // Running SQLite statements on the connection.
        private SqliteCommand Command(string sql, params object[] args)
        {
            var c = new SqliteCommand(sql, _conn.Inner);
            if (_tx != null)
                c.Transaction = _tx.Inner;
            for (int i = 0; i < args.Length; i++)
                c.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
            return c;
        }

        private int Exec(string sql, params object[] args)
        {
            using (var c = Command(sql, args))
                return c.ExecuteNonQuery();
        }

        private object Scalar(string sql, params object[] args)
        {
            using (var c = Command(sql, args))
                return c.ExecuteScalar();
        }

        private List<object[]> Rows(string sql, params object[] args)
        {
            var list = new List<object[]>();
            using (var c = Command(sql, args))
            using (var r = c.ExecuteReader())
                while (r.Read())
                {
                    var row = new object[r.FieldCount];
                    r.GetValues(row);
                    list.Add(row);
                }
            return list;
        }

        /// <summary>A table's columns (declared SQL Server types) and identity column, cached per file.</summary>
        private TableInfo Table(string name)
        {
            Dictionary<string, TableInfo> cache;
            lock (Cache)
            {
                if (!Cache.TryGetValue(_conn.FullPath, out cache))
                    Cache[_conn.FullPath] = cache = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
                if (cache.TryGetValue(name, out var known))
                    return known;
            }
            var cols = Rows($"PRAGMA table_info({Q(name)})").Select(r => new Col((string)r[1], Convert.ToString(r[2]))).ToList();
            var info = cols.Count == 0 ? null : new TableInfo
            {
                Columns = cols,
                Identity = Scalar("SELECT COLUMN_NAME FROM __ce_columns WHERE TABLE_NAME = @p0 AND AUTOINC_INCREMENT IS NOT NULL", name) as string
            };
            lock (Cache)
                cache[name] = info;
            return info;
        }

        internal static void Invalidate(string fullPath)
        {
            lock (Cache)
                Cache.Remove(fullPath);
        }
    }
}
