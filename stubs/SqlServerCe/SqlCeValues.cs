// Stand-in for the SQL Server Compact engine over SQLite: value conversions and the SQLite
// functions that carry the SQL Server date functions and NEWID().
// Storage: DateTime as text "yyyy-MM-dd HH:mm:ss.fff" (sortable, compared as text), Guid as its
// text, decimal as a SQLite number (read back rounded to the column's scale), bool as 1/0.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class Values
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly Regex YearFirst = new Regex(
            @"^(\d{4})[-/](\d{1,2})[-/](\d{1,2})(?:[ T](\d{1,2}):(\d{1,2})(?::(\d{1,2})(?:\.(\d{1,7}))?)?)?$");

        private static readonly string[] Precedence =
        {
            "rowversion", "timestamp", "varbinary", "binary", "image", "uniqueidentifier", "nchar", "char",
            "nvarchar", "varchar", "ntext", "text", "bit", "tinyint", "smallint", "int", "bigint",
            "smallmoney", "money", "decimal", "numeric", "real", "float", "datetime"
        };

        internal static string Canon(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

        /// <summary>A year-first date (2024/07/01, 2024-07-01T10:00:00.000) or null.</summary>
        internal static DateTime? YearFirstDate(string s)
        {
            var m = YearFirst.Match(s.Trim());
            if (!m.Success)
                return null;
            int G(int i) => m.Groups[i].Success ? int.Parse(m.Groups[i].Value, Inv) : 0;
            var d = new DateTime(G(1), G(2), G(3), G(4), G(5), G(6));
            return m.Groups[7].Success ? d.AddTicks((long)(double.Parse("0." + m.Groups[7].Value, Inv) * TimeSpan.TicksPerSecond)) : d;
        }

        internal static DateTime ParseDate(string s) => YearFirstDate(s) ?? DateTime.Parse(s, Inv);

        /// <summary>A parameter value as SQLite stores it.</summary>
        internal static object ToStore(object v)
        {
            switch (v)
            {
                case null: case DBNull _: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case DateTime d: return Canon(d);
                case Guid g: return g.ToString();
                case decimal m: return (double)m;
                case float f: return (double)f;
                case double _: case string _: case byte[] _: return v;
                case char c: return c.ToString();
                case IConvertible _: return Convert.ToInt64(v, Inv);
                default: return v.ToString();
            }
        }

        /// <summary>Converts a value to the CLR type SQL Server Compact gives; decimals get the scale.</summary>
        internal static object Coerce(object v, Type t, int scale = -1)
        {
            if (v == null || v is DBNull)
                return DBNull.Value;
            if (t == null || t == typeof(object))
                return v;
            if (t == typeof(decimal))
            {
                decimal d = v is string s ? decimal.Parse(s, NumberStyles.Float, Inv) : Convert.ToDecimal(v, Inv);
                return scale < 0 ? d : Math.Round(d, Math.Min(scale, 28)) + new decimal(0, 0, 0, false, (byte)Math.Min(scale, 28));
            }
            if (t.IsInstanceOfType(v))
                return v;
            if (t == typeof(DateTime))
                return v is string ds ? ParseDate(ds) : Convert.ToDateTime(v, Inv);
            if (t == typeof(Guid))
                return v is byte[] gb ? new Guid(gb) : Guid.Parse(Convert.ToString(v, Inv));
            if (t == typeof(string))
                return v is DateTime dt ? Canon(dt) : v is byte[] sb ? Encoding.Unicode.GetString(sb) : Convert.ToString(v, Inv);
            if (t == typeof(byte[]))
                return v is Guid g ? g.ToByteArray() : Encoding.Unicode.GetBytes(Convert.ToString(v, Inv));
            if (t == typeof(bool) && v is string bs)
                return bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase);
            return Convert.ChangeType(v, t, Inv);
        }

        /// <summary>The type name without its size, lower case: "numeric(19,4)" gives "numeric".</summary>
        internal static string Base(string type)
        {
            if (string.IsNullOrEmpty(type))
                return "";
            int p = type.IndexOf('(');
            return (p < 0 ? type : type.Substring(0, p)).Trim().ToLowerInvariant();
        }

        internal static int Scale(string type)
        {
            string b = Base(type);
            if (b == "money" || b == "smallmoney")
                return 4;
            if (b != "numeric" && b != "decimal")
                return -1;
            // A bare "numeric" comes from a literal or an expression: its scale is not known.
            var m = Regex.Match(type, @"\(\s*\d+\s*(?:,\s*(\d+)\s*)?\)");
            return !m.Success ? -1 : m.Groups[1].Success ? int.Parse(m.Groups[1].Value, Inv) : 0;
        }

        internal static Type Clr(string type)
        {
            switch (Base(type))
            {
                case "int": case "integer": return typeof(int);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bigint": return typeof(long);
                case "bit": return typeof(bool);
                case "numeric": case "decimal": case "money": case "smallmoney": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                case "datetime": case "smalldatetime": case "date": return typeof(DateTime);
                case "nvarchar": case "nchar": case "ntext": case "varchar": case "char": case "text": return typeof(string);
                case "uniqueidentifier": return typeof(Guid);
                case "image": case "varbinary": case "binary": case "rowversion": case "timestamp": return typeof(byte[]);
                default: return null;
            }
        }

        internal static bool IsText(string type) => Clr(type) == typeof(string);

        /// <summary>The type of higher SQL Server precedence; null stands for unknown.</summary>
        internal static string Merge(string a, string b)
        {
            if (a == null)
                return b;
            if (b == null)
                return a;
            return Array.IndexOf(Precedence, Base(b)) > Array.IndexOf(Precedence, Base(a)) ? b : a;
        }
    }

    [SqliteFunction(Name = "ce_date", Arguments = -1, FuncType = FunctionType.Scalar)]
    internal sealed class CeDate : SqliteFunction
    {
        public override object Invoke(object[] a) =>
            a[0] is DBNull ? (object)DBNull.Value : Values.Canon(Values.ParseDate(Convert.ToString(a[0], CultureInfo.InvariantCulture)));
    }

    [SqliteFunction(Name = "ce_datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal sealed class CeDatePart : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            if (a[1] is DBNull)
                return DBNull.Value;
            var d = Values.ParseDate(Convert.ToString(a[1], CultureInfo.InvariantCulture));
            switch (Convert.ToString(a[0]))
            {
                case "yyyy": case "yy": case "year": return (long)d.Year;
                case "qq": case "q": case "quarter": return (long)(d.Month + 2) / 3;
                case "mm": case "m": case "month": return (long)d.Month;
                case "dy": case "y": case "dayofyear": return (long)d.DayOfYear;
                case "dd": case "d": case "day": return (long)d.Day;
                case "dw": case "weekday": return (long)d.DayOfWeek + 1;
                case "hh": case "hour": return (long)d.Hour;
                case "mi": case "n": case "minute": return (long)d.Minute;
                case "ss": case "s": case "second": return (long)d.Second;
                case "ms": case "millisecond": return (long)d.Millisecond;
                default: throw new ArgumentException("DATEPART " + a[0] + " is not supported");
            }
        }
    }

    [SqliteFunction(Name = "ce_dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class CeDateAdd : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            if (a[1] is DBNull || a[2] is DBNull)
                return DBNull.Value;
            var d = Values.ParseDate(Convert.ToString(a[2], CultureInfo.InvariantCulture));
            int n = Convert.ToInt32(a[1], CultureInfo.InvariantCulture);
            switch (Convert.ToString(a[0]))
            {
                case "yyyy": case "yy": case "year": d = d.AddYears(n); break;
                case "qq": case "q": case "quarter": d = d.AddMonths(3 * n); break;
                case "mm": case "m": case "month": d = d.AddMonths(n); break;
                case "dy": case "y": case "dd": case "d": case "day": case "dw": case "weekday": d = d.AddDays(n); break;
                case "wk": case "ww": case "week": d = d.AddDays(7 * n); break;
                case "hh": case "hour": d = d.AddHours(n); break;
                case "mi": case "n": case "minute": d = d.AddMinutes(n); break;
                case "ss": case "s": case "second": d = d.AddSeconds(n); break;
                case "ms": case "millisecond": d = d.AddMilliseconds(n); break;
                default: throw new ArgumentException("DATEADD " + a[0] + " is not supported");
            }
            return Values.Canon(d);
        }
    }

    [SqliteFunction(Name = "ce_newid", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal sealed class CeNewId : SqliteFunction
    {
        public override object Invoke(object[] a) => Guid.NewGuid().ToString();
    }
}
