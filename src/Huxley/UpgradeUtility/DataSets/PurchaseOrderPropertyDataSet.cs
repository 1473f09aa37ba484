/*
 * Declares the PurchaseOrderProperty table, whose columns come from
 * SaleAndPurchaseColumns.Property keyed by PurchaseOrderId. The adapter writes nine columns: a
 * type, the order id, a name, and value columns for string, int, decimal, bool, DateTime and
 * binary data. Insert passes them in that order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderPropertyDataSet : DataSet
    {
        public class PurchaseOrderPropertyDataTable : TypedTable<PurchaseOrderPropertyRow>
        {
            /// <summary>
            /// The parent id column name is handed to the shared Property column builder, so the
            /// adapter's column string has to use the same PurchaseOrderId spelling.
            /// </summary>
            public PurchaseOrderPropertyDataTable()
                : base("PurchaseOrderProperty", "RecordID", SaleAndPurchaseColumns.Property("PurchaseOrderId"))
            {
            }
        }

        public class PurchaseOrderPropertyRow : TypedRow
        {
            internal PurchaseOrderPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderPropertyDataSetTableAdapters
{
    public class PurchaseOrderPropertyTableAdapter : TableAdapterBase<PurchaseOrderPropertyDataSet.PurchaseOrderPropertyDataTable>
    {
        /// <summary>
        /// This order fixes the positions Insert uses: type, parent order id, name, then the six
        /// value columns.
        /// </summary>
        public PurchaseOrderPropertyTableAdapter()
            : base("Type,PurchaseOrderId,Name,ValueString,ValueInt,ValueDecimal,ValueBool,ValueDateTime,ValueBinary")
        {
        }

        /// <summary>
        /// Each value column has its own parameter, and all of them are nullable or reference
        /// types. A caller can therefore pass null for any value column it leaves empty.
        /// </summary>
        public int Insert(int type, int purchaseOrderId, string name, string valueString, int? valueInt, decimal? valueDecimal, bool? valueBool,
            DateTime? valueDateTime, byte[] valueBinary) =>
            InsertRow(type, purchaseOrderId, name, valueString, valueInt, valueDecimal, valueBool, valueDateTime, valueBinary);
    }
}
