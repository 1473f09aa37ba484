// Stand-in for the SQL Server Compact engine over SQLite: value conversions and the SQLite
// functions that carry CONVERT to datetime, DATEPART, DATEADD and NEWID().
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
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private static readonly Regex YearFirst = new(@"^(\d{4})[-/](\d{1,2})[-/](\d{1,2})(?:[ T](\d{1,2}):(\d{1,2})(?::(\d{1,2})(?:\.(\d{1,7}))?)?)?$");

        /// <summary>The type names the stand-in meets, from the lowest SQL Server precedence to the highest.</summary>
        private static readonly string[] Precedence =
        {
            "varbinary", "image", "uniqueidentifier", "nvarchar", "ntext", "text", "bit", "tinyint", "smallint", "int", "bigint",
            "money", "decimal", "numeric", "real", "float", "datetime"
        };

        internal static string Canon(DateTime date) => date.ToString("yyyy-MM-dd HH:mm:ss.fff", Invariant);

        /// <summary>A year-first date (2024/07/01, 2024-07-01 10:00:00.000) or null.</summary>
        internal static DateTime? YearFirstDate(string text)
        {
            var match = YearFirst.Match(text.Trim());
            if (!match.Success)
            {
                return null;
            }
            int Group(int index) => match.Groups[index].Success ? int.Parse(match.Groups[index].Value, Invariant) : 0;
            var date = new DateTime(Group(1), Group(2), Group(3), Group(4), Group(5), Group(6));
            return match.Groups[7].Success ? date.AddTicks((long)(double.Parse("0." + match.Groups[7].Value, Invariant) * TimeSpan.TicksPerSecond)) : date;
        }

        internal static DateTime ParseDate(object value)
        {
            string text = Convert.ToString(value, Invariant);
            return YearFirstDate(text) ?? DateTime.Parse(text, Invariant);
        }

        /// <summary>A parameter value as SQLite stores it.</summary>
        internal static object ToStore(object value) => value switch
        {
            null or DBNull => DBNull.Value,
            bool flag => flag ? 1L : 0L,
            DateTime date => Canon(date),
            Guid guid => guid.ToString(),
            decimal number => (double)number,
            float number => (double)number,
            double or string or byte[] => value,
            char character => character.ToString(),
            IConvertible => Convert.ToInt64(value, Invariant),
            _ => value.ToString()
        };

        /// <summary>Converts a value to the CLR type SQL Server Compact gives; decimals get the scale.</summary>
        internal static object Coerce(object value, Type type, int scale)
        {
            if (value is null or DBNull)
            {
                return DBNull.Value;
            }
            if (type == null || type == typeof(object))
            {
                return value;
            }
            // ToStore writes decimals as doubles, so a value with more significant digits than a
            // double holds comes back altered even after rounding to the scale, unlike SQL Server
            // Compact's exact numeric storage.
            if (type == typeof(decimal))
            {
                decimal number = value is string text ? decimal.Parse(text, NumberStyles.Float, Invariant) : Convert.ToDecimal(value, Invariant);
                return scale < 0 ? number : Math.Round(number, Math.Min(scale, 28)) + new decimal(0, 0, 0, false, (byte)Math.Min(scale, 28));
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(DateTime))
            {
                return value is string ? ParseDate(value) : Convert.ToDateTime(value, Invariant);
            }
            if (type == typeof(Guid))
            {
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(Convert.ToString(value, Invariant));
            }
            if (type == typeof(string))
            {
                return value is DateTime date ? Canon(date) : value is byte[] bytes ? Encoding.Unicode.GetString(bytes) : Convert.ToString(value, Invariant);
            }
            if (type == typeof(byte[]))
            {
                return value is Guid guid ? guid.ToByteArray() : Encoding.Unicode.GetBytes(Convert.ToString(value, Invariant));
            }
            if (type == typeof(bool) && value is string flag)
            {
                return flag == "1" || flag.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ChangeType(value, type, Invariant);
        }

        /// <summary>The type name without its size, lower case: "numeric(19,4)" gives "numeric".</summary>
        internal static string Base(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return "";
            }
            int sizeStart = type.IndexOf('(');
            return (sizeStart < 0 ? type : type.Substring(0, sizeStart)).Trim().ToLowerInvariant();
        }

        /// <summary>The scale of a money or sized numeric type; -1 for others and for a bare "numeric" of an expression.</summary>
        internal static int Scale(string type)
        {
            string baseType = Base(type);
            if (baseType == "money")
            {
                return 4;
            }
            if (baseType != "numeric" && baseType != "decimal")
            {
                return -1;
            }
            var match = Regex.Match(type, @"\(\s*\d+\s*(?:,\s*(\d+)\s*)?\)");
            return !match.Success ? -1 : match.Groups[1].Success ? int.Parse(match.Groups[1].Value, Invariant) : 0;
        }

        internal static Type Clr(string type) => Base(type) switch
        {
            "int" => typeof(int),
            "smallint" => typeof(short),
            "tinyint" => typeof(byte),
            "bigint" => typeof(long),
            "bit" => typeof(bool),
            "numeric" or "decimal" or "money" => typeof(decimal),
            "float" => typeof(double),
            "real" => typeof(float),
            "datetime" => typeof(DateTime),
            "nvarchar" or "ntext" or "text" => typeof(string),
            "uniqueidentifier" => typeof(Guid),
            "image" or "varbinary" => typeof(byte[]),
            _ => null
        };

        internal static bool IsText(string type) => Clr(type) == typeof(string);

        /// <summary>The type of higher SQL Server precedence; null stands for unknown.</summary>
        internal static string Merge(string first, string second) =>
            first == null || (second != null && Array.IndexOf(Precedence, Base(second)) > Array.IndexOf(Precedence, Base(first))) ? second : first;
    }

    [SqliteFunction(Name = "ce_date", Arguments = -1, FuncType = FunctionType.Scalar)]
    internal sealed class CeDate : SqliteFunction
    {
        /// <summary>
        /// Only the first argument is read, so a further argument such as CONVERT's style is
        /// ignored here, while SQL Server Compact uses the style to read the text; the result is
        /// the canonical text, not a datetime.
        /// </summary>
        public override object Invoke(object[] arguments) => arguments[0] is DBNull ? DBNull.Value : Values.Canon(Values.ParseDate(arguments[0]));
    }

    [SqliteFunction(Name = "ce_datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal sealed class CeDatePart : SqliteFunction
    {
        public override object Invoke(object[] arguments)
        {
            if (arguments[1] is DBNull)
            {
                return DBNull.Value;
            }
            var date = Values.ParseDate(arguments[1]);
            // Only yyyy and mm are known here; other dateparts that SQL Server Compact accepts,
            // such as dd or hh, throw ArgumentException.
            return arguments[0] switch
            {
                "yyyy" => (long)date.Year,
                "mm" => (long)date.Month,
                _ => throw new ArgumentException("DATEPART " + arguments[0] + " is not supported")
            };
        }
    }

    [SqliteFunction(Name = "ce_dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class CeDateAdd : SqliteFunction
    {
        public override object Invoke(object[] arguments)
        {
            if (arguments[1] is DBNull || arguments[2] is DBNull)
            {
                return DBNull.Value;
            }
            // Only month units are added here, while SQL Server Compact's DATEADD also takes days,
            // years, hours and other parts.
            if (!"mm".Equals(arguments[0]))
            {
                throw new ArgumentException("DATEADD " + arguments[0] + " is not supported");
            }
            return Values.Canon(Values.ParseDate(arguments[2]).AddMonths(Convert.ToInt32(arguments[1], CultureInfo.InvariantCulture)));
        }
    }

    [SqliteFunction(Name = "ce_newid", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal sealed class CeNewId : SqliteFunction
    {
        public override object Invoke(object[] arguments) => Guid.NewGuid().ToString();
    }
}
