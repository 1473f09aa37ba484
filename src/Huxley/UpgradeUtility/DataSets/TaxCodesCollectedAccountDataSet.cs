/*
 * Maps TaxCodeCollectedAccount, keyed by TaxCodeId, which pairs each tax code with an account id
 * that may be missing, and inserts such pairs.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxCodesCollectedAccountDataSet : DataSet
    {
        public class TaxCodeCollectedAccountDataTable : TypedTable<TaxCodeCollectedAccountRow>
        {
            public TaxCodeCollectedAccountDataTable()
                : base("TaxCodeCollectedAccount", "TaxCodeId", "TaxCodeId", typeof(int), "AccountRecordID", typeof(int))
            {
            }
        }

        public class TaxCodeCollectedAccountRow : TypedRow
        {
            internal TaxCodeCollectedAccountRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int TaxCodeId => Get<int>("TaxCodeId");
            public int AccountRecordID => Get<int>("AccountRecordID");
            /// <summary>
            /// Check this before reading AccountRecordID, because the int property cannot express a
            /// missing value.
            /// </summary>
            public bool IsAccountRecordIDNull() => IsNull("AccountRecordID");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodesCollectedAccountDataSetTableAdapters
{
    public class TaxCodeCollectedAccountTableAdapter : TableAdapterBase<TaxCodesCollectedAccountDataSet.TaxCodeCollectedAccountDataTable>
    {
        /// <summary>
        /// accountRecordID may be null, the case that IsAccountRecordIDNull reports on a loaded
        /// row.
        /// </summary>
        public int Insert(int taxCodeId, int? accountRecordID) =>
            InsertRow(taxCodeId, accountRecordID);
    }
}
