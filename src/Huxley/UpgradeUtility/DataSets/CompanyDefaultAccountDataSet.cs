/*
 * Maps default-account slots, keyed by AccountIndex, to account record IDs with a NeedsDefault
 * flag. The typed row reads the index and the account ID and tests whether the ID is absent. The
 * adapter inserts a slot together with its index.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CompanyDefaultAccountDataSet : DataSet
    {
        public class CompanyDefaultAccountDataTable : TypedTable<CompanyDefaultAccountRow>
        {
            public CompanyDefaultAccountDataTable()
                : base("CompanyDefaultAccount", "AccountIndex", "AccountIndex", typeof(int), "AccountRecordID", typeof(int), "NeedsDefault", typeof(bool))
            {
            }
        }

        public class CompanyDefaultAccountRow : TypedRow
        {
            internal CompanyDefaultAccountRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int AccountIndex => Get<int>("AccountIndex");
            public int AccountRecordID => Get<int>("AccountRecordID");
            /// <summary>
            /// Test this before reading AccountRecordID, since Insert takes that value as int? and
            /// so accepts null for it.
            /// </summary>
            public bool IsAccountRecordIDNull() => IsNull("AccountRecordID");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyDefaultAccountDataSetTableAdapters
{
    public class CompanyDefaultAccountTableAdapter : TableAdapterBase<CompanyDefaultAccountDataSet.CompanyDefaultAccountDataTable>
    {
        /// <summary>
        /// For example, Insert(3, null, true) records slot 3 with no account ID and NeedsDefault
        /// set.
        /// </summary>
        public int Insert(int accountIndex, int? accountRecordID, bool needsDefault) =>
            InsertRow(accountIndex, accountRecordID, needsDefault);
    }
}
