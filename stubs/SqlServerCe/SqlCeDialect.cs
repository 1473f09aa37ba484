// Stand-in for the SQL Server Compact engine over SQLite: the dialect translator for queries and
// data changes. A command holds one statement, as SQL Server Compact requires; a ";" that ends it
// is dropped.
// Translated: TOP(n) (to LIMIT), GETDATE(), NEWID(), DATEPART, DATEADD,
// CONVERT(datetime, x, style), CAST(x AS nvarchar(n)), "+" joining strings (to "||", decided by
// the operand types), N'..', DELETE without FROM, parenthesised UNION members, @@IDENTITY (bound
// as a parameter), information_schema.tables/columns, year-first date literals (to the stored
// date text). The types of result columns are worked out from the tables and expressions, so
// values come back as the CLR types SQL Server Compact gives.
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using ColumnInfo = (string Name, string Type);
using TableInfo = (System.Collections.Generic.List<(string Name, string Type)> Columns, string Identity);

namespace System.Data.SqlServerCe
{
    internal enum TokenKind
    {
        Word,
        QuotedName,
        String,
        Number,
        Parameter,
        Operator
    }

    internal sealed class Token(TokenKind kind, string text)
    {
        public TokenKind Kind { get; } = kind;

        public string Text { get; } = text;

        /// <summary>The text sent to SQLite in place of Text; empty leaves the token out.</summary>
        public string Output { get; set; } = text;

        /// <summary>Text sent to SQLite after the token.</summary>
        public string Suffix { get; set; }
    }

    internal sealed class Scope(Scope parent)
    {
        public Scope Parent { get; } = parent;

        public List<(string Alias, string Table, List<ColumnInfo> Columns)> Sources { get; } = new();

        /// <summary>The type of a column of this scope's sources or of an enclosing scope's, or null.</summary>
        public string FindType(string qualifier, string columnName)
        {
            for (var scope = this; scope != null; scope = scope.Parent)
            {
                var column = scope.Sources
                    .Where(source => qualifier == null || Dialect.SameName(qualifier, source.Alias) || Dialect.SameName(qualifier, source.Table))
                    .SelectMany(source => source.Columns ?? new List<ColumnInfo>())
                    .FirstOrDefault(candidate => Dialect.SameName(candidate.Name, columnName));
                if (column.Name != null)
                {
                    return column.Type;
                }
            }
            return null;
        }
    }

    internal sealed partial class Dialect
    {
        private const string IdentityParameterName = "@__ce_identity";

        private static readonly HashSet<string> WordsBeforeExpression = new(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "DISTINCT", "WHERE", "ON", "AND", "OR", "NOT", "WHEN", "THEN", "ELSE", "CASE", "AS", "BY",
            "SET", "VALUES", "IN", "IS", "FROM", "JOIN", "UNION", "ALL", "TOP", "INTO"
        };

        private static readonly HashSet<string> NotAlias = new(StringComparer.OrdinalIgnoreCase)
        {
            "ON", "INNER", "LEFT", "CROSS", "JOIN", "WHERE", "GROUP", "ORDER", "UNION", "END", "NULL", "AND", "OR",
            "NOT", "THEN", "ELSE", "WHEN", "CASE", "FROM", "SELECT", "IS", "IN", "AS", "DISTINCT"
        };

        private static readonly HashSet<string> Comparisons = new() { "=", "<", ">", "<>", "<=", ">=" };

        /// <summary>
        /// Column lists are kept per database file for all connections until Invalidate drops them,
        /// so a table changed by a path that does not call Invalidate keeps its old columns here,
        /// while SQL Server Compact always reads the current schema.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, TableInfo>> TableCache = new();

        private readonly SqlCeConnection _connection;
        private readonly List<Token> _tokens;
        private readonly int _count;
        private readonly int[] _matching;
        private readonly Dictionary<int, List<ColumnInfo>> _selectColumns = new();
        private readonly HashSet<int> _visitedOperators = new();
        private SqlCeParameterCollection _parameters;
        private bool _usesIdentity;

        /// <summary>Takes the tokens of one statement and pairs each "(" with its ")" and each CASE with its END.</summary>
        internal Dialect(SqlCeConnection connection, List<Token> tokens)
        {
            _connection = connection;
            _tokens = tokens;
            _count = tokens.Count;
            _matching = Enumerable.Range(0, _count).ToArray();
            var open = new Stack<int>();
            for (int i = 0; i < _count; i++)
            {
                if (_tokens[i].Text == "(" || IsWord(i, "CASE"))
                {
                    open.Push(i);
                }
                else if ((_tokens[i].Text == ")" || IsWord(i, "END")) && open.Count > 0)
                {
                    int opening = open.Pop();
                    _matching[opening] = i;
                    _matching[i] = opening;
                }
            }
        }

        internal static bool SameName(string first, string second) => string.Equals(first, second, StringComparison.OrdinalIgnoreCase);

        /// <summary>The tokens of a command's text, without the ";" that may end it.</summary>
        internal static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            int position = 0;
            char CharAt(int index) => index < text.Length ? text[index] : '\0';
            while (position < text.Length)
            {
                char current = text[position];
                if (char.IsWhiteSpace(current))
                {
                    position++;
                    continue;
                }
                if (current == '-' && CharAt(position + 1) == '-')
                {
                    while (position < text.Length && text[position] != '\n')
                    {
                        position++;
                    }
                    continue;
                }
                if (current == 'N' && CharAt(position + 1) == '\'')
                {
                    current = text[++position];
                }
                int start = position;
                TokenKind kind;
                if (current == '\'' || current == '[')
                {
                    char close = current == '[' ? ']' : '\'';
                    for (position++; position < text.Length; position++)
                    {
                        if (text[position] == close && CharAt(position + 1) == close)
                        {
                            position++;
                        }
                        else if (text[position] == close)
                        {
                            break;
                        }
                    }
                    position++;
                    kind = current == '[' ? TokenKind.QuotedName : TokenKind.String;
                }
                else if (char.IsDigit(current))
                {
                    while (char.IsDigit(CharAt(position)) || CharAt(position) == '.')
                    {
                        position++;
                    }
                    kind = TokenKind.Number;
                }
                else if (char.IsLetter(current) || current == '_' || current == '@')
                {
                    while (char.IsLetterOrDigit(CharAt(position)) || CharAt(position) == '_' || CharAt(position) == '@')
                    {
                        position++;
                    }
                    kind = current == '@' ? TokenKind.Parameter : TokenKind.Word;
                }
                else
                {
                    string pair = text.Substring(position, Math.Min(2, text.Length - position));
                    position += pair == "<=" || pair == ">=" || pair == "<>" ? 2 : 1;
                    kind = TokenKind.Operator;
                }
                tokens.Add(new Token(kind, text.Substring(start, Math.Min(position, text.Length) - start)));
            }
            while (tokens.Count > 0 && tokens[tokens.Count - 1].Text == ";")
            {
                tokens.RemoveAt(tokens.Count - 1);
            }
            return tokens;
        }

        internal SqlCeDataReader Execute(SqlCeParameterCollection parameters)
        {
            _parameters = parameters;
            try
            {
                switch (UpperText(0))
                {
                    case "SET":
                        SetIdentityInsert();
                        break;
                    case "CREATE" when UpperText(1) == "TABLE":
                        CreateTable();
                        break;
                    case "CREATE":
                        CreateIndex();
                        break;
                    case "DROP":
                        DropTable();
                        break;
                    case "ALTER":
                        AlterTable();
                        break;
                    default:
                        return ExecuteDataStatement();
                }
                return new SqlCeDataReader(-1);
            }
            catch (SqliteException exception)
            {
                throw new SqlCeException(exception.Message, exception);
            }
        }

        private SqlCeDataReader ExecuteDataStatement()
        {
            RewriteTokens();
            List<ColumnInfo> resultColumns = null;
            string identityColumn = null;
            switch (UpperText(0))
            {
                case "INSERT":
                    identityColumn = Insert();
                    break;
                case "UPDATE":
                    Walk(2, _count, ScopeOf(Name(1)));
                    break;
                case "DELETE":
                    int tableIndex = IsWord(1, "FROM") ? 2 : 1;
                    if (tableIndex == 1)
                    {
                        _tokens[0].Output = "DELETE FROM";
                    }
                    Walk(tableIndex + 1, _count, ScopeOf(Name(tableIndex)));
                    break;
                default:
                    resultColumns = Select(0, _count, null);
                    break;
            }
            using (var command = Command(Emit(0, _count)))
            {
                foreach (SqlCeParameter parameter in _parameters)
                {
                    command.Parameters.Add(new SqliteParameter("@" + parameter.ParameterName.TrimStart('@'), Values.ToStore(parameter.Value)));
                }
                if (_usesIdentity)
                {
                    command.Parameters.Add(new SqliteParameter(IdentityParameterName, _connection.LastIdentity ?? DBNull.Value));
                }
                if (resultColumns != null)
                {
                    return ReadAll(command, resultColumns);
                }
                int count = command.ExecuteNonQuery();
                if (identityColumn != null && count > 0)
                {
                    _connection.LastIdentity = QueryScalar($"SELECT {Quote(identityColumn)} FROM {Quote(Name(2))} WHERE rowid = last_insert_rowid()");
                }
                return new SqlCeDataReader(count);
            }
        }

        private static SqlCeDataReader ReadAll(SqliteCommand command, List<ColumnInfo> resultColumns)
        {
            using (var reader = command.ExecuteReader())
            {
                int fieldCount = reader.FieldCount;
                var names = new string[fieldCount];
                var types = new Type[fieldCount];
                var scales = new int[fieldCount];
                for (int i = 0; i < fieldCount; i++)
                {
                    names[i] = reader.GetName(i);
                    string type = (resultColumns.Count == fieldCount ? resultColumns[i].Type : null) ?? reader.GetDataTypeName(i);
                    types[i] = Values.Clr(type);
                    scales[i] = Values.Scale(type);
                }
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[fieldCount];
                    for (int i = 0; i < fieldCount; i++)
                    {
                        object value;
                        try
                        {
                            value = reader.GetValue(i);
                        }
                        catch (FormatException)
                        {
                            value = reader.GetString(i);
                        }
                        row[i] = Values.Coerce(value, types[i], scales[i]);
                    }
                    rows.Add(row);
                }
                for (int i = 0; i < fieldCount; i++)
                {
                    // When a column's type cannot be worked out, the reader reports the type of
                    // the first non-NULL value in that column, or object when all values are NULL
                    // or there are no rows, while SQL Server Compact reports the column's own
                    // type.
                    types[i] = types[i] ?? rows.Select(row => row[i]).FirstOrDefault(value => !(value is DBNull))?.GetType() ?? typeof(object);
                }
                return new SqlCeDataReader(names, types, rows, -1);
            }
        }

        /// <summary>
        /// Refuses an identity value in the column list unless IDENTITY_INSERT is on for the table;
        /// returns the table's identity column, or null.
        /// </summary>
        private string Insert()
        {
            string table = Name(2);
            var columnList = NameList(3);
            var info = TableInformation(table);
            if (info.Identity != null && !_connection.IdentityInsert.Contains(table) && columnList.Contains(info.Identity, StringComparer.OrdinalIgnoreCase))
            {
                throw new SqlCeException($"The column cannot be modified. [ Column name = {info.Identity} ]");
            }
            Walk(3, _count, null);
            return info.Identity;
        }

        /// <summary>Rewrites that need no context: date literals, @@IDENTITY, functions, information_schema.</summary>
        private void RewriteTokens()
        {
            for (int i = 0; i < _count; i++)
            {
                var token = _tokens[i];
                if (token.Kind == TokenKind.String)
                {
                    var date = Values.YearFirstDate(token.Text.Substring(1, token.Text.Length - 2));
                    if (date != null)
                    {
                        token.Output = "'" + Values.Canon(date.Value) + "'";
                    }
                }
                else if (SameName(token.Text, "@@IDENTITY"))
                {
                    token.Output = IdentityParameterName;
                    _usesIdentity = true;
                }
                else if (token.Kind == TokenKind.Word && i + 1 < _count && _tokens[i + 1].Text == "(")
                {
                    RewriteFunction(i);
                }
                else if (IsWord(i, "information_schema"))
                {
                    token.Output = "";
                    _tokens[i + 1].Output = "";
                    _tokens[i + 2].Output = "__ce_" + _tokens[i + 2].Text.ToLowerInvariant();
                }
            }
        }

        private void RewriteFunction(int nameIndex)
        {
            int open = nameIndex + 1;
            int close = _matching[open];
            var function = _tokens[nameIndex];
            switch (UpperText(nameIndex))
            {
                case "GETDATE":
                    function.Output = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
                    Blank(open, close + 1);
                    break;
                case "NEWID":
                    function.Output = "ce_newid";
                    break;
                case "DATEPART":
                case "DATEADD":
                    function.Output = "ce_" + function.Text.ToLowerInvariant();
                    _tokens[open + 1].Output = "'" + _tokens[open + 1].Text.ToLowerInvariant() + "'";
                    break;
                // Every CONVERT becomes ce_date and FunctionType types it as datetime, whatever
                // its first argument names, while SQL Server Compact converts to the type named
                // there, such as nvarchar.
                case "CONVERT":
                    // CONVERT(datetime, x, style) becomes ce_date(x, style).
                    function.Output = "ce_date";
                    Blank(open + 1, open + 3);
                    break;
                case "CAST":
                    int asIndex = FindWord(open + 1, close, "AS");
                    Blank(asIndex + 1, close);
                    // The CAST itself runs in SQLite, which turns text that is not a number into 0
                    // when it is cast to a numeric type, while SQL Server Compact raises a
                    // conversion error.
                    _tokens[asIndex + 1].Output = LowerText(asIndex + 1, close);
                    break;
            }
        }

        private bool QueryStart(int index) =>
            index < _count && (IsWord(index, "SELECT") || (_tokens[index].Text == "(" && QueryStart(index + 1)));

        /// <summary>A SELECT, possibly a UNION of several, in [start, end); returns its result columns.</summary>
        private List<ColumnInfo> Select(int start, int end, Scope parent)
        {
            if (_selectColumns.TryGetValue(start, out var known))
            {
                return known;
            }
            var memberEnds = TopLevel(start, end).Where(i => IsWord(i, "UNION")).ToList();
            memberEnds.Add(end);
            List<ColumnInfo> result = null;
            int memberStart = start;
            foreach (int memberEnd in memberEnds)
            {
                var columns = SelectMember(memberStart, memberEnd, parent);
                if (result == null)
                {
                    result = columns;
                }
                else if (result.Count == columns.Count)
                {
                    result = result.Select((column, i) => (column.Name, Values.Merge(column.Type, columns[i].Type))).ToList();
                }
                memberStart = IsWord(memberEnd + 1, "ALL") ? memberEnd + 2 : memberEnd + 1;
            }
            _selectColumns[start] = result;
            return result;
        }

        private List<ColumnInfo> SelectMember(int start, int end, Scope parent)
        {
            if (_tokens[start].Text == "(" && _matching[start] == end - 1)
            {
                _tokens[start].Output = "";
                _tokens[end - 1].Output = "";
                return Select(start + 1, end - 1, parent);
            }
            int itemsStart = IsWord(start + 1, "DISTINCT") ? start + 2 : start + 1;
            if (IsWord(itemsStart, "TOP"))
            {
                int topEnd = _matching[itemsStart + 1] + 1;
                _tokens[end - 1].Suffix += " LIMIT " + LowerText(itemsStart + 2, topEnd - 1);
                Blank(itemsStart, topEnd);
                itemsStart = topEnd;
            }
            int from = FindWord(itemsStart, end, "FROM");
            int clauses = FindWord(itemsStart, end, "WHERE", "GROUP", "ORDER");
            var scope = new Scope(parent);
            if (from < end)
            {
                AddSources(from + 1, clauses, scope, parent);
            }
            Walk(itemsStart, end, scope);
            var columns = new List<ColumnInfo>();
            foreach (var (itemStart, itemEnd) in SplitOnCommas(itemsStart, Math.Min(from, clauses)))
            {
                AddSelectItem(itemStart, itemEnd, scope, columns);
            }
            return columns;
        }

        /// <summary>Adds the tables and derived tables of a FROM clause in [start, end) to the scope.</summary>
        private void AddSources(int start, int end, Scope scope, Scope parent)
        {
            for (int i = start; i < end; i++)
            {
                string table = null;
                List<ColumnInfo> columns;
                if (_tokens[i].Text == "(")
                {
                    columns = Select(i + 1, _matching[i], parent);
                    i = _matching[i] + 1;
                }
                else
                {
                    table = Name(i);
                    i++;
                    if (i + 1 < end && _tokens[i].Text == ".")
                    {
                        // information_schema.tables or information_schema.columns
                        table = "__ce_" + Name(i + 1);
                        i += 2;
                    }
                    columns = TableInformation(table).Columns;
                }
                if (IsWord(i, "AS"))
                {
                    i++;
                }
                string alias = null;
                if (i < end && IsName(i))
                {
                    alias = Name(i);
                    i++;
                }
                scope.Sources.Add((alias ?? table, table, columns));
                while (i < end && _tokens[i].Text != "," && !IsWord(i, "JOIN"))
                {
                    i = _tokens[i].Text == "(" ? _matching[i] + 1 : i + 1;
                }
            }
        }

        private void AddSelectItem(int start, int end, Scope scope, List<ColumnInfo> columns)
        {
            if (_tokens[end - 1].Text == "*" && (end - start == 1 || end - start == 3))
            {
                string qualifier = end - start == 3 ? Name(start) : null;
                var sources = scope.Sources.Where(source => qualifier == null || SameName(source.Alias, qualifier) || SameName(source.Table, qualifier));
                foreach (var source in qualifier == null ? sources : sources.Take(1))
                {
                    columns.AddRange(source.Columns ?? new List<ColumnInfo>());
                }
                return;
            }
            string alias = null;
            if (end - start >= 3 && IsWord(end - 2, "AS"))
            {
                alias = Name(end - 1);
                end -= 2;
            }
            else if (end - start >= 2 && IsName(end - 1) && EndsValue(end - 2))
            {
                alias = Name(end - 1);
                end--;
            }
            string name = alias ?? (IsName(end - 1) && (end - start == 1 || _tokens[end - 2].Text == ".") ? Name(end - 1) : null);
            columns.Add((name, Type(start, end, scope)));
        }

        /// <summary>Whether the token can end an expression that an alias follows without AS.</summary>
        private bool EndsValue(int index)
        {
            var kind = _tokens[index].Kind;
            return _tokens[index].Text == ")" || kind == TokenKind.String || kind == TokenKind.QuotedName || kind == TokenKind.Number
                || kind == TokenKind.Parameter || IsWord(index, "END") || IsName(index);
        }

        /// <summary>Goes through [start, end): nested queries, and "+" chains that join strings.</summary>
        private void Walk(int start, int end, Scope scope)
        {
            for (int i = start; i < end; i++)
            {
                if (_tokens[i].Text == "(" && QueryStart(i + 1))
                {
                    Select(i + 1, _matching[i], scope);
                    i = _matching[i];
                }
                else if (IsWord(i, "SELECT"))
                {
                    Select(i, end, scope);
                    return;
                }
                else if (_tokens[i].Text == "+" && !_visitedOperators.Contains(i))
                {
                    RewriteConcatenation(i, start, end, scope);
                }
            }
        }

        /// <summary>Turns the "+" of the chain holding the operator at index into "||" when a term is text.</summary>
        private void RewriteConcatenation(int operatorIndex, int start, int end, Scope scope)
        {
            int i = operatorIndex - 1;
            while (i >= start)
            {
                var token = _tokens[i];
                if (token.Text == ")" || IsWord(i, "END"))
                {
                    i = _matching[i] - 1;
                }
                else if (token.Text == "(" || token.Text == ","
                    || (token.Kind == TokenKind.Operator && Comparisons.Contains(token.Text))
                    || (token.Kind == TokenKind.Word && WordsBeforeExpression.Contains(token.Text)))
                {
                    break;
                }
                else
                {
                    i--;
                }
            }
            var terms = AdditiveTerms(i + 1, end);
            // One text term turns every "+" of the chain into "||", so '1' + 1 joins to '11',
            // while SQL Server Compact follows type precedence, converts the text to a number and
            // gives 2.
            bool joinsText = terms.Any(term => Values.IsText(TermType(term.Start, term.End, scope)));
            foreach (int index in terms.Take(terms.Count - 1).Select(term => term.End))
            {
                _visitedOperators.Add(index);
                if (joinsText && _tokens[index].Text == "+")
                {
                    _tokens[index].Output = "||";
                }
            }
        }

        /// <summary>The terms of the "+" / "-" chain that starts at start; each term but the last ends at its operator.</summary>
        private List<(int Start, int End)> AdditiveTerms(int start, int end)
        {
            var terms = new List<(int Start, int End)>();
            int termEnd = start - 1;
            do
            {
                int termStart = termEnd + 1;
                termEnd = Term(termStart, end);
                terms.Add((termStart, termEnd));
            }
            while (termEnd < end && (_tokens[termEnd].Text == "+" || _tokens[termEnd].Text == "-"));
            return terms;
        }

        private int Term(int index, int end)
        {
            index = Factor(index, end);
            while (index < end && IsMultiplicative(_tokens[index].Text))
            {
                index = Factor(index + 1, end);
            }
            return index;
        }

        /// <summary>The index after the factor (or, with Term, the term) that starts at index.</summary>
        private int Factor(int index, int end)
        {
            index = SkipUnary(index, end);
            if (index >= end)
            {
                return index;
            }
            if (_tokens[index].Text == "(" || IsWord(index, "CASE"))
            {
                return _matching[index] + 1;
            }
            if (_tokens[index].Kind == TokenKind.Word && index + 1 < end && _tokens[index + 1].Text == "(")
            {
                return _matching[index + 1] + 1;
            }
            index++;
            while (index + 1 < end && _tokens[index].Text == ".")
            {
                index += 2;
            }
            return index;
        }

        private static bool IsMultiplicative(string text) => text == "*" || text == "/" || text == "%" || text == "&";

        private int SkipUnary(int index, int end)
        {
            while (index < end && (_tokens[index].Text == "-" || _tokens[index].Text == "+"))
            {
                index++;
            }
            return index;
        }

        /// <summary>The SQL Server type of the expression in [start, end), or null when unknown.</summary>
        private string Type(int start, int end, Scope scope)
        {
            if (start >= end)
            {
                return null;
            }
            var terms = AdditiveTerms(start, end);
            if (terms[terms.Count - 1].End != end)
            {
                return null;
            }
            var types = terms.Select(term => TermType(term.Start, term.End, scope)).ToList();
            return terms.Count > 1 && types.Any(Values.IsText) ? "nvarchar" : types.Aggregate((string)null, Values.Merge);
        }

        private string TermType(int start, int end, Scope scope)
        {
            string type = null;
            int factorStart = start;
            while (factorStart < end)
            {
                int factorEnd = Factor(factorStart, end);
                type = Values.Merge(type, FactorType(factorStart, factorEnd, scope));
                factorStart = factorEnd + 1;
            }
            return type;
        }

        private string FactorType(int start, int end, Scope scope)
        {
            start = SkipUnary(start, end);
            if (start >= end)
            {
                return null;
            }
            var token = _tokens[start];
            if (token.Text == "(")
            {
                return QueryStart(start + 1) ? Select(start + 1, _matching[start], scope).FirstOrDefault().Type : Type(start + 1, _matching[start], scope);
            }
            if (IsWord(start, "CASE"))
            {
                return CaseType(start, scope);
            }
            if (token.Kind == TokenKind.Word && start + 1 < end && _tokens[start + 1].Text == "(")
            {
                return FunctionType(start, scope);
            }
            switch (token.Kind)
            {
                case TokenKind.String:
                    return "nvarchar";
                case TokenKind.Number:
                    return token.Text.Contains(".") ? "numeric" : token.Text.Length > 9 ? "bigint" : "int";
                case TokenKind.Parameter:
                    int index = _parameters.IndexOf(token.Text);
                    return SameName(token.Text, "@@IDENTITY") ? "numeric" : index >= 0 ? ((SqlCeParameter)_parameters[index]).TypeName : null;
            }
            if (IsWord(start, "NULL") || scope == null)
            {
                return null;
            }
            if (start + 2 < end && _tokens[start + 1].Text == ".")
            {
                return scope.FindType(Name(start), Name(start + 2));
            }
            return scope.FindType(null, Name(start));
        }

        /// <summary>The type of the THEN and ELSE values of the CASE at caseIndex.</summary>
        private string CaseType(int caseIndex, Scope scope)
        {
            string type = null;
            int valueStart = -1;
            int end = _matching[caseIndex];
            for (int i = caseIndex + 1; i <= end; i++)
            {
                if ((i == end || IsWord(i, "WHEN") || IsWord(i, "ELSE")) && valueStart >= 0)
                {
                    type = Values.Merge(type, Type(valueStart, i, scope));
                    valueStart = -1;
                }
                if (IsWord(i, "THEN") || IsWord(i, "ELSE"))
                {
                    valueStart = i + 1;
                }
                else if (i < end && (_tokens[i].Text == "(" || IsWord(i, "CASE")))
                {
                    i = _matching[i];
                }
            }
            return type;
        }

        private string FunctionType(int nameIndex, Scope scope)
        {
            int open = nameIndex + 1;
            int close = _matching[open];
            var arguments = SplitOnCommas(open + 1, close);
            string ArgumentType(int position) =>
                position < arguments.Count ? Type(arguments[position].Start, arguments[position].End, scope) : null;
            return UpperText(nameIndex) switch
            {
                "COUNT" or "DATEPART" => "int",
                "SUM" or "MAX" => ArgumentType(0),
                "COALESCE" => Enumerable.Range(0, arguments.Count).Select(ArgumentType).Aggregate((string)null, Values.Merge),
                "DATEADD" or "GETDATE" or "CONVERT" => "datetime",
                "NEWID" => "uniqueidentifier",
                "CAST" => LowerText(FindWord(open + 1, close, "AS") + 1, close),
                _ => null
            };
        }

        private Scope ScopeOf(string table)
        {
            var scope = new Scope(null);
            scope.Sources.Add((table, table, TableInformation(table).Columns));
            return scope;
        }

        private bool IsWord(int index, string word) =>
            index >= 0 && index < _count && _tokens[index].Kind == TokenKind.Word && SameName(_tokens[index].Text, word);

        private string UpperText(int index) => _tokens[index].Text.ToUpperInvariant();

        private bool IsName(int index) =>
            _tokens[index].Kind == TokenKind.QuotedName || (_tokens[index].Kind == TokenKind.Word && !NotAlias.Contains(_tokens[index].Text));

        /// <summary>The name at index, without its brackets.</summary>
        private string Name(int index)
        {
            string text = _tokens[index].Text;
            return _tokens[index].Kind == TokenKind.QuotedName ? text.Substring(1, text.Length - 2).Replace("]]", "]") : text;
        }

        /// <summary>The names in the parentheses that open at the index.</summary>
        private List<string> NameList(int open) => SplitOnCommas(open + 1, _matching[open]).Select(range => Name(range.Start)).ToList();

        private static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";

        private void Blank(int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                _tokens[i].Output = "";
            }
        }

        /// <summary>The text of [start, end) run together in lower case, as in "nvarchar(50)".</summary>
        private string LowerText(int start, int end) =>
            string.Concat(_tokens.Skip(start).Take(end - start).Select(token => token.Text)).ToLowerInvariant();

        /// <summary>The SQLite text of [start, end).</summary>
        private string Emit(int start, int end) =>
            string.Concat(_tokens.Skip(start).Take(end - start).Select(token => token.Output + " " + token.Suffix));

        /// <summary>Indexes in [start, end) outside any parentheses or CASE.</summary>
        private IEnumerable<int> TopLevel(int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                yield return i;
                if (_tokens[i].Text == "(" || IsWord(i, "CASE"))
                {
                    i = _matching[i];
                }
            }
        }

        /// <summary>The first top-level index in [start, end) holding one of the words, or end.</summary>
        private int FindWord(int start, int end, params string[] words) =>
            TopLevel(start, end).Where(i => words.Any(word => IsWord(i, word))).DefaultIfEmpty(end).First();

        /// <summary>The ranges of [start, end) between top-level commas.</summary>
        private List<(int Start, int End)> SplitOnCommas(int start, int end)
        {
            var ranges = new List<(int Start, int End)>();
            int rangeStart = start;
            foreach (int comma in TopLevel(start, end).Where(i => _tokens[i].Text == ",").Concat(new[] { end }))
            {
                ranges.Add((rangeStart, comma));
                rangeStart = comma + 1;
            }
            return ranges;
        }

        private SqliteCommand Command(string sql, params object[] arguments)
        {
            var command = new SqliteCommand(sql, _connection.Inner);
            for (int i = 0; i < arguments.Length; i++)
            {
                command.Parameters.Add(new SqliteParameter("@p" + i, arguments[i] ?? DBNull.Value));
            }
            return command;
        }

        private void ExecuteSql(string sql, params object[] arguments)
        {
            using (var command = Command(sql, arguments))
            {
                command.ExecuteNonQuery();
            }
        }

        private object QueryScalar(string sql, params object[] arguments)
        {
            using (var command = Command(sql, arguments))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>A table's columns (declared SQL Server types) and identity column, cached per file; no columns when it is missing.</summary>
        private TableInfo TableInformation(string name)
        {
            Dictionary<string, TableInfo> tables;
            lock (TableCache)
            {
                if (!TableCache.TryGetValue(_connection.FullPath, out tables))
                {
                    tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
                    TableCache[_connection.FullPath] = tables;
                }
                if (tables.TryGetValue(name, out var known))
                {
                    return known;
                }
            }
            var columns = new List<ColumnInfo>();
            using (var command = Command($"PRAGMA table_info({Quote(name)})"))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    columns.Add((reader.GetString(1), Convert.ToString(reader.GetValue(2))));
                }
            }
            TableInfo info = columns.Count == 0 ? default : (columns,
                QueryScalar("SELECT COLUMN_NAME FROM __ce_columns WHERE TABLE_NAME = @p0 AND AUTOINC_INCREMENT IS NOT NULL", name) as string);
            lock (TableCache)
            {
                tables[name] = info;
            }
            return info;
        }

        internal static void Invalidate(string fullPath)
        {
            lock (TableCache)
            {
                TableCache.Remove(fullPath);
            }
        }
    }
}
