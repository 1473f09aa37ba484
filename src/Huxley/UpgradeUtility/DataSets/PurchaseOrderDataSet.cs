/*
 * Declares the PurchaseOrder table from the shared SaleAndPurchaseColumns.Event columns, with
 * RecordID as the key column. It has a typed-row factory and an adapter with no members of its
 * own.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderDataSet : DataSet
    {
        public class PurchaseOrderDataTable : TypedTable<PurchaseOrderRow>
        {
            public PurchaseOrderDataTable()
                : base("PurchaseOrder", "RecordID", SaleAndPurchaseColumns.Event)
            {
            }

            /// <summary>
            /// Returns a new typed row from NewTypedRow. The row still has to be added to the table
            /// by the caller.
            /// </summary>
            public PurchaseOrderRow NewPurchaseOrderRow() => NewTypedRow();
        }

        public class PurchaseOrderRow : SaleAndPurchaseEventRow
        {
            internal PurchaseOrderRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderDataSetTableAdapters
{
    /// <summary>
    /// Has no constructor or methods, so it relies entirely on the base adapter for this table
    /// type.
    /// </summary>
    public class PurchaseOrderTableAdapter : TableAdapterBase<PurchaseOrderDataSet.PurchaseOrderDataTable>
    {
    }
}
