/*
 * Describes the PurchaseQuoteProperty table, whose columns come from
 * SaleAndPurchaseColumns.Property with PurchaseQuoteId as the owner column. It pairs the table
 * with an adapter that inserts property rows without a RecordID. Each row has one Value column per
 * value type, and Insert lets the unused ones be null.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseQuotePropertyDataSet : DataSet
    {
        public class PurchaseQuotePropertyDataTable : TypedTable<PurchaseQuotePropertyRow>
        {
            public PurchaseQuotePropertyDataTable()
                : base("PurchaseQuoteProperty", "RecordID", SaleAndPurchaseColumns.Property("PurchaseQuoteId"))
            {
            }
        }

        public class PurchaseQuotePropertyRow : TypedRow
        {
            internal PurchaseQuotePropertyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuotePropertyDataSetTableAdapters
{
    public class PurchaseQuotePropertyTableAdapter : TableAdapterBase<PurchaseQuotePropertyDataSet.PurchaseQuotePropertyDataTable>
    {
        /// <summary>
        /// Written out by hand rather than through SaleAndPurchaseColumns.Names, so it has to match
        /// Property("PurchaseQuoteId") minus RecordID, in the same order.
        /// </summary>
        public PurchaseQuotePropertyTableAdapter()
            : base("Type,PurchaseQuoteId,Name,ValueString,ValueInt,ValueDecimal,ValueBool,ValueDateTime,ValueBinary")
        {
        }

        /// <summary>
        /// Values go to InsertRow in the order of the column list above, with purchaseQuoteId
        /// second, after type.
        /// </summary>
        public int Insert(int type, int purchaseQuoteId, string name, string valueString, int? valueInt, decimal? valueDecimal, bool? valueBool,
            DateTime? valueDateTime, byte[] valueBinary) =>
            InsertRow(type, purchaseQuoteId, name, valueString, valueInt, valueDecimal, valueBool, valueDateTime, valueBinary);
    }
}
