/*
 * Moves legacy sales history and payroll adjustment records into the destination SQL Server
 * Compact database as one upgrade step. Migrate reads every source row once. Type-19 rows become
 * SaleHistory rows plus twelve monthly CardRegister rows, with amounts divided by the exchange
 * rate of the card's non-local currency when multi-currency is on. Type-63 and type-144 rows
 * become EtpDetails, EmployeePaymentSummary and ReportableEmployeePaymentSummaryField rows. Each
 * per-field amount joins the source box adjustments with totals pre-summed from the destination's
 * payroll category registers, so whatever those tables hold when the step runs decides what gets
 * written. Recent SaleAndPurchase activity is then added as further CardRegister rows, and all
 * three table adapters share the base class's destination connection.
 */
using System;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.Utilities;
using A = VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;
using S = VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Upgrade step that owns three table adapters on the destination connection and disposes them
    /// after the base connection is released.
    /// </summary>
    internal class SaleHistoryTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Field numbers matched against the one-based position of each row read from
        /// ReportablePaymentSummaryField, not against any column value. Positions 8 to 17 have no
        /// member here and fall to the default branch of the field switch. Positions above 35 are
        /// skipped there.
        /// </summary>
        private enum PaymentSummaryField
        {
            /// <summary>
            /// With GrossPayments at 1, Allowance1 to Allowance6 take 2 to 7. The zero-based row
            /// index used to pick a gcBoxAdjust slot is therefore the field number minus one.
            /// </summary>
            GrossPayments = 1,
            Allowance1,
            Allowance2,
            Allowance3,
            Allowance4,
            Allowance5,
            Allowance6,
            /// <summary>
            /// Explicit restart at 18, so the following members count on from it:
            /// Deduction1_UnionFees is 21, CDEPSalaryOrWages 27, TotalTaxWithheld 29,
            /// ETP_TaxableComponent 30 and ExemptReportableFringeBenefit 35.
            /// </summary>
            WorkPlaceGiving1 = 18,
            WorkPlaceGiving2,
            WorkPlaceGiving3,
            Deduction1_UnionFees,
            Deduction2_ProfAssoc,
            Deduction3,
            Deduction4,
            Deduction5,
            Deduction6,
            CDEPSalaryOrWages,
            ExemptForeignIncome,
            TotalTaxWithheld,
            ETP_TaxableComponent,
            ETP_TaxFreeComponent,
            ETP_TaxWithheld,
            ReportableSuperannuation,
            ReportableFringeBenefit,
            ExemptReportableFringeBenefit
        }

        /// <summary>
        /// Source file handle, used to open the card file for currency lookup and to build the CDEP
        /// check.
        /// </summary>
        readonly ISuperFile _superFile;
        /// <summary>
        /// Builds the source column name for one month slot, e.g. 3 gives "dollarsSold(3)"; called
        /// with 0 to 12.
        /// </summary>
        readonly Func<int, string> DOLLARS_SOLD = a => string.Format("dollarsSold({0})", a);
        /// <summary>
        /// Writes the monthly activity rows for both the sale history months and the recent
        /// SaleAndPurchase totals.
        /// </summary>
        readonly S.CardRegisterDataSetTableAdapters.CardRegisterTableAdapter _cardRegisterTableAdapter;
        readonly S.SaleHistoryDataSetTableAdapters.SaleHistoryTableAdapter _saleshistoryTableAdapter;
        readonly S.EtpDetailsDataSetTableAdapters.EtpDetailsTableAdapter _etpDetailsTableAdapter;
        /// <summary>
        /// Source column names read from every row. GCFlags holds a BitArray whose bits 0, 1, 2 and
        /// 11 and the ETP code range are tested below.
        /// </summary>
        const string CARD_PTR = "cardPtr";
        const string THE_YEAR = "theYear";
        const string GCFlags = "gcf";
        /// <summary>
        /// Record type values the main loop dispatches on. Rows with any other type are only
        /// counted for progress.
        /// </summary>
        const short SHIST_TYPE = 19;
        const short GC_ADJUSTTYPE = 63;
        const short GC_LHADJUSTTYPE = 144;

        /// <summary>
        /// Every adapter is bound to the base class's DestDbCeConnection, so all inserts and the
        /// identity reads after them go through that one connection.
        /// </summary>
        public SaleHistoryTableMigrateStep(
            PrmTableDataAccessor tableAccessor, 
            IRepositoryDetails repositoryDetails, 
            int stepNumber,
            ISuperFile superFile)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _superFile = superFile;
            _cardRegisterTableAdapter = new S.CardRegisterDataSetTableAdapters.CardRegisterTableAdapter { Connection = DestDbCeConnection };
            _saleshistoryTableAdapter = new S.SaleHistoryDataSetTableAdapters.SaleHistoryTableAdapter { Connection = DestDbCeConnection };
            _etpDetailsTableAdapter = new S.EtpDetailsDataSetTableAdapters.EtpDetailsTableAdapter {Connection = DestDbCeConnection};
            EventDetails.StepDescription = "Sales History Table";
        }

        /// <summary>
        /// Runs in three phases: setup queries against the destination, one pass over the source
        /// rows with a branch per record type, and then the recent-sales card register inserts. One
        /// progress counter, i, spans both loops.
        /// </summary>
        protected override void Migrate()
        {
            // Destination table name taken from the adapter's first mapping. The identity-insert
            // scope below is opened on it.
            var tableName = _saleshistoryTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var i = 0;

            // Alpha description table, read once and reused to look up descPtr records for every
            // payroll adjustment row.
            var alphaFileTable = AlphaDataTable;
            // Last month of the fiscal year, used to turn each of the twelve history slots into a
            // calendar year and month.
            var lastfiscalMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;
            // Sums OriginalAmount plus TotalFreight per card, year and month for SaleAndPurchase
            // rows with OrderStatus 0 dated on or after a start date. The start date is 13 months
            // after the first day of LastFiscalMonth in CurrentFiscalYear; e.g. year 2010 with
            // month 6 gives 2011-07-01. Each row counts once for its customer card and once more
            // for its sale card when one is set. The result is regrouped in memory by card id.
            var salesWithin12Months = GetData(DestDbCeConnection, @"SELECT CardId, Year, Month, SUM(EventAmount)[Activity] FROM
      (
         (
            SELECT CustomerCardRecordId[CardId], OriginalAmount+TotalFreight[EventAmount],DATEPART(YYYY,Date)[Year],DATEPART(MM,Date)[Month]
            from SaleAndPurchase
         INNER JOIN
            (SELECT TOP(1) DATEADD(mm,13,CONVERT(DATETIME, CAST(CurrentFiscalYear AS NVARCHAR(4))+'/'+CAST(LastFiscalMonth AS NVARCHAR(2))+'/01', 111))[StartDate] FROM AccountingProperties) Start ON Date >= StartDate AND OrderStatus = 0
         )
      UNION ALL
         (
            SELECT SaleCardRecordId[CardId],OriginalAmount+TotalFreight[EventAmount],DATEPART(YYYY,Date)[Year],DATEPART(MM,Date)[Month]
            from SaleAndPurchase
         INNER JOIN
            (SELECT TOP(1) DATEADD(mm,13,CONVERT(datetime, CAST(CurrentFiscalYear AS NVARCHAR(4))+'/'+CAST(LastFiscalMonth AS NVARCHAR(2))+'/01', 111))[StartDate] FROM AccountingProperties) Start ON Date >= StartDate AND SaleCardRecordId IS NOT NULL AND OrderStatus = 0
         )
      ) C
      GROUP BY C.CardId, C.Year, C.Month ORDER BY CardId, Year, Month").Tables[0].Select().GroupBy(data => (int)data[0], data => new { Year = (int) data[1], Month = (int) data[2], Activity = (decimal) data[3] }).ToList();

            // One progress item per card group, matching the single increment each group gets in
            // the final loop.
            EventDetails.TotalStepItems += salesWithin12Months.Count;
            // Kept open around every insert in this block, because SaleHistory rows are written
            // with their source record id as the first value.
            using (new AutoIdentityInsertEnabler(tableName, DestDbCeConnection))
                {
                    // The map is cleared before registering the 13 DollarSold columns, so
                    // ValidateDecimalRange below works only from this table's precision and scale.
                    UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
                    var dollarsSoldFields = new[] { "DollarSold1", "DollarSold2", "DollarSold3", "DollarSold4", "DollarSold5", "DollarSold6", "DollarSold7", "DollarSold8", "DollarSold9", "DollarSold10", "DollarSold11", "DollarSold12", "DollarSold13" };


                    // Maps each DollarSold column name to the key the precision lookup registers
                    // it under, e.g. "DollarSold5" to "SaleHistory-DollarSold5".
                    var dicDbFieldNameToDecColInfoKey = new Dictionary<string, string>();
                    // assume that DollarSold may be different..
                    foreach (var dollarSoldField in dollarsSoldFields)
                    {
                        // Registers the column's precision and scale, so range checks can be run
                        // later by key alone.
                        UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "SaleHistory", dollarSoldField);
                        var decColInfoKey = string.Format("{0}-{1}", "SaleHistory", dollarSoldField);
                        dicDbFieldNameToDecColInfoKey.Add(dollarSoldField, decColInfoKey);
                    }

                    // Both stay null unless payroll info is present and the payroll year is 2010
                    // or later. A null session id skips every payment summary insert below.
                    int? paymentSummarySessionId = null;
                    ReportablePaymentSummaryFieldDataSet.ReportablePaymentSummaryFieldDataTable reportablePaymentSummaryFieldDataTable = null;
                    var currentPayrollYear = GetPayrollYear();

                    // GetPayrollYear reads PayrollSettings and falls back to the fiscal year, so
                    // this test uses the destination's payroll year.
                    if (UpgradeVersionLegacyToV1Helper.PayrollInfo && currentPayrollYear >= 2010)
                    {
                        paymentSummarySessionId = GetPaymentSummarySessionId();
                        reportablePaymentSummaryFieldDataTable = GetReportablePaymentSummaryFieldRows();
                    }
                    // Always built, even when no session exists. It holds the register totals
                    // keyed by "employee_field" that the field switch adds to.
                    var reportablePaymentSummaryDictionary = GetReportablePaymentSummaryDictionary();

                    var isCdepMissing = false;
                    // The CDEP check runs only for payroll year 2013. For any other year every
                    // field reads its own box slot.
                    if (currentPayrollYear == 2013)
                    {
                        isCdepMissing = new CDEPBitDeterminer(_superFile).IsCDEPMissing;
                    }
                    var isMultiCurrencyEnabledted = UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled;
                    // Null when multi-currency is off, which leaves every sale history amount
                    // unconverted.
                    Dictionary<int, int> originalCardCurrency = isMultiCurrencyEnabledted ? GetCardsOriginalCurrency() : null;

                    // Every source row, whatever its type, reaches the progress update at the end
                    // of the loop body, unless a continue skips it.
                    foreach (var row in PrmTableAccessor.DataRows)
                    {
                        var shistId = (int)row[REC_ID];
                        var recType = (short)row[REC_TYPE];
                        // A null card pointer is allowed by the cast. The sale history branch
                        // still needs a value, because its register inserts read cardId.Value. The
                        // adjustment branch checks it and logs instead.
                        int? cardId = (int?)row[CARD_PTR];
                        var theYear = (short)row[THE_YEAR];

                        // Process Sales History records
                        if (SHIST_TYPE == recType)
                        {
                            // A currency is found only for cards listed in originalCardCurrency,
                            // which holds just the cards with a non-local currency. Every other
                            // card keeps its amounts as stored.
                            var currency = (originalCardCurrency != null && cardId != null && originalCardCurrency.ContainsKey(cardId.Value)) ?
                                           UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper(originalCardCurrency[cardId.Value]) : null;

                            var dollarsSold = new decimal[13];
                            for (var k = 0; k <= 12; k++)
                            {
                                // Thirteen slots are read, 0 to 12. All of them go into
                                // SaleHistory, but only the first twelve get CardRegister rows.
                                dollarsSold[k] = (decimal)row[DOLLARS_SOLD(k)];
                                if (currency != null)
                                {
                                    // Divides by the card currency's exchange rate and rounds to
                                    // cents, midpoints away from zero; e.g. 100 with rate 0.75
                                    // gives 133.333… and is stored as 133.33.
                                    dollarsSold[k] = Math.Round(dollarsSold[k] / currency.ExchangeRate, 2, MidpointRounding.AwayFromZero);
                                }

                                // Checked after conversion, so a division that pushes a value past
                                // the DollarSold column's precision is caught too. The slot is
                                // zeroed and a warning logged instead of failing the insert.
                                if (!UpgradeLogging.ValidateDecimalRange(dicDbFieldNameToDecColInfoKey[dollarsSoldFields[k]], dollarsSold[k]))
                                {
                                    dollarsSold[k] = 0;
                                    UpgradeLogging.AddWarning("SaleHistID: {0} - dollarsSold[{1}] is out of range. Set to 0.", shistId, k);
                                }
                            }
                           
                            // Import data to the destination database
                            _saleshistoryTableAdapter.Insert(
                                                            shistId, recType, cardId, theYear, dollarsSold[0], dollarsSold[1],
                                                            dollarsSold[2], dollarsSold[3], dollarsSold[4], dollarsSold[5],
                                                            dollarsSold[6], dollarsSold[7], dollarsSold[8], dollarsSold[9],
                                                            dollarsSold[10], dollarsSold[11], dollarsSold[12]);
                            
                            // Slot j maps to calendar month (lastfiscalMonth + j) % 12 + 1, so
                            // slot 0 is the first month after the fiscal year end. With
                            // lastfiscalMonth 6, slots 0 to 5 are July to December and slots 6 to
                            // 11 are January to June.
                            for (var j = 0; j < 12; j++)
                            {
                                // Calculate fiscal month
                                var month = (lastfiscalMonth + j) % 12 + 1;
                                // Months after the fiscal year end belong to the prior calendar
                                // year. With lastfiscalMonth 6 and theYear 2010, slot 0 is July
                                // 2009 and slot 11 is June 2010.
                                var year = month > lastfiscalMonth ? theYear - 1 : theYear;
                                // Adjustment is written as zero; only the activity amount comes
                                // from the history slot.
                                _cardRegisterTableAdapter.Insert(cardId.Value, year, month, dollarsSold[j], (decimal)0.0);
                            }
                        }
                        // Process Payroll Category records
                        else if (GC_ADJUSTTYPE == recType || GC_LHADJUSTTYPE == recType)
                        {
                            // Adjustment rows are dropped entirely before payroll year 2010. This
                            // continue also skips the progress update for the row.
                            if (currentPayrollYear < 2010) continue;

                            var deathBenefitPopup = (short)row["deathBenefitPopup"];
                            // Reads all 32 "gcBoxAdjust(n)" columns. The field switch indexes them
                            // by field number minus one, or one less again when CDEP is missing.
                            var gcBoxAdjust = new decimal[32];
                            for (var i1 = 0; i1 < 32; i1++)
                            {
                                var gcBoxAdjustCol = "gcBoxAdjust(" + i1 + ")";
                                gcBoxAdjust[i1] = (decimal)row[gcBoxAdjustCol];
                            }

                            var descPtr = (int?)row["descPtr"];
                            decimal rfbAmount = 0.0M, rfbAmount2 = 0.0M;
                            // Eight raw bytes whose layout depends on flag bit 11, decoded just
                            // below.
                            var rfbAmount8 = (byte[])row["RFBAmount[8]"];
                            var gcFlags = ((BitArray)row[GCFlags])[11];

                            // With bit 11 set, the bytes hold two unsigned 32-bit integers at
                            // offsets 0 and 4, giving the reportable and the exempt fringe benefit
                            // amounts. Otherwise they hold one double at offset 0, and the exempt
                            // amount stays zero.
                            if (gcFlags)
                            {
                                rfbAmount = BitConverter.ToUInt32(rfbAmount8, 0);
                                rfbAmount2 = BitConverter.ToUInt32(rfbAmount8, 4);
                            }
                            else
                            {
                                rfbAmount = (decimal)BitConverter.ToDouble(rfbAmount8, 0);
                            }

                            var rescAmount = (decimal)row["RESCAmount"];
                            var rescAdjustmentAmt = (decimal)row["RESCAdjustmentAmt"];
                            // Bits 0 to 2 of the same flag word feed the pre-2013 ETP details and
                            // the death benefit count.
                            var lumpSumE = ((BitArray)row[GCFlags])[0];
                            var lumpSumG = ((BitArray)row[GCFlags])[1];
                            var isTermLumpSum = ((BitArray)row[GCFlags])[2];

                            // The cast keeps a missing payment date as null, which skips the ETP
                            // insert below.
                            DateTime? paymentDate = (DateTime?)row["PaymentDate"];

                            int employeeId;
                            int? employeePayrollDetailsId;
                            // Rows whose card has no EmployeePayrollDetails row, or which have no
                            // card at all, are logged and skipped before anything is inserted for
                            // them.
                            if (cardId.HasValue)
                            {
                                var employeeRow = GetEmployeePayrollDetailsRowByEmployeeId(cardId.Value);
                                if (employeeRow == null || employeeRow.Tables[0].Rows.Count == 0)
                                {
                                    UpgradeLogging.WarningList.Add("SHIST_GCADJUST could not find employee payroll details for cardId " + cardId.Value);
                                    continue;
                                }
                                // The first column of the first matching row is used both as the
                                // employee part of the dictionary key and as the
                                // EmployeePayrollDetailsId of the summary insert.
                                employeeId = Convert.ToInt32(employeeRow.Tables[0].Rows[0][0]);
                                employeePayrollDetailsId = employeeId;
                            }
                            else
                            {
                                UpgradeLogging.WarningList.Add("SHIST_GCADJUST do not have employee record for SHistId " + shistId);
                                continue;
                            }

                            int? employeeEtpDetailsId = null;
                            // An ETP row is created only when there is a payment date and box slot
                            // 29 is non-zero. Otherwise the summary is inserted without an
                            // EtpDetailsId.
                            if ((paymentDate != null) && (gcBoxAdjust[29] != 0))
                            {
                                // A termination lump sum adds one to the death benefit count
                                // passed to the pre-2013 insert. The 2013-and-later path ignores
                                // this value.
                                if (isTermLumpSum) deathBenefitPopup++;

                                // After 2012 the ETP code is taken from the row's flag bits and
                                // the lump sum flags are written as false. Up to 2012 the lump sum
                                // and death benefit values are written and no code is set.
                                employeeEtpDetailsId = (currentPayrollYear > 2012)
                                                     ? InsertNewRowWithEtpCode(row, paymentDate.Value)
                                                     : InsertNewRowEtpDetails(paymentDate.Value, lumpSumE, lumpSumG, deathBenefitPopup);
                            }

                            // Descriptions default to empty, so rows without a description record,
                            // or whose record is not found, add no text.
                            var descAlphaInfo1 = string.Empty;
                            var descAlphaInfo2 = string.Empty;
                            var descAlphaInfo3 = string.Empty;
                            var descAlphaInfo4 = string.Empty;
                            var descAlphaInfo5 = string.Empty;
                            var descAlphaInfo6 = string.Empty;
                            var descAlphaInfo10 = string.Empty;
                            var descAlphaInfo11 = string.Empty;
                            var descAlphaInfo12 = string.Empty;
                            var descAlphaInfo13 = string.Empty;
                            var descAlphaInfo14 = string.Empty;
                            var descAlphaInfo15 = string.Empty;
                            var descAlphaInfo16 = string.Empty;
                            var descAlphaInfo17 = string.Empty;
                            var descAlphaInfo18 = string.Empty;

                            if (descPtr.HasValue)
                            {
                                // AlphaInfo 1 to 6 describe the six allowances and 10 to 18 the
                                // three workplace giving and six deduction fields. Slots 7 to 9
                                // are not read.
                                AlphaFileDataSet.AlphaFileRow alphaFileRow = alphaFileTable.FindByRecordID(descPtr.Value);

                                if (alphaFileRow != null)
                                {
                                    descAlphaInfo1 = alphaFileRow.AlphaInfo01;
                                    descAlphaInfo2 = alphaFileRow.AlphaInfo02;
                                    descAlphaInfo3 = alphaFileRow.AlphaInfo03;
                                    descAlphaInfo4 = alphaFileRow.AlphaInfo04;
                                    descAlphaInfo5 = alphaFileRow.AlphaInfo05;
                                    descAlphaInfo6 = alphaFileRow.AlphaInfo06;
                                    descAlphaInfo10 = alphaFileRow.AlphaInfo10;
                                    descAlphaInfo11 = alphaFileRow.AlphaInfo11;
                                    descAlphaInfo12 = alphaFileRow.AlphaInfo12;
                                    descAlphaInfo13 = alphaFileRow.AlphaInfo13;
                                    descAlphaInfo14 = alphaFileRow.AlphaInfo14;
                                    descAlphaInfo15 = alphaFileRow.AlphaInfo15;
                                    descAlphaInfo16 = alphaFileRow.AlphaInfo16;
                                    descAlphaInfo17 = alphaFileRow.AlphaInfo17;
                                    descAlphaInfo18 = alphaFileRow.AlphaInfo18;
                                }
                            }
                            
                            // With no payment summary session, adjustment rows only create ETP
                            // details and insert no summary or field rows.
                            if (paymentSummarySessionId != null)
                            {
                                // Inserted once per adjustment row. Its new identity links every
                                // field row inserted in the loop below.
                                var employeePaymentSummaryId = InsertNewRowEmployeePaymentSummary(paymentSummarySessionId.Value, employeePayrollDetailsId.Value, employeeEtpDetailsId);

                                if (reportablePaymentSummaryFieldDataTable != null)
                                {
                                    // The loop runs over the rows by position, and position plus
                                    // one picks the switch case. Row order in
                                    // ReportablePaymentSummaryField therefore decides which
                                    // formula each field row gets.
                                    var reportablePaymentSummaryFieldRowsCount = reportablePaymentSummaryFieldDataTable.Count;

                                    for (var reportablePaymentSummaryFieldRowNumber = 0; reportablePaymentSummaryFieldRowNumber < reportablePaymentSummaryFieldRowsCount; reportablePaymentSummaryFieldRowNumber++)
                                    {
                                        var descAdditionalInfo = string.Empty;
                                        // Column 0 is matched against
                                        // ReportablePaymentSummaryFieldId in the dictionary key
                                        // and is written as the field reference. Column 6 supplies
                                        // the stored Type.
                                        var reportablePaymentSummaryFieldPaymentSummaryId = Convert.ToInt32(reportablePaymentSummaryFieldDataTable.Rows[reportablePaymentSummaryFieldRowNumber][0]);
                                        var reportablePaymentSummaryFieldType = Convert.ToInt32(reportablePaymentSummaryFieldDataTable.Rows[reportablePaymentSummaryFieldRowNumber][6]);
                                        var generatedAmount = (decimal).0;
                                        var amount = (decimal).0;
                                        // Same "employee_field" shape as the dictionary keys, e.g.
                                        // employee 12 and field 4 give "12_4".
                                        var employeePaymentSummaryFieldAmountKey = string.Format("{0}_{1}", employeeId, reportablePaymentSummaryFieldPaymentSummaryId);

                                        // Most cases add the register total for the key, floored
                                        // by FloorToZero, to the matching box adjustment. For
                                        // type-144 rows the amount is zero in most cases, but the
                                        // generated amount is still kept.
                                        switch (reportablePaymentSummaryFieldRowNumber + 1)
                                        {
                                            // The superannuation amount comes from the RESC
                                            // columns, not from a box slot. The register total is
                                            // stored only as the generated amount.
                                            case (int)PaymentSummaryField.ReportableSuperannuation:
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }
                                                // Both RESC values are summed, then clamped with the
                                                // others below.
                                                amount = rescAmount + rescAdjustmentAmt;
                                                break;
                                            // Fringe benefit cases use the decoded RFBAmount bytes
                                            // and leave the generated amount at zero.
                                            case (int)PaymentSummaryField.ExemptReportableFringeBenefit:
                                                amount = rfbAmount2;
                                                break;
                                            case (int)PaymentSummaryField.ReportableFringeBenefit:
                                                amount = rfbAmount;
                                                break;
                                            // Uses box slot 0 for both adjustment types; this is
                                            // the only dictionary case that does not test recType.
                                            case (int)PaymentSummaryField.GrossPayments:
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }
                                                // The summed amount includes the already floored
                                                // register total as well as the floored box value.
                                                amount = generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero();
                                                break;
                                            // For type-63 rows, tax withheld reads slot 28, or
                                            // slot 27 when CDEP is missing. Type-144 rows read
                                            // slot 1, or slot 0 when CDEP is missing.
                                            case (int)PaymentSummaryField.TotalTaxWithheld:
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                // When CDEP is missing, CDEP itself gets zero, and
                                                // each field from 28 to 32 reads the box slot one
                                                // position lower than its number gives. For example,
                                                // ExemptForeignIncome at 28 reads slot 26 instead of
                                                // 27.
                                                if (isCdepMissing)
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber - 1].FloorToZero() : generatedAmount + gcBoxAdjust[0].FloorToZero();
                                                }
                                                else
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : generatedAmount + gcBoxAdjust[1].FloorToZero();
                                                }
                                                break;
                                            // Allowance, workplace giving and deduction cases
                                            // share one pattern: a description from the matching
                                            // AlphaInfo slot, plus register total and box value
                                            // for type-63 rows only.
                                            case (int)PaymentSummaryField.Allowance1:
                                                descAdditionalInfo = descAlphaInfo1;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                // For type-144 rows the amount is zero, but the
                                                // description and generated amount can still cause a
                                                // row to be written.
                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Allowance2:
                                                descAdditionalInfo = descAlphaInfo2;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Allowance3:
                                                descAdditionalInfo = descAlphaInfo3;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Allowance4:
                                                descAdditionalInfo = descAlphaInfo4;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Allowance5:
                                                descAdditionalInfo = descAlphaInfo5;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Allowance6:
                                                descAdditionalInfo = descAlphaInfo6;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.WorkPlaceGiving1:
                                                descAdditionalInfo = descAlphaInfo10;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.WorkPlaceGiving2:
                                                descAdditionalInfo = descAlphaInfo11;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.WorkPlaceGiving3:
                                                descAdditionalInfo = descAlphaInfo12;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Deduction1_UnionFees:
                                                descAdditionalInfo = descAlphaInfo13;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Deduction2_ProfAssoc:
                                                descAdditionalInfo = descAlphaInfo14;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Deduction3:
                                                descAdditionalInfo = descAlphaInfo15;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Deduction4:
                                                descAdditionalInfo = descAlphaInfo16;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Deduction5:
                                                descAdditionalInfo = descAlphaInfo17;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            case (int)PaymentSummaryField.Deduction6:
                                                descAdditionalInfo = descAlphaInfo18;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                            // No dictionary lookup here, so the generated amount
                                            // stays at zero and only the box value counts.
                                            case (int)PaymentSummaryField.CDEPSalaryOrWages:
                                                if (isCdepMissing)
                                                {
                                                    amount = 0.0M;
                                                }
                                                else
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                }

                                                break;
                                            // Like CDEP, this case skips the register total and
                                            // adds the box value to a zero generated amount.
                                            case (int)PaymentSummaryField.ExemptForeignIncome:
                                                if (isCdepMissing)
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber - 1].FloorToZero() : 0.0M;
                                                }
                                                else
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                }

                                                break;
                                            // The three ETP fields, numbers 30 to 32, read slots
                                            // 29 to 31, or 28 to 30 when CDEP is missing. Slot 31
                                            // is the last one the array holds.
                                            case (int)PaymentSummaryField.ETP_TaxableComponent:
                                            case (int)PaymentSummaryField.ETP_TaxFreeComponent:
                                            case (int)PaymentSummaryField.ETP_TaxWithheld:
                                                if (isCdepMissing)
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber - 1].FloorToZero() : 0.0M;
                                                }
                                                else
                                                {
                                                    amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                }
                                                break;
                                            // Covers the unnamed positions 8 to 17, which use the
                                            // register total and box value like the named
                                            // allowances.
                                            default:
                                                // Positions past 35 have no formula. Their values
                                                // stay zero with no description, so the insert test
                                                // below writes nothing for them.
                                                if (reportablePaymentSummaryFieldRowNumber + 1 > (int)PaymentSummaryField.ExemptReportableFringeBenefit) break;
                                                if (reportablePaymentSummaryDictionary.TryGetValue(employeePaymentSummaryFieldAmountKey, out generatedAmount))
                                                {
                                                    generatedAmount = generatedAmount.FloorToZero();
                                                }

                                                amount = GC_ADJUSTTYPE == recType ? generatedAmount + gcBoxAdjust[reportablePaymentSummaryFieldRowNumber].FloorToZero() : 0.0M;
                                                break;
                                        }

                                        // Both values are clamped to 0 through 99999999; e.g. -5
                                        // becomes 0 and 123456789 becomes 99999999.
                                        generatedAmount = Math.Max(generatedAmount, 0);
                                        generatedAmount = Math.Min(generatedAmount, 99999999);
                                        amount = Math.Max(amount, 0);
                                        amount = Math.Min(amount, 99999999);
                                        // Field rows with nothing to report are not stored. A
                                        // description alone is enough to write a row with zero
                                        // amounts.
                                        if (generatedAmount != 0.0M || amount != 0.0M || !string.IsNullOrEmpty(descAdditionalInfo))
                                        {
                                            InsertReportEmployeePaymentSummaryFieldRow(reportablePaymentSummaryFieldType, generatedAmount, amount, descAdditionalInfo, reportablePaymentSummaryFieldPaymentSummaryId, employeePaymentSummaryId);
                                        }
                                    }
                                }                                
                            }
                        }

                        // Progress advances once per source row that reaches here. Rows skipped by
                        // continue are not counted.
                        ++i;
                        EventDetails.CurrentStepItemNumber = i;
                        UpgraderStatusChanged();
                    }

                    // Runs after the source pass, so recent activity rows are inserted after all
                    // history-derived CardRegister rows.
                    foreach (var group in salesWithin12Months)
                    {
                        var cardId = group.Key;
                        // Each group holds one entry per year and month for that card, already
                        // ordered by the query.
                        group.ForEach(x => _cardRegisterTableAdapter.Insert(cardId, x.Year, x.Month, x.Activity, (decimal)0.0));
                        ++i;
                        EventDetails.CurrentStepItemNumber = i;
                        UpgraderStatusChanged();
                    }
                }
        }

        /// <summary>
        /// Maps card id to currency record id for every source card whose currency is set and
        /// differs from the local currency. A card id listed twice would make ToDictionary throw.
        /// </summary>
        private Dictionary<int, int> GetCardsOriginalCurrency()
        {
            using (var cardAccessor = new PrmTableDataAccessor(eFileID.filCARDFILEMAIN, _superFile))
            {
                // The accessor is disposed when the dictionary is built, since ToDictionary reads
                // every row first.
                return cardAccessor.DataRows
                            .Select(cardRow => new { cardRow, currencyId = (int?)cardRow["CurrencyRecordID"] })
                            .Select(a => new { a, cardId = (int)a.cardRow[REC_ID] })
                            .Where(a => a.a.currencyId != null && a.a.currencyId != UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
                            .Select(a => new { CardId = a.cardId, CurrencyId = a.a.currencyId.GetValueOrDefault() })
                            .ToDictionary(a => a.CardId, a => a.CurrencyId);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Call the base destructor first to clear up the destination connection
            base.Dispose(disposing);

            // Adapters are released only on explicit disposal, after the base has released the
            // shared connection.
            if (disposing)
            {
                _cardRegisterTableAdapter.Dispose();
                _saleshistoryTableAdapter.Dispose();
                _etpDetailsTableAdapter.Dispose();
            }
        }

        /// <summary>
        /// Returns register totals for the helper's current payroll year, keyed
        /// "employeeRecordId_fieldId". Categories mapped to the same field are summed into one
        /// value.
        /// </summary>
        private Dictionary<string, decimal> GetReportablePaymentSummaryDictionary()
        {
            var reportablePaymentSummaryDictionary = new Dictionary<string, decimal>();
            // GROUP BY employeepayrollDetails.recordId ensure that each employee is being included,
            // ReportablePaymentSummaryFieldId ensures that each different payroll category is being grouped separetly and SUM we are summing them together
            var reportableQuery = string.Format(@"SELECT EmpDet.RecordID, RMap.ReportablePaymentSummaryFieldId, SUM(EmpReg.Activity + EmpReg.Adjustment) 
                           FROM EmployeePayrollDetails EmpDet 
                           INNER JOIN EmployeePayrollCategoryRegisters EmpRegs ON EmpRegs.EmployeePayrollDetailsId = EmpDet.RecordID 
                           INNER JOIN EmployeePayrollCategoryRegister EmpReg ON EmpReg.EmployeePayrollCategoryRegistersId = EmpRegs.RecordID 
                           INNER JOIN ReportablePaymentSummaryFieldPayrollCategoryMap RMap ON RMap.PayrollCategoryId = EmpRegs.PayrollCategoryId
                           WHERE EmpRegs.Year = {0}
                           GROUP BY EmpDet.RecordID, RMap.ReportablePaymentSummaryFieldId", UpgradeVersionLegacyToV1Helper.PremierCurrentPayrolYear);
            // Runs on the destination, so it sees only register rows already written there before
            // this step.
            var reportableFieldDataSet = GetData(DestDbCeConnection, reportableQuery);

            var countReportableFieldDataSet = reportableFieldDataSet.Tables[0].Rows.Count;
            for (var i = 0; i < countReportableFieldDataSet; i++)
            {
                // The grouping makes each key unique, so Add does not meet a duplicate.
                var reportKey = string.Format("{0}_{1}", reportableFieldDataSet.Tables[0].Rows[i][0], reportableFieldDataSet.Tables[0].Rows[i][1]);
                reportablePaymentSummaryDictionary.Add(reportKey, Convert.ToDecimal(reportableFieldDataSet.Tables[0].Rows[i][2]));
            }

            return reportablePaymentSummaryDictionary;
        }

        /// <summary>
        /// Returns the full query result. An empty table means the card has no payroll details,
        /// which the caller logs and skips.
        /// </summary>
        private DataSet GetEmployeePayrollDetailsRowByEmployeeId(int empId)
        {
            var queryString = string.Format("SELECT * FROM EmployeePayrollDetails WHERE EmployeeId={0}", empId);
            var dataRows = GetData(DestDbCeConnection, queryString);

            return dataRows;
        }

        /// <summary>
        /// Prefers the destination's PayrollSettings year and falls back to the helper's fiscal
        /// year when the scalar is null.
        /// </summary>
        private int GetPayrollYear()
        {
            var result = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, string.Format("SELECT CurrentYear FROM PayrollSettings"));
            return result == null ? UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear : Convert.ToInt32(result);
        }

        /// <summary>
        /// Takes the first PaymentSummarySession row. Null means no summary rows are written for
        /// any employee.
        /// </summary>
        private int? GetPaymentSummarySessionId()
        {
            var queryString = string.Format("SELECT RecordID FROM PaymentSummarySession");
            var paymentSummarySessionDataRows = GetData(DestDbCeConnection, queryString);

            if (paymentSummarySessionDataRows.Tables[0].Rows.Count > 0)
            {
                return Convert.ToInt32(paymentSummarySessionDataRows.Tables[0].Rows[0][0]);
            }

            return null;
        }

        /// <summary>
        /// Returns null instead of an empty table, so the caller's null check skips the field loop.
        /// </summary>
        private ReportablePaymentSummaryFieldDataSet.ReportablePaymentSummaryFieldDataTable GetReportablePaymentSummaryFieldRows()
        {
            var queryString = string.Format("SELECT * FROM ReportablePaymentSummaryField");
            var reportablePaymentSummaryFieldProvider = new ReportablePaymentSummaryFieldDataSet.ReportablePaymentSummaryFieldDataTable();
            HuxleySQLAccess.GetData2(reportablePaymentSummaryFieldProvider, DestDbCeConnection, queryString);

            if (0 >= reportablePaymentSummaryFieldProvider.Count)
            {
                return null;
            }

            return reportablePaymentSummaryFieldProvider;
        }

        /// <summary>
        /// Scans flag bits from GCIndex.NONZERO_AMOUNTS for as many bits as EtpCodeType has names.
        /// The first set bit picks the name at the same offset; e.g. bit NONZERO_AMOUNTS + 2 gives
        /// the third name. With no bit set, the ETP row is written without a code.
        /// </summary>
        private int InsertNewRowWithEtpCode(PrmDataRow dataRow, DateTime terminationDate)
        {
            var etpCodeEnumValues = Enum.GetNames(typeof(EtpCodeType)).Length + GCIndex.NONZERO_AMOUNTS;
            for (var i = GCIndex.NONZERO_AMOUNTS; i < etpCodeEnumValues; i++)
            {
                if (!((BitArray)dataRow[GCFlags])[i]) continue;
                var etpCode = ((EtpCodeType) (i - GCIndex.NONZERO_AMOUNTS)).ToString();
                return InsertNewRowEtpDetails(terminationDate, false, false, 0, etpCode);
            }

            return InsertNewRowEtpDetails(terminationDate, false, false, 0);
        }

        /// <summary>
        /// Inserts the ETP row, then reads the identity on the same connection straight away, so
        /// the returned id is the row just written.
        /// </summary>
        private int InsertNewRowEtpDetails(DateTime payDate, bool isTran, bool isEarlyIncome, int deathBenefit, string etpCode = null)
        {
            _etpDetailsTableAdapter.Insert(payDate, isTran, isEarlyIncome, deathBenefit, etpCode);
            return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Two statement shapes, so EtpDetailsId is omitted, not written, when no ETP row was
        /// created. The identity read afterwards returns the new summary id.
        /// </summary>
        private int InsertNewRowEmployeePaymentSummary(int paySumId, int empPRDetId, int? etpId)
        {
            var queryString = etpId != null ?
                string.Format("INSERT into EmployeePaymentSummary (PaymentSummarySessionId, EmployeePayrollDetailsId, EtpDetailsId) VALUES ({0}, {1}, {2})", paySumId, empPRDetId, etpId.Value) :
                string.Format("INSERT into EmployeePaymentSummary (PaymentSummarySessionId, EmployeePayrollDetailsId) VALUES ({0}, {1})", paySumId, empPRDetId);
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, queryString);

            return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Formats with the invariant culture so decimals always use a dot in the SQL text. Single
        /// quotes in the description are doubled, and LineNumber is always 0.
        /// </summary>
        private void InsertReportEmployeePaymentSummaryFieldRow(int iType, decimal genA, decimal amt, string desc, int repPsfId, int empPaySumId)
        {
            var queryString = string.Format(CultureInfo.InvariantCulture, "INSERT into ReportableEmployeePaymentSummaryField (Type, GeneratedAmount, Amount, Description, ReportablePaymentSummaryFieldId, EmployeePaymentSummaryId, LineNumber) VALUES ({0}, {1}, {2}, '{3}', {4}, {5}, {6})", iType, genA, amt, desc.Replace("'", "''"), repPsfId, empPaySumId, 0);
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, queryString);
        }
    }
}
