// Stand-in for the legacy Premier file reader's field helpers.
using System;
using System.Collections;
using Huxley.VersionIndependent.PrmReader;

namespace VALNEVIK.Huxley.MigrationTool.PrmReader
{
    public static class PrmDataUtility
    {
        /// <summary>The text of a char array: its bytes up to the first NUL.</summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            var end = Array.IndexOf(bytes, (byte)0);
            return PrmFieldTypes.Text.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        /// <summary>The number held in count bits from start, the first bit lowest.</summary>
        public static int IntFromBitArray(BitArray bits, int start, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
            {
                if (bits[start + i])
                {
                    value |= 1 << i;
                }
            }
            return value;
        }

        public static short ShortFromBitArray(BitArray bits, int start, int count)
        {
            return (short)IntFromBitArray(bits, start, count);
        }

        /// <summary>A record pointer as a foreign key: 0 (no record) reads as null.</summary>
        public static int? GetFieldValueAsFK(int? recordPointer)
        {
            return recordPointer > 0 ? recordPointer : null;
        }
    }
}
