/*
 * Copies each sale and purchase row from the source PRM table into the destination SaleAndPurchase
 * table, one insert per row. Purchase amounts are sign-flipped, and out-of-range dates and amounts
 * are clamped with warnings. Rows with a foreign currency tag are converted to local amounts, or
 * skipped when their layout, status or tax type cannot be migrated. The base MigrateStep supplies
 * the source rows, the destination connection and progress reporting, and drives Migrate. All
 * adapters and the tax helper share that one destination connection. Two plain data classes at the
 * end hold financial charge and currency details.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Huxley.Utilities.Upgrade;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Migration step for the SaleAndPurchase table. The constructor binds the adapters to the
    /// destination connection, and Migrate then streams every source row through conversion,
    /// validation and insert.
    /// </summary>
    internal class SaleAndPurchaseMigrateStep : MigrateStep
    {
        /// <summary>
        /// Writes the converted rows. Its first table mapping also supplies the destination table
        /// name that Migrate passes to the identity-insert wrapper.
        /// </summary>
        private readonly DataSets.SaleAndPurchaseDataSetTableAdapters.SaleAndPurchaseTableAdapter _adpSaleAndPurchase;
        private readonly DataSets.CurrencyTagDataSetTableAdapters.CurrencyTagTableAdapter _currencyTagTable;
        /// <summary>
        /// Reads the destination tax transactions and answers, per record, whether a
        /// foreign-currency row uses a tax type that blocks migration.
        /// </summary>
        private readonly TaxTransactionMigrationHelper _taxTransactionMigrationHelper;
        /// <summary>
        /// Column names in the source PRM row, used as indexers on each PrmDataRow. Names such as
        /// "orderNumber[10]" include the bracketed part as written, so they must match the source
        /// schema exactly.
        /// </summary>
        private const string ORIG_AMT = "origAmt";
        private const string TOTAL_PAID = "totalPaid";
        private const string TOTAL_DEPOSITS = "totalDeposits";
        private const string TOTAL_TAXES = "totalTaxes";
        private const string TOTAL_CREDITS = "totalCredits";
        private const string TOTAL_FREIGHT = "totalFreight";
        private const string TOTAL_DISCOUNTS = "totalDiscounts";
        private const string TOTAL_DUE = "totalDue";
        private const string TAX_RATE = "taxRate";
        private const string CUSTOMER = "customer";
        private const string SALESMAN = "salesman";
        private const string SHIP_TO_PTR = "shipToPtr";
        private const string SHIP_VIA_PTR = "shipViaPtr";
        private const string SET_ID = "setID";
        private const string TERMS_PTR = "termsPtr";
        private const string TAX_CODE_FREIGHT = "taxCodeFreight";
        private const string PROMISE_DATE = "promiseDate";
        private const string DATE = "date";
        private const string IVF = "ivf";
        private const string INV_TYPE = "invType";
        private const string SOURCE_WINDOW = "sourceWindow";
        private const string THE_YEAR = "theYear";
        private const string THE_PERIOD = "thePeriod";
        private const string STATUS = "status";
        private const string PAID_DAYS = "paidDays";
        private const string ORDER_NUMBER10 = "orderNumber[10]";
        private const string THEIR_NUMBER22 = "theirNumber[22]";
        private const string CURRENCY_TAG = "CurrencyTag";
        private const string INQ_SOURCE_PTR = "inqSourcePtr";
        private const string TOTAL_INCLUSIVE_FREIGHT = "totalInclusiveFreight";
        private const string CATEGORY_ID = "CategoryID";
        private const string INV_DEL_TYPE = "invDelType";
        private const string ORDER_STATUS = "orderStatus";
        private const string ORDER_BILL_PTR = "orderBillPtr";

        /// <summary>
        /// The stepNumber and accessors go straight to the base class. Every adapter created here
        /// reuses the base DestDbCeConnection, so they all work against the same destination
        /// database.
        /// </summary>
        public SaleAndPurchaseMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails,
            int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _adpSaleAndPurchase = new DataSets.SaleAndPurchaseDataSetTableAdapters.SaleAndPurchaseTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _currencyTagTable = new DataSets.CurrencyTagDataSetTableAdapters.CurrencyTagTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _taxTransactionMigrationHelper = new TaxTransactionMigrationHelper(DestDbCeConnection);
            // This label is what progress events report for this step, alongside the item counter
            // that Migrate updates after each insert.
            EventDetails.StepDescription = "SaleAndPurchase Table";
        }

        /// <summary>
        /// Only record type 23 counts as a purchase; every other value is handled as a sale.
        /// </summary>
        private static bool IsPurchase(short recordType)
        {
            return recordType == 23;
        }

        /// <summary>
        /// Processes rows in source order. A skipped row is neither inserted nor counted in
        /// progress, and a zero or negative exchange rate aborts the whole step with an exception.
        /// </summary>
        protected override void Migrate()
        {
            string recordTable = _adpSaleAndPurchase.Adapter.TableMappings[0].DataSetTable;
            int recordCount = 0;
            // The using block keeps the wrapper alive for every insert and disposes it after the
            // loop, including when an exception leaves the method.
            using (var recordInserter = new AutoIdentityInsertEnabler(recordTable, DestDbCeConnection))
            {
                // The shared precision/scale map is cleared first, so the lookups below start from
                // an empty map.
                UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
                string[] decimalCols =
                {
                    "OriginalAmount", "OriginalAmountForeign", "TotalPaid", "TotalPaidForeign", "TotalDeposits",
                    "TotalDepositsForeign", "TotalTaxes", "TotalTaxesForeign", "TotalCredits",
                    "TotalCreditsForeign", "TotalFreight", "TotalFreightForeign", "TotalDiscounts",
                    "TotalDiscountsForeign", "TotalDue", "TotalDueForeign", "TotalInclusiveFreight",
                    "TotalInclusiveFreightForeign"
                };
                var decimalColPrecScale = new Dictionary<string, string>();
                foreach (string col in decimalCols)
                {
                    // Runs once per decimal column before any row is read. The dictionary then
                    // maps each column name to its key, for example "TotalDue" to
                    // "SaleAndPurchase-TotalDue", and that key is what every later
                    // ValidateDecimalRange call receives.
                    UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "SaleAndPurchase", col);
                    string key = "SaleAndPurchase" + "-" + col;
                    decimalColPrecScale.Add(col, key);
                }

                int skippedSales = 0, skippedPurchases = 0;

                // The tax transaction list is read once here and handed to HasUnsupportedTax for
                // each foreign-currency row, instead of being read again per row.
                List<int> allTaxTrans = _taxTransactionMigrationHelper.ReadTaxTable();

                foreach (PrmDataRow dr in PrmTableAccessor.DataRows)
                {
                    // Non-nullable casts such as (int) and (short) need the source value to be
                    // present and of exactly that boxed type. A null or differently typed value
                    // throws and stops the step. The (int?) and (DateTime?) casts let null pass
                    // through.
                    var recordId = (int) dr[REC_ID];
                    var recordType = (short) dr[REC_TYPE];
                    bool isPurchase = IsPurchase(recordType);
                    var origAmt = (decimal) dr[ORIG_AMT];
                    // Purchases are stored with the opposite sign, so a purchase with origAmt 150
                    // is written as -150. The same negation is applied to all nine amount fields.
                    // It happens before currency conversion, so foreign values carry the flipped
                    // sign too.
                    origAmt = (isPurchase) ? -origAmt : origAmt;
                    var totalPaid = (decimal) dr[TOTAL_PAID];
                    totalPaid = (isPurchase) ? -totalPaid : totalPaid;
                    var totalDeposits = (decimal) dr[TOTAL_DEPOSITS];
                    totalDeposits = (isPurchase) ? -totalDeposits : totalDeposits;
                    var totalTaxes = (decimal) dr[TOTAL_TAXES];
                    totalTaxes = (isPurchase) ? -totalTaxes : totalTaxes;
                    var totalCredits = (decimal) dr[TOTAL_CREDITS];
                    totalCredits = (isPurchase) ? -totalCredits : totalCredits;
                    var totalFreight = (decimal) dr[TOTAL_FREIGHT];
                    totalFreight = (isPurchase) ? -totalFreight : totalFreight;
                    var totalDiscounts = (decimal) dr[TOTAL_DISCOUNTS];
                    totalDiscounts = (isPurchase) ? -totalDiscounts : totalDiscounts;
                    var totalDue = (decimal) dr[TOTAL_DUE];
                    totalDue = (isPurchase) ? -totalDue : totalDue;
                    // The source tax rate arrives as a decimal and is narrowed to double for the
                    // insert.
                    var taxRate = (double) (decimal) dr[TAX_RATE];
                    var customer = (int?) dr[CUSTOMER];
                    var salesMan = (int?) dr[SALESMAN];
                    var shipToPtr = (int?) dr[SHIP_TO_PTR];
                    var shipViaPtr = (int?) dr[SHIP_VIA_PTR];
                    var setID = (int) dr[SET_ID];
                    var termsPtr = (int?) dr[TERMS_PTR];
                    var taxCodeFreight = (int?) dr[TAX_CODE_FREIGHT];
                    // A freight tax code of 0 is written as null, while any other value, including
                    // null, passes through unchanged.
                    taxCodeFreight = taxCodeFreight != null && taxCodeFreight.Value == 0 ? null : taxCodeFreight;
                    var promiseDate = (DateTime?) dr[PROMISE_DATE];
                    // A null promise date stays null. A non-null date that fails the limit check
                    // is replaced by UpgradeLogging.DateMin, and a warning naming the record is
                    // added.
                    if (promiseDate != null && !UpgradeLogging.ValidateDateTimeLimit(promiseDate.Value))
                    {
                        promiseDate = UpgradeLogging.DateMin;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - promiseDate is out of range. Set to 1Jan1753.");
                    }
                    // Same rule as the promise date: only non-null out-of-range values are
                    // replaced and logged.
                    var date = (DateTime?) dr[DATE];
                    if (date != null && !UpgradeLogging.ValidateDateTimeLimit(date.Value))
                    {
                        date = UpgradeLogging.DateMin;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId + " - date is out of range. Set to 1Jan1753.");
                    }
                    // The ivf bit array is packed into an int, with arguments 0 and 32, for the
                    // destination column. The same bit array is read again further down to adjust
                    // sourceWindow.
                    var ivf =
                        PrmDataUtility.IntFromBitArray(
                            (BitArray) dr[IVF], 0, 32);
                    var invType = (short) dr[INV_TYPE];
                    var sourceWindow = (short) dr[SOURCE_WINDOW];
                    var theYear = (short) dr[THE_YEAR];
                    var thePeriod = (short) dr[THE_PERIOD];
                    var status = (short) dr[STATUS];
                    var paidDays = (short) dr[PAID_DAYS];
                    // Both fixed-length byte fields are turned into strings by PrmDataUtility. The
                    // resulting order number also appears in the skip warnings.
                    string orderNumber =
                        PrmDataUtility.ByteArrayToString((byte[]) dr[ORDER_NUMBER10]);
                    string theirNumber =
                        PrmDataUtility.ByteArrayToString((byte[]) dr[THEIR_NUMBER22]);
                    var currencyTag = (int?) dr[CURRENCY_TAG];
                    var inqSourcePtr = (int?) dr[INQ_SOURCE_PTR];
                    // Inclusive freight is read later than the other amounts but gets the same
                    // purchase sign flip.
                    var totalInclusiveFreight = (decimal) dr[TOTAL_INCLUSIVE_FREIGHT];
                    totalInclusiveFreight = (isPurchase) ? -totalInclusiveFreight : totalInclusiveFreight;
                    var categoryId = (int?) dr[CATEGORY_ID];
                    var invDelType = (short) dr[INV_DEL_TYPE];
                    var orderStatus = (short) dr[ORDER_STATUS];
                    var orderBillPtr = (int?) dr[ORDER_BILL_PTR];

                    // Each foreign amount starts as 0 with scale 1 (0.0), and that value is what
                    // gets inserted for rows without a foreign currency tag.
                    var originalAmountForeign = new decimal(0, 0, 0, false, 1);
                    var totalPaidForeign = new decimal(0, 0, 0, false, 1);
                    var totalDepositsForeign = new decimal(0, 0, 0, false, 1);
                    var totalTaxesForeign = new decimal(0, 0, 0, false, 1);
                    var totalCreditsForeign = new decimal(0, 0, 0, false, 1);
                    var totalFreightForeign = new decimal(0, 0, 0, false, 1);
                    var totalDiscountsForeign = new decimal(0, 0, 0, false, 1);
                    var totalDueForeign = new decimal(0, 0, 0, false, 1);
                    var totalInclusiveFreightForeign = new decimal(0, 0, 0, false, 1);
                    // A non-null tag marks a foreign-currency row. Only those rows reach the skip
                    // checks and the conversion below.
                    var tag = GetForeignCurrencyTag(currencyTag);
                    if (tag != null)
                    {
                        // CanMigrateFxTransaction sees the original sourceWindow, because the
                        // ivf-based reset comes after this block. The warning casts status and
                        // invType to their enum types so they are logged by name.
                        if (!CanMigrateFxTransaction(sourceWindow, status, invType))
                        {
                            // place here only when unsupported fx transaction found. 
                            UpgradeLogging.AddWarning(
                                    "[MC] {0} ({1}) Foreign Currency Transaction: {2}, number '{3}' on '{4:dd/MM/yyyy}'. Migration skipped -> {5} not supported."
                                    , isPurchase ? "Purchase" : "Sale", (PremierSaleAndPurchaseStatusType)status, recordId, orderNumber, date, "Layout " + (PremierSaleAndPurchaseLayoutType)invType);
                            if (isPurchase) skippedPurchases++;
                            else skippedSales++;
                            // skip records that use not supported transaction types
                            continue;
                        }
                        
                        // Checked only after the layout check passes, so a row that fails both is
                        // counted once. Both skip paths increment the sale or purchase counter,
                        // chosen by isPurchase.
                        if (_taxTransactionMigrationHelper.HasUnsupportedTax(recordId, allTaxTrans, TaxTransactionMigrationHelper.TransactionType.SaleOrPurchase))
                        {
                            UpgradeLogging.AddWarning("[MC] {0} ({1}) Foreign Currency Transaction: {2}, number '{3}' on '{4:dd/MM/yyyy}'. Migration skipped -> Tax type {5} not supported."
                                , isPurchase ? "Purchase" : "Sale", (PremierSaleAndPurchaseStatusType)status, recordId, orderNumber, date
                                , "Consolidated/LCT");
                            // skip records that use not supported tax codes
                            if (isPurchase) skippedPurchases++;
                            else skippedSales++;
                            continue;
                        }
                        

                        // A rate of zero or below cannot be inverted, so the whole migration stops
                        // here instead of skipping the row.
                        if (tag.ExchangeRate.CompareTo(0d) <= 0)
                        {
                            throw new HuxleyUpgraderException(ExceptionCodes.HUX_UPGE_DEFAULT_EXCEPTION,
                                "Cash Transaction: " + recordId + ". Exchange Rate must be greater than zero.");
                        }
                        // The tag rate is inverted and rounded to 8 places. Each local amount is
                        // then the foreign amount divided by that value, rounded to 2 places away
                        // from zero. Example: rate 0.8 gives 1.25, so a foreign 100.00 becomes 100
                        // / 1.25 = 80.00 locally.
                        var premierExchangeRate =
                            decimal.Round(decimal.One/(decimal) tag.ExchangeRate, 8, MidpointRounding.AwayFromZero);
                        
                        // The source amount is treated as foreign. It is saved in its Foreign
                        // variable before being replaced by the converted local value, and the
                        // same pattern repeats for each of the nine amounts.
                        originalAmountForeign = origAmt;
                        origAmt = decimal.Round(originalAmountForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalPaidForeign = totalPaid;
                        totalPaid = decimal.Round(totalPaidForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalDepositsForeign = totalDeposits;
                        totalDeposits = decimal.Round(totalDepositsForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalTaxesForeign = totalTaxes;
                        totalTaxes = decimal.Round(totalTaxesForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalCreditsForeign = totalCredits;
                        totalCredits = decimal.Round(totalCreditsForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalFreightForeign = totalFreight;
                        totalFreight = decimal.Round(totalFreightForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalDiscountsForeign = totalDiscounts;
                        totalDiscounts = decimal.Round(totalDiscountsForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalDueForeign = totalDue;
                        totalDue = decimal.Round(totalDueForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);
                        totalInclusiveFreightForeign = totalInclusiveFreight;
                        totalInclusiveFreight = decimal.Round(totalInclusiveFreightForeign/premierExchangeRate, 2, MidpointRounding.AwayFromZero);

                        //validate foreign values
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["OriginalAmountForeign"],
                            originalAmountForeign))
                        {
                            // An out-of-range foreign value becomes 0 and is logged by invoice id.
                            // The remaining foreign checks follow the same pattern, each against
                            // its own column key.
                            originalAmountForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - originalAmountForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalPaidForeign"],
                            totalPaidForeign))
                        {
                            totalPaidForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalPaidForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalDepositsForeign"],
                            totalDepositsForeign))
                        {
                            totalDepositsForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalDepositsForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalTaxesForeign"],
                            totalTaxesForeign))
                        {
                            totalTaxesForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalTaxesForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalCreditsForeign"],
                            totalCreditsForeign))
                        {
                            totalCreditsForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalCreditsForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalFreightForeign"],
                            totalFreightForeign))
                        {
                            totalFreightForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalFreightForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalDiscountsForeign"],
                            totalDiscountsForeign))
                        {
                            totalDiscountsForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalDiscountsForeign is out of range. Set to 0.");
                        }
                        if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalDueForeign"],
                            totalDueForeign))
                        {
                            totalDueForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalDueForeign is out of range. Set to 0.");
                        }
                        if (
                            !UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalInclusiveFreightForeign"],
                                totalInclusiveFreightForeign))
                        {
                            totalInclusiveFreightForeign = 0;
                            UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                           " - totalInclusiveFreightForeign is out of range. Set to 0.");
                        }
                    }

                    // When bit 3 of ivf is set, sourceWindow is forced to 0 for the insert,
                    // whatever the source value was. This applies to sale and purchase rows alike,
                    // foreign-currency or not.
                    sourceWindow = ((BitArray) dr[IVF])[3] ? (short) 0 : sourceWindow;

                    // Local amounts are validated for every inserted row, whether or not it was
                    // converted, against the precision and scale of their own destination columns.
                    // Any failing value is set to 0 with a warning.
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["OriginalAmount"], origAmt))
                    {
                        origAmt = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - originalAmount is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalPaid"], totalPaid))
                    {
                        totalPaid = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalPaid is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalDeposits"], totalDeposits))
                    {
                        totalDeposits = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalDeposits is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalTaxes"], totalTaxes))
                    {
                        totalTaxes = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalTaxes is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalCredits"], totalCredits))
                    {
                        totalCredits = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalCredits is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalFreight"], totalFreight))
                    {
                        totalFreight = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalFreight is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalDiscounts"], totalDiscounts))
                    {
                        totalDiscounts = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalDiscounts is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalDue"], totalDue))
                    {
                        totalDue = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalDue is out of range. Set to 0.");
                    }
                    if (
                        !UpgradeLogging.ValidateDecimalRange(decimalColPrecScale["TotalInclusiveFreight"],
                            totalInclusiveFreight))
                    {
                        totalInclusiveFreight = 0;
                        UpgradeLogging.WarningList.Add("InvoiceID: " + recordId +
                                                       " - totalInclusiveFreight is out of range. Set to 0.");
                    }


                    // Argument order must match the adapter's Insert signature exactly. Each local
                    // value is followed by its Foreign counterpart, and the final argument is
                    // passed as null.
                    _adpSaleAndPurchase.Insert(recordId, recordType, origAmt, originalAmountForeign, totalPaid,
                        totalPaidForeign, totalDeposits, totalDepositsForeign, totalTaxes,
                        totalTaxesForeign, totalCredits, totalCreditsForeign,
                        totalFreight, totalFreightForeign, totalDiscounts,
                        totalDiscountsForeign, totalDue, totalDueForeign, taxRate, customer, salesMan, shipToPtr,
                        shipViaPtr, setID,
                        termsPtr, taxCodeFreight, promiseDate, date, ivf, invType, sourceWindow, theYear, thePeriod,
                        status, paidDays, orderNumber,
                        theirNumber, currencyTag, inqSourcePtr, totalInclusiveFreight,
                        totalInclusiveFreightForeign, categoryId, invDelType, orderStatus, orderBillPtr, null);
                    // The counter only advances for inserted rows, so skipped foreign-currency
                    // rows never show up in the progress count.
                    ++recordCount;
                    EventDetails.CurrentStepItemNumber = recordCount;
                    UpgraderStatusChanged();
                }
                // One summary warning is added after the loop, and only when at least one row was
                // skipped.
                if (skippedSales + skippedPurchases > 0)
                    UpgradeLogging.AddWarning("[MC] {0} Sale(s) and {1} Purchase(s) transactions skipped", skippedSales, skippedPurchases);
            }
        }

        /// <summary>
        /// Loads the whole TaxInformation table from the destination and returns true if any row
        /// linked to this sale/purchase id has a non-zero TaxTotal. Rows with a null link are
        /// ignored, and an id with no linked rows gives false.
        /// </summary>
        protected bool HasTaxAmount(int recordId)
        {
            using (var taxAdapter = new DataSets.TaxInformationDataSetTableAdapters.TaxInformationTableAdapter
            {
                Connection = DestDbCeConnection
            })
            {
                using (TaxInformationDataSet.TaxInformationDataTable taxTable = taxAdapter.GetData())
                {
                    // Comparing against 0.0 is a value comparison, so totals of 0 or 0.00 also
                    // count as zero.
                    return
                        taxTable.Where(
                            a =>
                                !a.IsSalesAndPurchaseRecordIdNull() &&
                                a.SalesAndPurchaseRecordId == recordId).Any(a => a.TaxTotal != new decimal(0, 0, 0, false, 1));
                }
            }
        }
    }


    /// <summary>
    /// Plain mutable holder for one financial charge. It keeps the local and foreign amounts side
    /// by side, like the paired columns written above.
    /// </summary>
    public class FinancialChargeDetail
    {
        public DateTime Date;
        public decimal Amount;
        public decimal AmountForeign;
        public int SetId;
        /// <summary>
        /// Stored as a short, the same width as the short source fields read in Migrate.
        /// </summary>
        public short SourceJournal;
        public int RecordIdLine0;
    }

    /// <summary>
    /// Plain mutable holder for a currency's id, code, name, active flag and exchange rate.
    /// </summary>
    public class CurrencyInfo
    {
        public int Id;
        public string Code;
        public string Name;
        public bool IsActive;
        /// <summary>
        /// Held as decimal, whereas the tag rate in Migrate is a double converted to decimal before
        /// it is inverted.
        /// </summary>
        public decimal ExchangeRate;
    }
}
