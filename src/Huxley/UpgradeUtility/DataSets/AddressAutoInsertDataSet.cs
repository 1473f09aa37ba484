/*
 * Declares the Address table for inserts that leave RecordID unset. The table declares RecordID
 * and thirteen text columns. The adapter lists those thirteen in its own order, which differs from
 * the table's, and InsertNewRow passes its arguments to InsertIdentity in that list order.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AddressAutoInsertDataSet : DataSet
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

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AddressAutoInsertDataSetTableAdapters
{
    public class AddressTableAdapter : TableAdapterBase<AddressAutoInsertDataSet.AddressDataTable>
    {
        /// <summary>
        /// The list order, not the table order, decides where each value lands. For example, the
        /// sixth value goes to Department and the seventh to ProxyName, matching InsertNewRow's
        /// parameter order.
        /// </summary>
        public AddressTableAdapter()
            : base("AddressLine1,AddressLine2,AddressLine3,City,State,Department,ProxyName,AddressLine4,Phone,Fax,ABN,PostCode,Country")
        {
        }

        /// <summary>
        /// Every value is a string. Reordering these parameters must be matched by reordering the
        /// column list in the constructor.
        /// </summary>
        public int InsertNewRow(string addressLine1, string addressLine2, string addressLine3, string city, string state, string department,
                string proxyName, string addressLine4, string phone, string fax, string abn, string postCode, string country) =>
            InsertIdentity(addressLine1, addressLine2, addressLine3, city, state, department, proxyName, addressLine4, phone, fax, abn, postCode, country);
    }
}
