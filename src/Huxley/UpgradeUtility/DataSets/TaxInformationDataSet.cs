/*
 * Maps TaxInformation rows, each with a subtotal, tax basis, tax total and rates for a tax code,
 * and links to a sale or purchase record or to a cash transaction. Loaded rows let callers rewrite
 * the three amounts; other values are read-only through the row type, and the optional links have
 * null checks. The adapter inserts full rows and loads every row for one sale or purchase id, or
 * one cash transaction id, through parameterised queries.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxInformationDataSet : DataSet
    {
        public class TaxInformationDataTable : TypedTable<TaxInformationRow>
        {
            /// <summary>
            /// Rate and ECRate are decimal columns here, unlike the double Rate column of the
            /// TaxCode table.
            /// </summary>
            public TaxInformationDataTable()
                : base("TaxInformation", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "SubTotal", typeof(decimal),
                    "TaxBasis", typeof(decimal), "TaxTotal", typeof(decimal), "Rate", typeof(decimal), "ECRate", typeof(decimal),
                    "SalesAndPurchaseRecordId", typeof(int), "CashTransactionRecordId", typeof(int), "TaxCodeRecordId", typeof(int),
                    "ConsolidatedTaxCodeRecordId", typeof(int), "Tif", typeof(int))
            {
            }
        }

        public class TaxInformationRow : TypedRow
        {
            internal TaxInformationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int RecordID => Get<int>("RecordID");
            /// <summary>
            /// Only SubTotal, TaxBasis and TaxTotal have setters, so amounts can be recalculated on
            /// loaded rows while the ids and links stay read-only through this type.
            /// </summary>
            public decimal SubTotal { get => Get<decimal>("SubTotal"); set => Set("SubTotal", value); }
            public decimal TaxBasis { get => Get<decimal>("TaxBasis"); set => Set("TaxBasis", value); }
            public decimal TaxTotal { get => Get<decimal>("TaxTotal"); set => Set("TaxTotal", value); }
            public decimal Rate => Get<decimal>("Rate");
            public int SalesAndPurchaseRecordId => Get<int>("SalesAndPurchaseRecordId");
            /// <summary>
            /// The sale or purchase and cash-transaction links can be empty, so test them with
            /// these methods before reading the matching int properties.
            /// </summary>
            public bool IsSalesAndPurchaseRecordIdNull() => IsNull("SalesAndPurchaseRecordId");
            public int CashTransactionRecordId => Get<int>("CashTransactionRecordId");
            public bool IsCashTransactionRecordIdNull() => IsNull("CashTransactionRecordId");
            public int TaxCodeRecordId => Get<int>("TaxCodeRecordId");
            public int ConsolidatedTaxCodeRecordId => Get<int>("ConsolidatedTaxCodeRecordId");
            public bool IsConsolidatedTaxCodeRecordIdNull() => IsNull("ConsolidatedTaxCodeRecordId");
            public int Tif => Get<int>("Tif");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSetTableAdapters
{
    public class TaxInformationTableAdapter : TableAdapterBase<TaxInformationDataSet.TaxInformationDataTable>
    {
        /// <summary>
        /// The four record-id links are nullable and each may be passed as null; the amounts, rates
        /// and tif must always be given.
        /// </summary>
        public int Insert(int recordID, short recordType, decimal subTotal, decimal taxBasis, decimal taxTotal, decimal rate, decimal eCRate,
            int? salesAndPurchaseRecordId, int? cashTransactionRecordId, int? taxCodeRecordId, int? consolidatedTaxCodeRecordId, int tif) =>
            InsertRow(recordID, recordType, subTotal, taxBasis, taxTotal, rate, eCRate, salesAndPurchaseRecordId, cashTransactionRecordId, taxCodeRecordId,
                consolidatedTaxCodeRecordId, tif);

        public TaxInformationDataSet.TaxInformationDataTable GetDataBySaleAndPurchaseID(int saleAndPurchaseID) =>
            GetDataBy("SELECT * FROM [TaxInformation] WHERE [SalesAndPurchaseRecordId] = @p0", saleAndPurchaseID);

        /// <summary>
        /// Same query shape keyed on CashTransactionRecordId, so for example passing 42 returns
        /// only the rows linked to cash transaction 42.
        /// </summary>
        public TaxInformationDataSet.TaxInformationDataTable GetDataByCashTransactionID(int cashTransactionID) =>
            GetDataBy("SELECT * FROM [TaxInformation] WHERE [CashTransactionRecordId] = @p0", cashTransactionID);
    }
}
