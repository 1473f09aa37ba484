/*
 * Defines the CompanyProperty table and an adapter that inserts its rows. The table constructor
 * gets the table name, then RecordID on its own, then pairs of column name and type: Type, Name,
 * and one value column each for string, int, double, bool, DateTime and long. The adapter's column
 * list names every column except RecordID, in table order, and Insert passes its arguments to
 * InsertRow in that same order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CompanyPropertyDataSet : DataSet
    {
        public class CompanyPropertyDataTable : TypedTable<CompanyPropertyRow>
        {
            public CompanyPropertyDataTable()
                : base("CompanyProperty", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "Name", typeof(string), "ValueString", typeof(string),
                    "ValueInt", typeof(int), "ValueDouble", typeof(double), "ValueBool", typeof(bool), "ValueDateTime", typeof(DateTime),
                    "ValueLong", typeof(long))
            {
            }
        }

        public class CompanyPropertyRow : TypedRow
        {
            internal CompanyPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyPropertyDataSetTableAdapters
{
    public class CompanyPropertyTableAdapter : TableAdapterBase<CompanyPropertyDataSet.CompanyPropertyDataTable>
    {
        public CompanyPropertyTableAdapter()
            : base("Type,Name,ValueString,ValueInt,ValueDouble,ValueBool,ValueDateTime,ValueLong")
        {
        }

        /// <summary>
        /// Every value parameter except valueString is nullable, so a caller can give a value for
        /// some value columns and pass null for the rest. The int result is InsertRow's, returned
        /// unchanged.
        /// </summary>
        public int Insert(int type, string name, string valueString, int? valueInt, double? valueDouble, bool? valueBool, DateTime? valueDateTime,
            long? valueLong) =>
            InsertRow(type, name, valueString, valueInt, valueDouble, valueBool, valueDateTime, valueLong);
    }
}
