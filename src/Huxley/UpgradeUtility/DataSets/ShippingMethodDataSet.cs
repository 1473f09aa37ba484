/*
 * Maps the ShippingMethod table of RecordID and Description, and inserts methods with a RecordID
 * chosen by the caller.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ShippingMethodDataSet : DataSet
    {
        public class ShippingMethodDataTable : TypedTable<ShippingMethodRow>
        {
            public ShippingMethodDataTable()
                : base("ShippingMethod", "RecordID", "RecordID", typeof(int), "Description", typeof(string))
            {
            }
        }

        public class ShippingMethodRow : TypedRow
        {
            internal ShippingMethodRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ShippingMethodDataSetTableAdapters
{
    public class ShippingMethodTableAdapter : TableAdapterBase<ShippingMethodDataSet.ShippingMethodDataTable>
    {
        /// <summary>
        /// The base gets no column list here, so the caller passes recordID with the description,
        /// unlike the adapters that list columns and leave RecordID out.
        /// </summary>
        public int Insert(int recordID, string description) =>
            InsertRow(recordID, description);
    }
}
