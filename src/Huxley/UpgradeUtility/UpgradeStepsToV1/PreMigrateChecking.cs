/*
 * Runs a fixed series of checks over the legacy superfile before the database upgrade, and throws
 * HuxleyUpgraderException when open purchase orders still await items, a purchase deposit is split
 * inconsistently, or inventory on hand is negative. The same pass records values on the shared
 * upgrade helper: item types and average costs per inventory record, product flags for multiple
 * locations, multiple users, payroll and currency, and the default item tax code. Each check opens
 * its own table accessor over the stored superfile and disposes it before returning. Process fixes
 * the order of the checks, so a receive or deposit failure is raised before any inventory maps are
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.Utilities.Security;
using PrmFile = VALNEVIK.Huxley.UpgradeUtility.DataSets.PrmFileData;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// A series of check perform before upgrade database
    /// </summary>
    internal sealed class PreMigrateChecking : IDisposable
    {
        /// <summary>
        /// The source for every table accessor the checks open; it is set once in the constructor.
        /// </summary>
        private readonly ISuperFile _superfile;

        private const short PURCHASE_INVOICETYPE = 23;
        private const short MISC_COMPANY_TYPE = 2;

        /// <summary>
        /// Constructor of the PreMigrateChecking
        /// </summary>
        /// <param name="superfile">
        /// The superfile.
        /// </param>
        public PreMigrateChecking(ISuperFile superfile)
        {
            _superfile = superfile;
        }

        /// <summary>
        /// Initialise checking
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Pass a superfile to process checks
        /// </summary>
        public void Process()
        {
            // The order matters because the first check to throw stops the remaining ones, so
            // later helper values stay unset.
            CheckReceiveItemOrPartialDepositExist();
            CheckNegativeInventoryExist();
            CheckPremierProductCode();
            GetDefaultTaxCodeId();
        }

        /// <summary>
        /// Throws for the four listed codes; any other code falls through and returns without an
        /// error.
        /// </summary>
        private static void CheckFail(ExceptionCodes e)
        {
            switch (e)
            {
                case ExceptionCodes.CheckNegativeInventoryExist:
                    throw new HuxleyUpgraderException(e, "Found Negative Inventory in Data File");
                case ExceptionCodes.CheckReceiveItemOrPartialDepositExist:
                    throw new HuxleyUpgraderException(e, "Open Order(s) with Item(s) still to be received in Data File");
                // this should be picked before reaches here. Keep it here in case it was never picked.
                case ExceptionCodes.ConsolidatedTaxLuxuryCarTaxNotSupported:
                    throw new HuxleyUpgraderException(e, "Consolidated tax and Luxury Car Tax are not supported in R1/R2 release.");
                case ExceptionCodes.CheckPartialDepositTransactionExist:
                    throw new HuxleyUpgraderException(e, "Found Partial Deposit Transaction in Data File");
            }
        }

        private void CheckNegativeInventoryExist()
        {
            using (PrmTableDataAccessor tableAccessor = new PrmTableDataAccessor(eFileID.INVENTRY, _superfile))
            {
                // An empty inventory table returns early and leaves both item maps untouched.
                if (tableAccessor.GetRecordCount() <= 0)
                    return;

                foreach (PrmDataRow row in tableAccessor.DataRows)
                {
                    int key = (int)row["recordID"];
                    short itemType = (short)row["recordType"];

                    // Add throws on a duplicate recordID, and also if the maps already hold
                    // entries from an earlier run.
                    UpgradeVersionLegacyToV1Helper.ItemTypeMap.Add(key, itemType);

                    decimal quantityOnHand = (decimal)row["onHand"];
                    if (quantityOnHand < 0)
                    {
                        // Throws on the first negative row, so the maps hold only the rows read up
                        // to that point.
                        CheckFail(ExceptionCodes.CheckNegativeInventoryExist);
                    }

                    decimal currentBalance = (decimal)row["currentBalance"];
                    // Average cost is the balance divided by quantity, so 150 over 10 gives 15;
                    // with zero on hand the cost price is used instead, which avoids dividing by
                    // zero.
                    decimal averageCost = (quantityOnHand != 0.0m) ? currentBalance / quantityOnHand : (decimal)row["costPrice"];

                    UpgradeVersionLegacyToV1Helper.ItemAverageCostMap.Add(key, averageCost);
                }
            }
        }

        /// <summary>
        /// Check for error condition where open orders have items to be shipped/received exist.
        /// </summary>
        private void CheckReceiveItemOrPartialDepositExist()
        {
            /* We need to check to see if there currently exist any open or positive
             * order with quantity received less than quantity shipped. If we pick
             * one record we should stop immediately. Following code is not optimal and 
             * can be improved by stop processing after one is picked, but it does look
             * a bit neater as is.
             */
            List<int> cachedPositiveInvoices = new List<int>();
            var receiveItemsFound = false;
            var depositFound = false;
            // A value of 0 means no default purchase account was found, and the deposit scan below
            // is then skipped.
            var defaultPurchaseAccountId = 0;

            using (PrmTableDataAccessor invoiceLineAccessor = new PrmTableDataAccessor(eFileID.MISC, _superfile, MISC_COMPANY_TYPE))
            {
                var cofLinerow = invoiceLineAccessor.DataRows.FirstOrDefault();
                if (cofLinerow != null)
                {
                    // Only the first MISC row of this type is read; its fifth default-account
                    // column supplies the purchase account.
                    var defaultAccountId = (int?)cofLinerow["defAccount(4)"];
                    if (defaultAccountId != null)
                    {
                        defaultPurchaseAccountId = (int)defaultAccountId;
                    }
                }
            }

            using (PrmTableDataAccessor invoiceAccessor = new PrmTableDataAccessor(eFileID.INVOICE, _superfile, PURCHASE_INVOICETYPE))
            {
                // Collects the record IDs of purchase invoices whose status and invType are both
                // 1; the receive test below matches lines against these.
                cachedPositiveInvoices = (from inv in invoiceAccessor.DataRows where (short)inv["status"] == 1 && (short)inv["invType"] == 1 select (int)inv["recordID"]).ToList();
            }

            using (PrmTableDataAccessor actLinesAccessor = new PrmTableDataAccessor(eFileID.ACCOUNTLINE, _superfile))
            {
                int? invoicePtr;
                Dictionary<int, bool> splitAccount = new Dictionary<int, bool>();

                foreach (PrmDataRow actLinerow in actLinesAccessor.DataRows)
                {
                    if (((int)actLinerow["lineNumber"]) == 0)
                    {
                        invoicePtr = (int?)actLinerow["invoicePtr"];
                        if (invoicePtr != null)
                        {
                            // This is a plain assignment rather than an accumulation, but the loop
                            // breaks as soon as it becomes true, so a found match is never
                            // overwritten.
                            receiveItemsFound = cachedPositiveInvoices.Contains((int)invoicePtr);
                            if (receiveItemsFound)
                            {
                                break;
                            }
                        }
                    }

                    if (defaultPurchaseAccountId != 0)
                    {
                        var defaultAccountId = (int?)actLinerow["acctPtr"];

                        if (defaultAccountId != null && defaultAccountId == defaultPurchaseAccountId)
                        {
                            int invoiceId = (int)actLinerow["setID"];
                            short depositStatus = (short)actLinerow["depositStatus"];

                            // Records the first deposit-status flag seen for each setID on the
                            // default purchase account; for example, if setID 7 first has status 2
                            // and a later line has status 0, the flags differ and a deposit is
                            // reported.
                            if (splitAccount.ContainsKey(invoiceId))
                            {
                                if (splitAccount[invoiceId] == (depositStatus == 2))
                                {
                                    continue;
                                }

                                depositFound = true;
                                break;
                            }

                            splitAccount.Add(invoiceId, depositStatus == 2);
                        }
                    }
                }

                splitAccount.Clear();
            }

            // Both flags cannot be true together, because the loop stops on the first one found,
            // so at most one failure is raised.
            if (receiveItemsFound)
            {
                CheckFail(ExceptionCodes.CheckReceiveItemOrPartialDepositExist);
            }

            if (depositFound)
            {
                CheckFail(ExceptionCodes.CheckPartialDepositTransactionExist);
            }
        }

        /// <summary>
        /// Check for Premier Product Code
        /// </summary>
        private void CheckPremierProductCode()
        {
            using (PrmTableDataAccessor locationAccessor = new PrmTableDataAccessor(eFileID.LOCATION, _superfile))
            {
                // Counts above one mean several locations or users; the payroll flag needs only a
                // single record.
                UpgradeVersionLegacyToV1Helper.PremierProductCode.IsMultiLocation = locationAccessor.GetRecordCount() > 1;
            }

            using (PrmTableDataAccessor premierUserAccessor = new PrmTableDataAccessor(eFileID.MISC, _superfile, 52))
            {
                UpgradeVersionLegacyToV1Helper.PremierProductCode.IsMultiUser = premierUserAccessor.GetRecordCount() > 1;
            }

            using (PrmTableDataAccessor premierPayrollAccessor = new PrmTableDataAccessor(eFileID.PAYROLL, _superfile))
            {
                UpgradeVersionLegacyToV1Helper.PremierProductCode.IsPayroll = premierPayrollAccessor.GetRecordCount() > 0;
            }
            // Any exception while opening or counting the currency table is taken to mean
            // multi-currency is off.
            try
            {
                using (PrmTableDataAccessor premierCurrencyAccessor = new PrmTableDataAccessor(eFileID.CURRENCY, _superfile))
                {
                    UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled = premierCurrencyAccessor.GetRecordCount() > 0;
                }
            }
            catch (Exception)
            {
                UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled = false;
            }
        }

        private void GetDefaultTaxCodeId()
        {
            using (PrmTableDataAccessor taxCodeAccessor = new PrmTableDataAccessor(eFileID.TAXCODE, _superfile))
            {
                // The last row whose code matches wins; if no row matches, DefaultItemTaxCodeId
                // keeps whatever value it had before.
                foreach (PrmDataRow row in taxCodeAccessor.DataRows)
                {
                    if (PrmDataUtility.ByteArrayToString((byte[])row[PrmFile.DataCode]) != "N-T")
                    {
                        continue;
                    }
                    UpgradeVersionLegacyToV1Helper.DefaultItemTaxCodeId = (int)row[PrmFile.DataRecordId];
                }
            }
        }
        
        /// <summary>
        /// Clean up procedure
        /// </summary>
        private static void Cleanup()
        {
        }

        /// <summary>
        /// Dispose method for reporting group participants
        /// </summary>
        public void Dispose()
        {
            Cleanup();
            GC.SuppressFinalize(this);
        }
    }
}
