// Stand-in for the SQL Server Compact engine over SQLite: schema statements and identity columns.
// Columns keep their SQL Server Compact type names in SQLite (text and Guid columns get COLLATE
// NOCASE, as SQL Server Compact compares text without case). The table __ce_columns holds
// information_schema.columns, with AUTOINC_SEED/INCREMENT/NEXT for the identity column; a trigger
// gives a row inserted without an identity value the next one. Index names get their table's name
// in front (SQL Server Compact names indexes per table). A foreign key is a set of triggers named
// "fk:<child>:<constraint>:<kind>"; a referenced row can be neither deleted nor given a new key.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace System.Data.SqlServerCe
{
    internal sealed partial class Dialect
    {
        internal const string MetadataScript =
            "CREATE TABLE __ce_columns (TABLE_NAME nvarchar(128) COLLATE NOCASE, COLUMN_NAME nvarchar(128) COLLATE NOCASE, " +
            "ORDINAL_POSITION int, COLUMN_DEFAULT ntext, IS_NULLABLE nvarchar(3), DATA_TYPE nvarchar(128), " +
            "CHARACTER_MAXIMUM_LENGTH int, NUMERIC_PRECISION smallint, NUMERIC_SCALE smallint, " +
            "AUTOINC_SEED bigint, AUTOINC_INCREMENT bigint, AUTOINC_NEXT bigint, PRIMARY KEY (TABLE_NAME, COLUMN_NAME));" +
            "CREATE VIEW __ce_tables AS SELECT name AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master " +
            "WHERE type = 'table' AND name NOT LIKE '\\_\\_ce%' ESCAPE '\\' AND name NOT LIKE 'sqlite%';";

        private sealed class ColumnDefinition
        {
            public string Name { get; set; }

            public string Type { get; set; }

            /// <summary>The default as SQLite text.</summary>
            public string Default { get; set; }

            /// <summary>The default as the statement wrote it, for information_schema.</summary>
            public string DefaultText { get; set; }

            public bool NotNull { get; set; }

            public bool PrimaryKey { get; set; }

            public bool Identity { get; set; }

            public long Seed { get; set; }

            public long Increment { get; set; }
        }

        private static string StringLiteral(string text) => "'" + text.Replace("'", "''") + "'";

        private long NumberAt(int index) => long.Parse(_tokens[index].Text, CultureInfo.InvariantCulture);

        private void SetIdentityInsert()
        {
            string table = Name(2);
            var info = TableInformation(table);
            if (info.Columns == null)
            {
                throw new SqlCeException($"The specified table does not exist. [ {table} ]");
            }
            if (info.Identity == null)
            {
                throw new SqlCeException($"The table does not have an identity column. [ Table name = {table} ]");
            }
            if (IsWord(3, "ON"))
            {
                _connection.IdentityInsert.Add(table);
            }
            else
            {
                _connection.IdentityInsert.Remove(table);
            }
        }

        /// <summary>CREATE TABLE [t] (column definitions[, PRIMARY KEY (columns)]).</summary>
        private void CreateTable()
        {
            string table = Name(2);
            var columns = new List<ColumnDefinition>();
            var primaryKeys = new List<string>();
            foreach (var (elementStart, elementEnd) in SplitOnCommas(4, _matching[3]))
            {
                if (IsWord(elementStart, "PRIMARY"))
                {
                    primaryKeys.Add("PRIMARY KEY (" + string.Join(", ", NameList(elementStart + 2).Select(Quote)) + ")");
                }
                else
                {
                    columns.Add(ReadColumn(elementStart, elementEnd));
                }
            }
            ExecuteSql($"CREATE TABLE {Quote(table)} ({string.Join(", ", columns.Select(ColumnSql).Concat(primaryKeys))})");
            for (int i = 0; i < columns.Count; i++)
            {
                AddMetadata(table, columns[i], i + 1);
            }
            Invalidate(_connection.FullPath);
        }

        /// <summary>Reads "[name] type[(sizes)] [IDENTITY(seed,increment)] [NOT NULL] [DEFAULT value] [PRIMARY KEY]".</summary>
        private ColumnDefinition ReadColumn(int start, int end)
        {
            var column = new ColumnDefinition { Name = Name(start), Type = Name(start + 1).ToLowerInvariant() };
            int i = start + 2;
            if (i < end && _tokens[i].Text == "(")
            {
                column.Type += LowerText(i, _matching[i] + 1);
                i = _matching[i] + 1;
            }
            for (; i < end; i++)
            {
                if (IsWord(i, "IDENTITY"))
                {
                    column.Identity = true;
                    column.Seed = NumberAt(i + 2);
                    column.Increment = NumberAt(i + 4);
                    i = _matching[i + 1];
                }
                else if (IsWord(i, "NOT") && IsWord(i + 1, "NULL"))
                {
                    column.NotNull = true;
                }
                else if (IsWord(i, "DEFAULT"))
                {
                    int valueEnd = Factor(i + 1, end);
                    column.Default = Emit(i + 1, valueEnd);
                    column.DefaultText = string.Join(" ", _tokens.Skip(i + 1).Take(valueEnd - i - 1).Select(token => token.Text));
                    i = valueEnd - 1;
                }
                else if (IsWord(i, "PRIMARY"))
                {
                    column.PrimaryKey = true;
                }
            }
            return column;
        }

        /// <summary>
        /// In SQLite an identity column is left nullable, unlike SQL Server Compact, where it never
        /// holds null, because the AFTER INSERT trigger from AddMetadata fills it only after the
        /// row is in; __ce_columns still reports IS_NULLABLE as NO.
        /// </summary>
        private static string ColumnSql(ColumnDefinition column) =>
            Quote(column.Name) + " " + column.Type
            + (Values.IsText(column.Type) || Values.Base(column.Type) == "uniqueidentifier" ? " COLLATE NOCASE" : "")
            + ((column.NotNull || column.PrimaryKey) && !column.Identity ? " NOT NULL" : "")
            + (column.Default != null ? " DEFAULT (" + column.Default + ")" : "")
            + (column.PrimaryKey ? " PRIMARY KEY" : "");

        private void AddMetadata(string table, ColumnDefinition column, int ordinal)
        {
            string baseType = Values.Base(column.Type);
            var sizes = column.Type.Contains("(") ? column.Type.Substring(column.Type.IndexOf('(') + 1).TrimEnd(')').Split(',') : new string[0];
            int? Size(int position) => position < sizes.Length ? int.Parse(sizes[position], CultureInfo.InvariantCulture) : null;
            object length = baseType switch
            {
                "nvarchar" => Size(0),
                "ntext" => 536870911,
                "image" => 1073741823,
                _ => null
            };
            object precision = baseType switch
            {
                "numeric" => Size(0),
                "money" or "bigint" => 19,
                "int" => 10,
                "smallint" => 5,
                "tinyint" => 3,
                "float" => 53,
                _ => null
            };
            object scale = baseType switch
            {
                "numeric" => Size(1),
                "money" => 4,
                "bigint" or "int" or "smallint" or "tinyint" => 0,
                _ => null
            };
            string nullable = column.NotNull || column.PrimaryKey || column.Identity ? "NO" : "YES";
            object seed = column.Identity ? column.Seed : null;
            object increment = column.Identity ? column.Increment : null;
            ExecuteSql("INSERT INTO __ce_columns VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                table, column.Name, ordinal, column.DefaultText, nullable, baseType, length, precision, scale, seed, increment, seed);
            if (column.Identity)
            {
                string where = $"WHERE TABLE_NAME = {StringLiteral(table)} AND COLUMN_NAME = {StringLiteral(column.Name)}";
                ExecuteSql($"CREATE TRIGGER {Quote("ce_identity:" + table)} AFTER INSERT ON {Quote(table)} WHEN NEW.{Quote(column.Name)} IS NULL BEGIN " +
                           $"UPDATE {Quote(table)} SET {Quote(column.Name)} = (SELECT AUTOINC_NEXT FROM __ce_columns {where}) WHERE rowid = NEW.rowid; " +
                           $"UPDATE __ce_columns SET AUTOINC_NEXT = AUTOINC_NEXT + AUTOINC_INCREMENT {where}; END");
            }
        }

        private void CreateIndex()
        {
            int indexWord = FindWord(0, _count, "INDEX");
            _tokens[indexWord + 1].Output = Quote(Name(indexWord + 3) + "." + Name(indexWord + 1));
            ExecuteSql(Emit(0, _count));
        }

        private void DropTable()
        {
            ExecuteSql("DROP TABLE " + Quote(Name(2)));
            // Foreign keys pointing at this table are not checked here, while SQL Server Compact
            // refuses to drop a table that a foreign key constraint still references.
            ExecuteSql("DELETE FROM __ce_columns WHERE TABLE_NAME = @p0", Name(2));
            Invalidate(_connection.FullPath);
        }

        /// <summary>
        /// ALTER TABLE [t] ALTER COLUMN [c] IDENTITY(seed, increment), which makes the seed the next
        /// identity value, or ALTER TABLE [t] ADD CONSTRAINT [name] FOREIGN KEY ([columns]) REFERENCES [parent] ([columns]).
        /// </summary>
        private void AlterTable()
        {
            string table = Name(2);
            if (IsWord(3, "ALTER"))
            {
                ExecuteSql("UPDATE __ce_columns SET AUTOINC_SEED = @p0, AUTOINC_INCREMENT = @p1, AUTOINC_NEXT = @p0 " +
                           "WHERE TABLE_NAME = @p2 AND COLUMN_NAME = @p3 AND AUTOINC_INCREMENT IS NOT NULL", NumberAt(8), NumberAt(10), table, Name(5));
            }
            else
            {
                int references = _matching[8] + 1;
                // Tokens after the parent column list are not read, so an ON DELETE or ON UPDATE
                // CASCADE clause has no effect here and the triggers always refuse, whereas SQL
                // Server Compact carries out cascading actions.
                AddForeignKey(Name(5), table, NameList(8), Name(references + 1), NameList(references + 2));
            }
        }

        /// <summary>Checks the existing rows, then keeps the constraint with triggers.</summary>
        private void AddForeignKey(string name, string childTable, List<string> childColumns, string parentTable, List<string> parentColumns)
        {
            string child = Quote(childTable);
            string parent = Quote(parentTable);
            string Match(string childRow, string parentRow) =>
                string.Join(" AND ", childColumns.Select((column, i) => $"{childRow}.{Quote(column)} = {parentRow}.{Quote(parentColumns[i])}"));
            string NotNull(string childRow) => string.Join(" AND ", childColumns.Select(column => $"{childRow}.{Quote(column)} IS NOT NULL"));
            string Trigger(string kind) => Quote($"fk:{childTable}:{name}:{kind}");
            string orphan = $"NOT EXISTS (SELECT 1 FROM {parent} WHERE {Match("NEW", parent)})";
            // Only the existing child rows are checked; unlike SQL Server Compact, this stub does
            // not require the parent columns to be a primary key or unique index.
            long orphans = Convert.ToInt64(QueryScalar($"SELECT COUNT(*) FROM {child} c WHERE {NotNull("c")} AND NOT EXISTS " +
                                                       $"(SELECT 1 FROM {parent} p WHERE {Match("c", "p")})"));
            if (orphans > 0)
            {
                throw new SqlCeException($"The constraint cannot be created because existing rows do not match it. [ Foreign key constraint name = {name} ]");
            }
            string insertError = $"SELECT RAISE(ABORT, {StringLiteral($"A foreign key value cannot be inserted because a corresponding primary key value does not exist. [ Foreign key constraint name = {name} ]")});";
            string deleteError = $"SELECT RAISE(ABORT, {StringLiteral($"The primary key value cannot be deleted because references to this key still exist. [ Foreign key constraint name = {name} ]")});";
            string referenced = $"EXISTS (SELECT 1 FROM {child} WHERE {Match(child, "OLD")})";
            string childColumnList = string.Join(", ", childColumns.Select(Quote));
            string parentColumnList = string.Join(", ", parentColumns.Select(Quote));
            string keyChanged = string.Join(" OR ", parentColumns.Select(column => $"OLD.{Quote(column)} IS NOT NEW.{Quote(column)}"));
            ExecuteSql($"CREATE TRIGGER {Trigger("ins")} BEFORE INSERT ON {child} WHEN {NotNull("NEW")} AND {orphan} BEGIN {insertError} END");
            ExecuteSql($"CREATE TRIGGER {Trigger("upd")} BEFORE UPDATE OF {childColumnList} ON {child} WHEN {NotNull("NEW")} AND {orphan} BEGIN {insertError} END");
            ExecuteSql($"CREATE TRIGGER {Trigger("del")} BEFORE DELETE ON {parent} WHEN {referenced} BEGIN {deleteError} END");
            ExecuteSql($"CREATE TRIGGER {Trigger("key")} BEFORE UPDATE OF {parentColumnList} ON {parent} WHEN ({keyChanged}) AND {referenced} BEGIN {deleteError} END");
        }
    }
}
