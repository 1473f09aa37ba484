/*
 * Defines the CurrencyTag table, its row type with read-only RecordID, ExchangeRate and
 * CurrencyRecordId properties, a lookup by RecordID, and an adapter that inserts tag rows with a
 * caller-chosen RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CurrencyTagDataSet : DataSet
    {
        public class CurrencyTagDataTable : TypedTable<CurrencyTagRow>
        {
            public CurrencyTagDataTable()
                : base("CurrencyTag", "RecordID", "RecordID", typeof(int), "ExchangeRate", typeof(double), "CurrencyRecordId", typeof(int),
                    "OwnerRecordId", typeof(int), "OwnerFileId", typeof(short))
            {
            }

            public CurrencyTagRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class CurrencyTagRow : TypedRow
        {
            internal CurrencyTagRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int RecordID => Get<int>("RecordID");
            /// <summary>
            /// This rate is a double column, while the Currency table stores its ExchangeRate as
            /// decimal.
            /// </summary>
            public double ExchangeRate => Get<double>("ExchangeRate");
            public int CurrencyRecordId => Get<int>("CurrencyRecordId");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyTagDataSetTableAdapters
{
    public class CurrencyTagTableAdapter : TableAdapterBase<CurrencyTagDataSet.CurrencyTagDataTable>
    {
        /// <summary>
        /// Only recordID and exchangeRate must be given; the currency and owner IDs may be null.
        /// ownerFileId is a short, matching its column type.
        /// </summary>
        public int Insert(int recordID, double exchangeRate, int? currencyRecordId, int? ownerRecordId, short? ownerFileId) =>
            InsertRow(recordID, exchangeRate, currencyRecordId, ownerRecordId, ownerFileId);
    }
}
