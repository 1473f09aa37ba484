/*
 * Defines a ConsolidatedTaxCode table that pairs an owner record ID with an element record ID and
 * a sequence number. The row type reads the two IDs and can test the element ID for null. The
 * adapter's Insert takes RecordID explicitly along with the other three columns.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ConsolidatedTaxCodesDataSet : DataSet
    {
        public class ConsolidatedTaxCodeDataTable : TypedTable<ConsolidatedTaxCodeRow>
        {
            public ConsolidatedTaxCodeDataTable()
                : base("ConsolidatedTaxCode", "RecordID", "RecordID", typeof(int), "TaxCodeOwnerRecordID", typeof(int), "TaxCodeElementRecordID", typeof(int),
                    "SequenceNumber", typeof(int))
            {
            }
        }

        public class ConsolidatedTaxCodeRow : TypedRow
        {
            internal ConsolidatedTaxCodeRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int TaxCodeOwnerRecordID => Get<int>("TaxCodeOwnerRecordID");
            public int TaxCodeElementRecordID => Get<int>("TaxCodeElementRecordID");
            /// <summary>
            /// Tests the same column that TaxCodeElementRecordID reads, so a caller can check for a
            /// missing element before using the int getter.
            /// </summary>
            public bool IsTaxCodeElementRecordIDNull() => IsNull("TaxCodeElementRecordID");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ConsolidatedTaxCodesDataSetTableAdapters
{
    public class ConsolidatedTaxCodeTableAdapter : TableAdapterBase<ConsolidatedTaxCodesDataSet.ConsolidatedTaxCodeDataTable>
    {
        /// <summary>
        /// No column list is passed to the base, and recordID comes first, so the caller chooses
        /// the RecordID. Either tax code link may be null, while sequenceNumber is always required.
        /// </summary>
        public int Insert(int recordID, int? taxCodeOwnerRecordID, int? taxCodeElementRecordID, int sequenceNumber) =>
            InsertRow(recordID, taxCodeOwnerRecordID, taxCodeElementRecordID, sequenceNumber);
    }
}
