// Stand-in for the legacy Premier file reader's field decoding: a column's declared type names
// the CLR type that a field reads as.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Huxley.VersionIndependent.PrmReader
{
    public static class PrmFieldTypes
    {
        /// <summary>The 8-bit encoding of Premier's char arrays.</summary>
        public static readonly Encoding Text = Encoding.GetEncoding(28591);

        /// <summary>
        /// Converts a stored value to the CLR type of its declared type: INT, SHORT, BYTE, DECIMAL,
        /// DOUBLE, CHAR, DATE (DateTime), TEXT (string), BYTES (byte[]) or BITS (BitArray). NULL reads as null.
        /// </summary>
        public static object ToField(object value, string declaredType)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            var inv = CultureInfo.InvariantCulture;
            switch (declaredType.ToUpperInvariant())
            {
                case "INT": return Convert.ToInt32(value, inv);
                case "SHORT": return Convert.ToInt16(value, inv);
                case "BYTE": return Convert.ToByte(value, inv);
                case "DECIMAL": return Convert.ToDecimal(value, inv);
                case "DOUBLE": return Convert.ToDouble(value, inv);
                case "CHAR": return Convert.ToChar(value, inv);
                case "DATE": return value as DateTime? ?? DateTime.Parse(Convert.ToString(value, inv), inv);
                case "TEXT": return value is byte[] bytes ? Text.GetString(bytes) : Convert.ToString(value, inv);
                case "BYTES": return value as byte[] ?? Text.GetBytes(Convert.ToString(value, inv));
                case "BITS": return new BitArray((byte[])value);
                default: throw new ApplicationException("Unknown Premier field type " + declaredType);
            }
        }
    }
}
