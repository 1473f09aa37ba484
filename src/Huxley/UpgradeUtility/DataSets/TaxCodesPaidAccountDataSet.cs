/*
 * Maps TaxCodePaidAccount, keyed by TaxCodeId, which links a tax code to an optional account id,
 * and inserts such links.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxCodesPaidAccountDataSet : DataSet
    {
        public class TaxCodePaidAccountDataTable : TypedTable<TaxCodePaidAccountRow>
        {
            public TaxCodePaidAccountDataTable()
                : base("TaxCodePaidAccount", "TaxCodeId", "TaxCodeId", typeof(int), "AccountRecordID", typeof(int))
            {
            }
        }

        public class TaxCodePaidAccountRow : TypedRow
        {
            internal TaxCodePaidAccountRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int TaxCodeId => Get<int>("TaxCodeId");
            public int AccountRecordID => Get<int>("AccountRecordID");
            /// <summary>
            /// Call this before AccountRecordID; an int has no way to represent an empty column.
            /// </summary>
            public bool IsAccountRecordIDNull() => IsNull("AccountRecordID");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodesPaidAccountDataSetTableAdapters
{
    public class TaxCodePaidAccountTableAdapter : TableAdapterBase<TaxCodesPaidAccountDataSet.TaxCodePaidAccountDataTable>
    {
        /// <summary>
        /// Passing null for accountRecordID is allowed, which is the case IsAccountRecordIDNull
        /// reports.
        /// </summary>
        public int Insert(int taxCodeId, int? accountRecordID) =>
            InsertRow(taxCodeId, accountRecordID);
    }
}
