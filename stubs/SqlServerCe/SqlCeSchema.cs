// Stand-in for the SQL Server Compact engine over SQLite: schema statements and identity columns.
// Columns keep their SQL Server Compact type names in SQLite (text and Guid columns get COLLATE
// NOCASE, as SQL Server Compact compares text without case). The table __ce_columns holds
// information_schema.columns, with AUTOINC_SEED/INCREMENT/NEXT for the identity column; a trigger
// gives a row inserted without an identity value the next one. Index names get their table's name
// in front (SQL Server Compact names indexes per table). A foreign key is a set of triggers named
// "fk:<child>:<constraint>:<kind>".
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

        private sealed class ColumnDef
        {
            public string Name, Type, Default, DefaultText;
            public bool NotNull, Pk, Unique, Identity;
            public long Seed = 1, Increment = 1;
        }

        private sealed class ForeignKey
        {
            public string Name, Child, Parent, OnDelete, OnUpdate;
            public List<string> ChildColumns, ParentColumns;
        }

        private static string S(string s) => "'" + s.Replace("'", "''") + "'";

        private void SetIdentityInsert()
        {
            string table = Name(2);
            var info = Table(table);
            if (info == null)
                throw new SqlCeException($"The specified table does not exist. [ {table} ]");
            if (info.Identity == null)
                throw new SqlCeException($"The table does not have an identity column. [ Table name = {table} ]");
            if (Is(3, "ON"))
                _conn.IdentityInsert.Add(table);
            else
                _conn.IdentityInsert.Remove(table);
        }

        private void CreateTable()
        {
            PassA();
            string table = Name(2);
            int p = 3;
            var columns = new List<ColumnDef>();
            var extra = new List<string>();
            var fks = new List<ForeignKey>();
            foreach (var (s, e) in Args(p + 1, M[p]))
            {
                int i = s;
                string constraint = null;
                if (Is(i, "CONSTRAINT"))
                {
                    constraint = Name(i + 1);
                    i += 2;
                }
                if (Is(i, "PRIMARY") || Is(i, "UNIQUE"))
                {
                    int g = i;
                    while (t[g].T != "(") g++;
                    var cols = Names(g);
                    extra.Add((Is(i, "PRIMARY") ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", cols.Select(Q)) + ")");
                    if (Is(i, "PRIMARY"))
                        columns.Where(c => cols.Contains(c.Name, StringComparer.OrdinalIgnoreCase)).ToList().ForEach(c => c.NotNull = true);
                }
                else if (Is(i, "FOREIGN"))
                    References(M[i + 2] + 1, e, constraint, table, Names(i + 2), fks);
                else if (Is(i, "CHECK"))
                    extra.Add("CHECK " + Emit(i + 1, e));
                else
                    columns.Add(Column(i, e, table, fks));
            }
            Exec($"CREATE TABLE {Q(table)} ({string.Join(", ", columns.Select(Sql).Concat(extra))})");
            for (int k = 0; k < columns.Count; k++)
                AddMetadata(table, columns[k], k + 1);
            Invalidate(_conn.FullPath);
            foreach (var fk in fks)
                AddForeignKey(fk);
        }

        private List<string> Names(int open) => Args(open + 1, M[open]).Select(r => Name(r.Item1)).ToList();

        private ColumnDef Column(int i, int e, string table, List<ForeignKey> fks)
        {
            var d = new ColumnDef { Name = Name(i), Type = Name(i + 1).ToLowerInvariant() };
            int k = i + 2;
            string constraint = null;
            if (k < e && t[k].T == "(")
            {
                d.Type += "(" + string.Join(",", Args(k + 1, M[k]).Select(r => Join(r.Item1, r.Item2))) + ")";
                k = M[k] + 1;
            }
            while (k < e)
            {
                if (Is(k, "IDENTITY"))
                {
                    d.Identity = true;
                    if (t[k + 1].T == "(")
                    {
                        var a = Args(k + 2, M[k + 1]);
                        d.Seed = long.Parse(Join(a[0].Item1, a[0].Item2), CultureInfo.InvariantCulture);
                        d.Increment = long.Parse(Join(a[1].Item1, a[1].Item2), CultureInfo.InvariantCulture);
                        k = M[k + 1];
                    }
                }
                else if (Is(k, "NOT") && Is(k + 1, "NULL"))
                    d.NotNull = true;
                else if (Is(k, "DEFAULT"))
                {
                    int f = Factor(k + 1, e);
                    d.Default = Emit(k + 1, f);
                    d.DefaultText = string.Join(" ", t.Skip(k + 1).Take(f - k - 1).Select(x => x.T));
                    k = f - 1;
                }
                else if (Is(k, "PRIMARY"))
                    d.Pk = true;
                else if (Is(k, "UNIQUE"))
                    d.Unique = true;
                else if (Is(k, "CONSTRAINT"))
                    constraint = Name(++k);
                else if (Is(k, "REFERENCES"))
                    k = References(k, e, constraint, table, new List<string> { d.Name }, fks) - 1;
                else if (t[k].T == "(")
                    k = M[k];
                k++;
            }
            return d;
        }

        private static string Sql(ColumnDef d) =>
            Q(d.Name) + " " + d.Type + (Values.IsText(d.Type) || Values.Base(d.Type) == "uniqueidentifier" ? " COLLATE NOCASE" : "") +
            ((d.NotNull || d.Pk) && !d.Identity ? " NOT NULL" : "") + (d.Default != null ? " DEFAULT (" + d.Default + ")" : "") +
            (d.Pk ? " PRIMARY KEY" : "") + (d.Unique ? " UNIQUE" : "");

        /// <summary>Reads "REFERENCES parent [(columns)] [ON DELETE|UPDATE action]" at k; returns the index after it.</summary>
        private int References(int k, int e, string name, string child, List<string> childColumns, List<ForeignKey> fks)
        {
            var fk = new ForeignKey
            {
                Name = name ?? $"FK_{child}_{Name(k + 1)}_{string.Join("_", childColumns)}",
                Child = child,
                ChildColumns = childColumns,
                Parent = Name(k + 1)
            };
            k += 2;
            if (k < e && t[k].T == "(")
            {
                fk.ParentColumns = Names(k);
                k = M[k] + 1;
            }
            while (Is(k, "ON"))
            {
                bool delete = Is(k + 1, "DELETE");
                string action = Is(k + 2, "SET") || Is(k + 2, "NO") ? Up(k + 2) + " " + Up(k + 3) : Up(k + 2);
                k += action.Contains(" ") ? 4 : 3;
                if (delete) fk.OnDelete = action; else fk.OnUpdate = action;
            }
            fks.Add(fk);
            return k;
        }

        private void AddMetadata(string table, ColumnDef d, int ordinal)
        {
            string b = Values.Base(d.Type);
            var size = d.Type.Contains("(") ? d.Type.Substring(d.Type.IndexOf('(') + 1).TrimEnd(')').Split(',') : new string[0];
            int? Size(int i) => i < size.Length ? int.Parse(size[i], CultureInfo.InvariantCulture) : (int?)null;
            object length = null, precision = null, scale = null;
            switch (b)
            {
                case "nvarchar": case "nchar": case "varbinary": case "binary": length = Size(0); break;
                case "ntext": length = 536870911; break;
                case "image": length = 1073741823; break;
                case "numeric": case "decimal": precision = Size(0) ?? 18; scale = Size(1) ?? 0; break;
                case "money": precision = 19; scale = 4; break;
                case "bigint": precision = 19; scale = 0; break;
                case "int": precision = 10; scale = 0; break;
                case "smallint": precision = 5; scale = 0; break;
                case "tinyint": precision = 3; scale = 0; break;
                case "float": precision = 53; break;
                case "real": precision = 24; break;
            }
            Exec("INSERT INTO __ce_columns VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                table, d.Name, ordinal, d.DefaultText, d.NotNull || d.Pk || d.Identity ? "NO" : "YES", b, length, precision, scale,
                d.Identity ? (object)d.Seed : null, d.Identity ? (object)d.Increment : null, d.Identity ? (object)d.Seed : null);
            if (d.Identity)
            {
                string where = $"WHERE TABLE_NAME = {S(table)} AND COLUMN_NAME = {S(d.Name)}";
                Exec($"CREATE TRIGGER {Q("ce_identity:" + table)} AFTER INSERT ON {Q(table)} WHEN NEW.{Q(d.Name)} IS NULL BEGIN " +
                     $"UPDATE {Q(table)} SET {Q(d.Name)} = (SELECT AUTOINC_NEXT FROM __ce_columns {where}) WHERE rowid = NEW.rowid; " +
                     $"UPDATE __ce_columns SET AUTOINC_NEXT = AUTOINC_NEXT + AUTOINC_INCREMENT {where}; END");
            }
        }

        private void CreateIndex()
        {
            int i = Find(0, n, "INDEX");
            string table = Name(i + 3);
            t[i + 1].O = Q(table + "." + Name(i + 1));
            for (int k = 1; k < i; k++)
                if (Is(k, "CLUSTERED") || Is(k, "NONCLUSTERED"))
                    t[k].O = "";
            Exec(Emit(0, n));
        }

        private void Drop()
        {
            if (Is(1, "INDEX"))
            {
                // DROP INDEX table.name, or DROP INDEX name ON table.
                string index = t[3].T == "." ? Name(2) + "." + Name(4) : Name(4) + "." + Name(2);
                Exec("DROP INDEX " + Q(index));
                return;
            }
            string table = Name(2);
            var triggers = Rows("SELECT name, tbl_name FROM sqlite_master WHERE type = 'trigger' AND name LIKE 'fk:%'")
                .Select(r => (Parts: ((string)r[0]).Split(':'), On: (string)r[1])).ToList();
            foreach (var tr in triggers.Where(x => Eq(x.On, table) && !Eq(x.Parts[1], table)))
                throw new SqlCeException($"The primary key is referenced by a foreign key constraint. [ Foreign key constraint name = {tr.Parts[2]} ]");
            Exec("DROP TABLE " + Q(table));
            foreach (var tr in triggers.Where(x => Eq(x.Parts[1], table) && !Eq(x.On, table)))
                Exec("DROP TRIGGER " + Q(string.Join(":", tr.Parts)));
            Exec("DELETE FROM __ce_columns WHERE TABLE_NAME = @p0", table);
            Invalidate(_conn.FullPath);
        }

        private void AlterTable()
        {
            PassA();
            string table = Name(2);
            int i = 3;
            if (Is(i, "ALTER") && Is(i + 1, "COLUMN") && Is(i + 3, "IDENTITY"))
            {
                // Reseed: the next identity value becomes the seed.
                var a = Args(i + 5, M[i + 4]);
                long seed = long.Parse(Join(a[0].Item1, a[0].Item2), CultureInfo.InvariantCulture);
                long increment = a.Count > 1 ? long.Parse(Join(a[1].Item1, a[1].Item2), CultureInfo.InvariantCulture) : 1;
                if (Exec("UPDATE __ce_columns SET AUTOINC_SEED = @p0, AUTOINC_INCREMENT = @p1, AUTOINC_NEXT = @p0 " +
                         "WHERE TABLE_NAME = @p2 AND COLUMN_NAME = @p3 AND AUTOINC_INCREMENT IS NOT NULL", seed, increment, table, Name(i + 2)) == 0)
                    throw new SqlCeException($"The column is not an identity column. [ Table = {table}, Column = {Name(i + 2)} ]");
                return;
            }
            if (Is(i, "ADD") && Is(i + 1, "CONSTRAINT"))
            {
                string name = Name(i + 2);
                i += 3;
                if (Is(i, "FOREIGN"))
                {
                    var fks = new List<ForeignKey>();
                    References(M[i + 2] + 1, n, name, table, Names(i + 2), fks);
                    AddForeignKey(fks[0]);
                }
                else if (Is(i, "PRIMARY") || Is(i, "UNIQUE"))
                {
                    int g = i;
                    while (t[g].T != "(") g++;
                    Exec($"CREATE UNIQUE INDEX {Q(table + "." + name)} ON {Q(table)} ({string.Join(", ", Names(g).Select(Q))})");
                }
                else
                    throw new SqlCeException("ALTER TABLE ADD CONSTRAINT " + Up(i) + " is not supported by the stand-in.");
                return;
            }
            if (Is(i, "ADD"))
            {
                var d = Column(i + 1, n, table, new List<ForeignKey>());
                Exec($"ALTER TABLE {Q(table)} ADD COLUMN {Sql(d)}");
                int ordinal = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM __ce_columns WHERE TABLE_NAME = @p0", table)) + 1;
                AddMetadata(table, d, ordinal);
                Invalidate(_conn.FullPath);
                return;
            }
            if (Is(i, "DROP") && Is(i + 1, "CONSTRAINT"))
            {
                string name = Name(i + 2);
                foreach (var r in Rows("SELECT name FROM sqlite_master WHERE type = 'trigger' AND name LIKE 'fk:%'"))
                    if (Eq(((string)r[0]).Split(':')[2], name))
                        Exec("DROP TRIGGER " + Q((string)r[0]));
                Exec("DROP INDEX IF EXISTS " + Q(table + "." + name));
                return;
            }
            throw new SqlCeException("This ALTER TABLE statement is not supported by the stand-in.");
        }

        /// <summary>Checks the existing rows, then keeps the constraint with triggers.</summary>
        private void AddForeignKey(ForeignKey fk)
        {
            var cc = fk.ChildColumns;
            var pc = fk.ParentColumns ?? Rows($"PRAGMA table_info({Q(fk.Parent)})")
                .Where(r => Convert.ToInt32(r[5]) > 0).OrderBy(r => Convert.ToInt32(r[5])).Select(r => (string)r[1]).ToList();
            string child = Q(fk.Child), parent = Q(fk.Parent);
            string Match(string c, string p) => string.Join(" AND ", cc.Select((x, k) => $"{c}.{Q(x)} = {p}.{Q(pc[k])}"));
            string NotNull(string c) => string.Join(" AND ", cc.Select(x => $"{c}.{Q(x)} IS NOT NULL"));
            string orphan = $"NOT EXISTS (SELECT 1 FROM {parent} WHERE {Match("NEW", parent)})";
            if (Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM {child} c WHERE {NotNull("c")} AND NOT EXISTS " +
                                       $"(SELECT 1 FROM {parent} p WHERE {Match("c", "p")})")) > 0)
                throw new SqlCeException($"The constraint cannot be created because existing rows do not match it. [ Foreign key constraint name = {fk.Name} ]");
            string Trigger(string kind) => Q($"fk:{fk.Child}:{fk.Name}:{kind}");
            string insertError = $"SELECT RAISE(ABORT, {S($"A foreign key value cannot be inserted because a corresponding primary key value does not exist. [ Foreign key constraint name = {fk.Name} ]")});";
            string deleteError = $"SELECT RAISE(ABORT, {S($"The primary key value cannot be deleted because references to this key still exist. [ Foreign key constraint name = {fk.Name} ]")});";
            string referenced = $"EXISTS (SELECT 1 FROM {child} WHERE {Match(child, "OLD")})";
            string childColumns = string.Join(", ", cc.Select(Q)), parentColumns = string.Join(", ", pc.Select(Q));
            Exec($"CREATE TRIGGER {Trigger("ins")} BEFORE INSERT ON {child} WHEN {NotNull("NEW")} AND {orphan} BEGIN {insertError} END");
            Exec($"CREATE TRIGGER {Trigger("upd")} BEFORE UPDATE OF {childColumns} ON {child} WHEN {NotNull("NEW")} AND {orphan} BEGIN {insertError} END");
            if (fk.OnDelete == "CASCADE")
                Exec($"CREATE TRIGGER {Trigger("del")} AFTER DELETE ON {parent} BEGIN DELETE FROM {child} WHERE {Match(child, "OLD")}; END");
            else if (fk.OnDelete == "SET NULL")
                Exec($"CREATE TRIGGER {Trigger("del")} AFTER DELETE ON {parent} BEGIN UPDATE {child} SET {string.Join(", ", cc.Select(x => Q(x) + " = NULL"))} WHERE {Match(child, "OLD")}; END");
            else
                Exec($"CREATE TRIGGER {Trigger("del")} BEFORE DELETE ON {parent} WHEN {referenced} BEGIN {deleteError} END");
            string changed = string.Join(" OR ", pc.Select(x => $"OLD.{Q(x)} IS NOT NEW.{Q(x)}"));
            if (fk.OnUpdate == "CASCADE")
                Exec($"CREATE TRIGGER {Trigger("key")} AFTER UPDATE OF {parentColumns} ON {parent} BEGIN UPDATE {child} SET " +
                     $"{string.Join(", ", cc.Select((x, k) => $"{Q(x)} = NEW.{Q(pc[k])}"))} WHERE {Match(child, "OLD")}; END");
            else
                Exec($"CREATE TRIGGER {Trigger("key")} BEFORE UPDATE OF {parentColumns} ON {parent} WHEN ({changed}) AND {referenced} BEGIN {deleteError} END");
        }
    }
}
