/*
 * Answers whether invoices referenced by legacy cash lines have already been migrated, using
 * direct SQL counts against the SaleAndPurchase table on the connection passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration
{
    public class CashTransactionTaskHelper
    {
        private readonly SqlCeConnection _sqlConnection;

        public CashTransactionTaskHelper(SqlCeConnection sqlConnection)
        {
            _sqlConnection = sqlConnection;
        }

        /// <summary>
        /// Collects the distinct non-null invoice ids (for example, 7, 9, 7 gives 7,9) and counts
        /// the matching SaleAndPurchase rows. It returns true only when that count equals the
        /// number of ids, and returns true straight away when no line names an invoice.
        /// </summary>
        public bool AreAllComponentsMigrated(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionLines)
        {
            var invoiceRecordIds = cashTransactionLines.Where(a => !a.IsInvoiceRecordIdNull()).Select(a => a.InvoiceRecordId).Distinct().ToList();
            if (!invoiceRecordIds.Any())
            {
                return true;
            }

            var invoices = invoiceRecordIds.Aggregate(string.Empty, (s, id) => s.Length == 0 ? id.ToString() : string.Format("{0},{1}", s, id));
            var numOfMigratedInvoice = HuxleySQLAccess.ExecuteScalar(_sqlConnection, string.Format("SELECT COUNT(RecordID) FROM SaleAndPurchase WHERE RecordID IN ({0})", invoices));

            return numOfMigratedInvoice != null && numOfMigratedInvoice != DBNull.Value && Convert.ToInt32(numOfMigratedInvoice) == invoiceRecordIds.Count;
        }

        /// <summary>
        /// Returns true when a SaleAndPurchase row with this RecordID exists and the returned id is
        /// positive. No row or a null result gives false.
        /// </summary>
        public bool IsSalePurchaseMigrated(int invoiceId)
        {
            var recordId = HuxleySQLAccess.ExecuteScalar(_sqlConnection, string.Format("SELECT TOP(1) RecordID FROM SaleAndPurchase WHERE RecordID = {0}", invoiceId));
            return recordId != null && recordId != DBNull.Value && Convert.ToInt32(recordId) > 0;
        }
    }
}
