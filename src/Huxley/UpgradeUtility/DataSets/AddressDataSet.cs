/*
 * Declares the same Address table as the auto-insert variant but inserts rows with a RecordID
 * chosen by the caller. Insert passes RecordID and the thirteen text columns in the order the
 * table declares them.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AddressDataSet : DataSet
    {
        public class AddressDataTable : TypedTable<AddressRow>
        {
            public AddressDataTable()
                : base("Address", "RecordID", "RecordID", typeof(int), "ProxyName", typeof(string), "Department", typeof(string),
                    "AddressLine1", typeof(string), "AddressLine2", typeof(string), "AddressLine3", typeof(string), "AddressLine4", typeof(string),
                    "City", typeof(string), "State", typeof(string), "PostCode", typeof(string), "Phone", typeof(string), "Fax", typeof(string),
                    "Country", typeof(string), "ABN", typeof(string))
            {
            }
        }

        public class AddressRow : TypedRow
        {
            internal AddressRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AddressDataSetTableAdapters
{
    /// <summary>
    /// Unlike the auto-insert Address adapter, this one passes no column list to its base, and its
    /// Insert follows table order rather than that adapter's order.
    /// </summary>
    public class AddressTableAdapter : TableAdapterBase<AddressDataSet.AddressDataTable>
    {
        /// <summary>
        /// aBN fills the ABN column by position, as it comes last in both the table and the
        /// argument list.
        /// </summary>
        public int Insert(int recordID, string proxyName, string department, string addressLine1, string addressLine2, string addressLine3,
            string addressLine4, string city, string state, string postCode, string phone, string fax, string country, string aBN) =>
            InsertRow(recordID, proxyName, department, addressLine1, addressLine2, addressLine3, addressLine4, city, state, postCode, phone, fax, country, aBN);
    }
}
