/*
 * Declares the SaleOrderProperty table from the shared property column set, with its parent column
 * named SaleOrderId. Its adapter inserts a named property that can carry a value in any of several
 * typed value columns.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleOrderPropertyDataSet : DataSet
    {
        public class SaleOrderPropertyDataTable : TypedTable<SaleOrderPropertyRow>
        {
            public SaleOrderPropertyDataTable()
                : base("SaleOrderProperty", "RecordID", SaleAndPurchaseColumns.Property("SaleOrderId"))
            {
            }
        }

        public class SaleOrderPropertyRow : TypedRow
        {
            internal SaleOrderPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderPropertyDataSetTableAdapters
{
    public class SaleOrderPropertyTableAdapter : TableAdapterBase<SaleOrderPropertyDataSet.SaleOrderPropertyDataTable>
    {
        /// <summary>
        /// Nine names, in the order Insert passes them; SaleOrderId is the parent column given to
        /// Property above.
        /// </summary>
        public SaleOrderPropertyTableAdapter()
            : base("Type,SaleOrderId,Name,ValueString,ValueInt,ValueDecimal,ValueBool,ValueDateTime,ValueBinary")
        {
        }

        /// <summary>
        /// type and saleOrderId are the only parameters that cannot be null. Every value parameter,
        /// from valueString to valueBinary, accepts null.
        /// </summary>
        public int Insert(int type, int saleOrderId, string name, string valueString, int? valueInt, decimal? valueDecimal, bool? valueBool,
            DateTime? valueDateTime, byte[] valueBinary) =>
            InsertRow(type, saleOrderId, name, valueString, valueInt, valueDecimal, valueBool, valueDateTime, valueBinary);
    }
}
