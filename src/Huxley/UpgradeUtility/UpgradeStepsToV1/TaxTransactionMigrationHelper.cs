/*
 * Answers tax questions for transaction migration over a SQL CE connection supplied by the caller,
 * which this class stores but never opens or disposes. ReadTaxTable picks tax code record ids by
 * type. HasUnsupportedTax checks whether a sales/purchase or cash transaction has a non-zero tax
 * line using any of a given set of tax code ids.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public class TaxTransactionMigrationHelper
    {
        /// <summary>
        /// Selects which TaxInformation column HasUnsupportedTax matches the record id against.
        /// </summary>
        public enum TransactionType
        {
            SaleOrPurchase,
            SpendMoneyOrReceiveMoney
        }

        private readonly SqlCeConnection _sqlConnection;

        public TaxTransactionMigrationHelper(SqlCeConnection sqlConnection)
        {
            _sqlConnection = sqlConnection;
        }

        public List<int> ReadTaxTable()
        {
            using (var adapter = new DataSets.TaxCodeDataSetTableAdapters.TaxCodeTableAdapter
            { Connection = _sqlConnection })
            {
                using (var taxCodeDataTable = adapter.GetData())
                {
                    // Loads the whole TaxCode table and filters in memory; the result holds record
                    // ids, not types.
                    return taxCodeDataTable.Where(p => p.TaxCodeType == 0 || p.TaxCodeType == 6).Select(p => p.RecordID).ToList();
                }
            }
        }

        /// <summary>
        /// Loads the full TaxInformation table on every call. The Is...Null checks run first
        /// because typed dataset accessors throw on DBNull. taxCodeTypes is compared with
        /// TaxCodeRecordId, so it must hold tax code record ids such as those ReadTaxTable returns.
        /// Lines with a zero TaxTotal never count.
        /// </summary>
        public bool HasUnsupportedTax(int recordId, List<int> taxCodeTypes, TransactionType transactionType)
        {
            using (var adapter = new DataSets.TaxInformationDataSetTableAdapters.TaxInformationTableAdapter
            { Connection = _sqlConnection })
            {
                using (var taxInformationDataTable = adapter.GetData())
                {
                    var filteredTaxes = transactionType == TransactionType.SaleOrPurchase
                                            ? taxInformationDataTable.Where(
                                                a =>
                                                !a.IsSalesAndPurchaseRecordIdNull() &&
                                                a.SalesAndPurchaseRecordId == recordId)
                                            : taxInformationDataTable.Where(
                                                a =>
                                                !a.IsCashTransactionRecordIdNull() &&
                                                a.CashTransactionRecordId == recordId);

                    return filteredTaxes.Any(
                        a => a.TaxTotal != 0m && taxCodeTypes.Contains(a.TaxCodeRecordId));
                }
            }
        }
    }
}
