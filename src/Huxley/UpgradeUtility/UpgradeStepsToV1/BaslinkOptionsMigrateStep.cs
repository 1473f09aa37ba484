/*
 * Copies each BASLink options row from the source parameter table into the destination
 * BaslinkOptions table through a table adapter bound to the step's destination connection. Before
 * the row loop, Migrate records precision and scale for the three instalment-amount columns, so
 * each row's amounts can be checked against them. For each row it unpacks the "bf" bit field into
 * five booleans and converts the money fields to the types the adapter expects. Amounts that do
 * not fit their column are set to zero, and a warning is logged. It then adjusts the instalment
 * reporting frequency and inserts the row without its source record id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BaslinkOptionsTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class BaslinkOptionsMigrateStep : MigrateStep
    {
        /// <summary>
        /// Number of leading bits read from the "bf" BitArray; only the first five are used
        /// afterwards.
        /// </summary>
        private const short BITS_IN_4_BYTES = 32;
        private readonly BaslinkOptionsTableAdapter _ta;

        private const String FLAG = "bf";
        private const String GST_FREE_SALES = "gstFreeSales";
        private const String GST_FREE_PURCHASES = "gstFreePurchases";
        private const String GST_INSTAL_AMT = "gstInstalmentAmount";
        private const String PAYG_INSTAL_AMT = "paygInstalmentAmount";
        private const String PAYG_INSTAL_RATE = "paygInstalmentRate";
        private const String FBT_INSTAL_AMT = "fbtInstalmentAmount";
        private const String GST_OPTION = "gstOption";
        private const String GST_CALC_MTD = "gstCalcMethod";
        private const String GST_ACCT_BASIS = "gstAccountingBasis";
        private const String GST_RPT_FREQ = "gstReportingFreq";
        private const String WHOLD_FREQ = "withholdingFreq";
        private const String INSTAL_RPT_FREQ = "installmentRepFreq";
        private const String INSTAL_ACC_BASIS = "instalmentAcctBasis";
        private const String INSTAL_OPTION = "instalmentOption";
        private const String FIN_YEAR = "fyRadio";
        private const String PERIOD = "period";

        /// <summary>
        /// Codes compared against the raw Int16 instalment frequency read from the source row.
        /// </summary>
        internal enum PAYGReportFrequency
        {
            FreqYearlyOrNotReg = 1,
            FreqNotReg = 2
        }

        /// <summary>
        /// Only this value is used, as the upper bound when checking the GST reporting frequency.
        /// </summary>
        internal enum GSTReportFrequency
        {
            FreqNotRegistered = 3
        }

        public BaslinkOptionsMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, Int32 stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            //Get adapter.
            _ta = new BaslinkOptionsTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "BASLink Options Table";
        }

        protected override void Migrate()
        {
            Int32 numberOfRecordsProcessed = 0;
            // Empties the shared precision/scale map before this step adds entries for its own
            // columns.
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();

            // These strings must match the destination column names and are also the dictionary
            // keys used at each range check below; a mismatch there throws KeyNotFoundException.
            string[] decimalColumns = { "GSTInstalmentAmount", "PAYGInstalmentAmount", "FBTInstalmentAmount" };
            Dictionary<string, string> mapDecimalColumnKeyName = new Dictionary<string, string>();
            foreach (var decimalColumn in decimalColumns)
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "BaslinkOptions", decimalColumn);
                // Key format is "BaslinkOptions-<column>", e.g.
                // "BaslinkOptions-GSTInstalmentAmount", and it is what ValidateDecimalRange
                // receives.
                string mapKey = string.Format("{0}-{1}", "BaslinkOptions", decimalColumn);
                mapDecimalColumnKeyName.Add(decimalColumn, mapKey);
            }
            foreach (PrmDataRow srcRow in PrmTableAccessor.DataRows)
            {
                var recordId = (Int32)srcRow[REC_ID];

                System.Collections.Generic.List<bool> bfList = new System.Collections.Generic.List<bool>();

                for (int i = 0; i < BITS_IN_4_BYTES; i++)
                {
                    // Reads srcRow[FLAG] as a BitArray; if it holds fewer than 32 bits, the
                    // indexer throws ArgumentOutOfRangeException.
                    bfList.Add(((BitArray)srcRow[FLAG])[i]);
                }

                Boolean useVALNEVIKReportForm = bfList[0], suppressErrorsRDOnPost = bfList[1], forEmployee = bfList[2], useGSTForPurchasesItems = bfList[3], reportPAYGOnTrialBal = bfList[4];
                // The source value is a boxed decimal, so it is unboxed as decimal first; unboxing
                // straight to Double would throw InvalidCastException.
                var gstFreeSales = (Double)(decimal)srcRow[GST_FREE_SALES];
                var gstFreePurchases = (Double)(decimal)srcRow[GST_FREE_PURCHASES];

                var gstInstallmentAmt = (decimal)srcRow[GST_INSTAL_AMT];
                //precision/scale out of range
                if (!UpgradeLogging.ValidateDecimalRange(mapDecimalColumnKeyName["GSTInstalmentAmount"], gstInstallmentAmt))
                {
                    // The row is still inserted, with zero in place of the value that does not
                    // fit.
                    gstInstallmentAmt = 0;
                    UpgradeLogging.WarningList.Add("BasLinkOptionsID: " + recordId + " GST Install Amount is out of range. Set to 0.");
                }

                var paygInstallmentAmt = (decimal)srcRow[PAYG_INSTAL_AMT];
                if (!UpgradeLogging.ValidateDecimalRange(mapDecimalColumnKeyName["PAYGInstalmentAmount"], paygInstallmentAmt))
                {
                    paygInstallmentAmt = 0;
                    UpgradeLogging.WarningList.Add("BasLinkOptionsID: " + recordId + " PAYG Instalment amount is out of range. Set to 0.");
                }

                // Unlike the three amounts, the rate is not range-checked.
                var paygInstallmentRate = (Double)(decimal)srcRow[PAYG_INSTAL_RATE];

                var fbtInstalmentAmount = (decimal)srcRow[FBT_INSTAL_AMT];
                if (!UpgradeLogging.ValidateDecimalRange(mapDecimalColumnKeyName["FBTInstalmentAmount"], fbtInstalmentAmount))
                {
                    fbtInstalmentAmount = 0;
                    UpgradeLogging.WarningList.Add("BasLinkOptionsID: " + recordId + " FBT Install Amount is out of range. Set to 0.");
                }

                var gstOption = (Int16)srcRow[GST_OPTION];
                var gstCalcMethod = (Int16)srcRow[GST_CALC_MTD];
                var gstAccountingBasis = (Int16)srcRow[GST_ACCT_BASIS];
                var gstReportingFreq = (Int16)srcRow[GST_RPT_FREQ];
                var withholdingFreq = (Int16)srcRow[WHOLD_FREQ];
                var installmentRepFreq = (Int16)srcRow[INSTAL_RPT_FREQ];
                // Example: instalment frequency 1 with GST frequency 2 gives 2 < 3, so the
                // instalment frequency becomes 2; with GST frequency 3 or more it stays 1. Any
                // other instalment frequency is copied unchanged.
                if (installmentRepFreq == (Int16)PAYGReportFrequency.FreqYearlyOrNotReg)
                {
                    installmentRepFreq = (gstReportingFreq < (Int16)GSTReportFrequency.FreqNotRegistered) //If GST is monthly or quarterly
                        ? (Int16)PAYGReportFrequency.FreqNotReg //Set PAYG to not registered.
                        : installmentRepFreq;
                }
                var instalmentAcctBasis = (Int16)srcRow[INSTAL_ACC_BASIS];
                var instalmentOption = (Int16)srcRow[INSTAL_OPTION];
                var finYear = (Int16)srcRow[FIN_YEAR];
                var period = (Int16)srcRow[PERIOD];

                // Arguments are positional and must follow the adapter's Insert signature.
                // recordId is not passed, so it appears only in the warning texts.
                _ta.Insert(gstFreeSales, gstFreePurchases, gstInstallmentAmt, paygInstallmentAmt, paygInstallmentRate, fbtInstalmentAmount,
                               useVALNEVIKReportForm, suppressErrorsRDOnPost, forEmployee, useGSTForPurchasesItems, reportPAYGOnTrialBal, gstOption, gstCalcMethod,
                               gstAccountingBasis, gstReportingFreq, withholdingFreq, installmentRepFreq, instalmentAcctBasis, instalmentOption,
                               finYear, period);
            }
            numberOfRecordsProcessed++;
            EventDetails.CurrentStepItemNumber = numberOfRecordsProcessed;
            UpgraderStatusChanged();
        }

        /// <summary>
        /// The base class is disposed first, then the adapter, and the adapter only when called
        /// with disposing true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (disposing)
                _ta.Dispose();
        }
    }
}
