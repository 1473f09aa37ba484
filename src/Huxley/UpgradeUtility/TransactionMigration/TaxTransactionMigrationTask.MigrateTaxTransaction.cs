/*
 * Migrates one line's tax into a tax transaction row plus tax transaction component rows.
 * MigrateTaxTransaction inserts the transaction row, then either prices a single tax code (nonzero
 * TaxCodeType) or walks each component of a consolidated code (TaxCodeType 0), writing one
 * component row per component record. For each component it derives a tax amount, a calculated tax
 * amount and a tax basis, and sets their signs from the line flags, the transaction kind and
 * DataComplianceRegion. It then passes the amount through PremierTaxCalculation and, for
 * multicurrency data, through SetMultiCurrencyAmounts. StoreTaxComponent writes each row at once,
 * reads back its identity and caches it by tax transaction id. Fields such as _isSaleTransaction,
 * _isCredit, _isFreightLine, _exchangeRate and TransactionsTaxAmt are only read here, while
 * _consolidatedAmount, _consolidatedTaxType, _freightIsLCT and _updateTaxBasis are written as side
 * effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using PBASReportType = VALNEVIK.Huxley.UpgradeUtility.TransactionMigration.PremierBASReportType;
using TaxCodeRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSet.TaxCodeRow;
using TaxInformationRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSet.TaxInformationRow;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Migration task for tax transactions.
    /// </summary>
    public partial class TaxTransactionMigrationTask : IMigrationTask, IDisposable
    {
        /// <summary>
        /// Migrates the tax transaction.
        /// Returns the record id of the tax transaction.
        /// </summary>
        public int? MigrateTaxTransaction(DateTime? transactionDate, int taxCodeRecordId,
            IEnumerable<TaxInformationRow> taxInformationRows, bool isTaxCollected, decimal lineAmount, decimal lineInclusiveAmount, bool isNegative, bool isGeneralJournal, bool isTaxInclusive, int lineId, bool isInvoice)
        {
            // Stays null when taxCodeRecordId is zero or negative, so an untaxed line inserts
            // nothing and the caller gets null back.
            int? taxTransRecID = null;

            // Any positive id is taken as a tax code to migrate; every row written below hangs off
            // the transaction row inserted at the start of this block.
            if (taxCodeRecordId > 0)
            {
                // The date is checked before the insert, so a missing date throws without leaving
                // a header row behind.
                if (!transactionDate.HasValue)
                {
                    throw new HuxleyUpgraderException(ExceptionCodes.UpgradeInvalidTransactionDate, "Missing transaction date");
                }

                // add tax transaction to the table
                taxTransRecID = _taxTransactionTableAdaptor.InsertNewRow(transactionDate.Value, taxCodeRecordId,
                    isTaxCollected);

                // The code row drives every later branch: its TaxCodeType picks single versus
                // consolidated handling, and its Rate and Threshold are fallbacks when no matching
                // info row exists.
                TaxCodeRow taxCodeRow = _taxCodeTableHandle.Target.FindByRecordID(taxCodeRecordId);
                // isSalesTax is true when GetTaxRateWithSign returns a negative value; many later
                // steps flip a sign once more for such codes.
                bool isSalesTax = this.GetTaxRateWithSign(taxCodeRow) < 0;
                // The transaction type depends on whether tax is collected; it selects the
                // line-amount adjustment for type 4 and, when non-negative, is mapped to a
                // component type at storage.
                int taxCodeTransactionType = this.GetTaxCodeTransactionType(taxCodeRow, isTaxCollected);

                // updateTaxCalculationBasis is handed on to PremierTaxCalculation as its isBAS
                // argument, where it decides the sign of journal amounts.
                bool updateTaxCalculationBasis;

                if (isGeneralJournal)
                {
                    // For journals the flag follows the BAS report type derived from the info
                    // rows: it is set only when that type is Credit.
                    updateTaxCalculationBasis = PBASReportType.Credit == GetBasReportType(taxInformationRows);
                }
                else if (isInvoice)
                {
                    // For invoices the flag is set for purchases, that is when _isSaleTransaction
                    // is false.
                    updateTaxCalculationBasis = !_isSaleTransaction;
                }
                else
                {
                    // Any other transaction sets the flag only when it is a cash disbursement.
                    updateTaxCalculationBasis = this.IsCashDisburstmentTransaction;
                }

                // Never assigned in this method, so every StoreTaxComponent call below receives
                // null in this argument position.
                int? linkedAccountId = null;

                // A TaxCodeType of 0 sends the line down the consolidated path in the else branch;
                // any other type is priced here as one component.
                if (taxCodeRow.TaxCodeType != 0)
                {
                    // Only the first info row for this code is used; with no match, taxInfoRow is
                    // null and the code row's values are used instead.
                    TaxInformationRow taxInfoRow = taxInformationRows.FirstOrDefault(c => c.TaxCodeRecordId == taxCodeRow.RecordID);

                    // The line's recorded rate wins over the code's current rate, so migrated tax
                    // keeps the rate used when the line was entered.
                    decimal taxRate = null != taxInfoRow
                        ? taxInfoRow.Rate
                        : Convert.ToDecimal(taxCodeRow.Rate);

                    // The calculation-method flag can only be true with an info row present, which
                    // is why the later use of taxInfoRow.TaxBasis does not see a null row.
                    bool useCalculationMethod = null != taxInfoRow
                                                && DataConversionUtility.GetBooleanFromBitFields(taxInfoRow.Tif,
                                                    TaxTypeFunctions.UseCalculationMethod);

                    // For this transaction type, when the exclusive and inclusive amounts arrive
                    // equal, the line is treated as gross and the tax is stripped. For example,
                    // 110 at a rate of 10 becomes Math.Round(110 / 1.1, 2) = 100.00.
                    if (4 == taxCodeTransactionType && lineAmount == lineInclusiveAmount)
                    {
                        lineAmount = Math.Round(lineAmount / (decimal.One + taxRate / 100), 2);
                    }

                    decimal calculatedTaxAmt;
                    decimal taxAmount;

                    // The plain path runs unless all of these hold: the calculation-method flag is
                    // set, the type is neither 6 nor 1, and the region is 61.
                    if (!useCalculationMethod || 6 == taxCodeRow.TaxCodeType || 1 == taxCodeRow.TaxCodeType ||
                        61 != UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                    {
                        if (6 == taxCodeRow.TaxCodeType)
                        {
                            // For type 6 the calculated tax is what is left after removing the
                            // exclusive value from the inclusive amount, so no rate multiplication
                            // follows.
                            calculatedTaxAmt = lineInclusiveAmount -
                                this.GetTaxExclusiveValue(taxCodeRow, lineInclusiveAmount, decimal.One, taxRate);
                        }
                        else
                        {
                            // The base is the exclusive value derived from the inclusive amount
                            // for tax-inclusive lines (type 8 excepted), otherwise the exclusive
                            // line amount as given.
                            calculatedTaxAmt = isTaxInclusive && 8 != taxCodeRow.TaxCodeType
                                ? this.GetTaxExclusiveValue(taxCodeRow, lineInclusiveAmount, decimal.One, taxRate)
                                : lineAmount;

                            // Example: a base of 100 at a rate of 10 gives 100 * 0.10 = 10.
                            calculatedTaxAmt = (calculatedTaxAmt) * (taxRate / 100);
                        }

                        // The tax is the gap between inclusive and exclusive amounts, with its
                        // direction set by collection for invoices and by isNegative otherwise;
                        // for example, 100 exclusive and 110 inclusive on an uncollected invoice
                        // gives 10, on a collected one gives -10.
                        taxAmount = isInvoice
                            ? (isTaxCollected ? lineAmount - lineInclusiveAmount : lineInclusiveAmount - lineAmount)
                            : isNegative ? lineAmount - lineInclusiveAmount : lineInclusiveAmount - lineAmount;

                        // Sales-tax codes reverse whatever sign the previous step settled on.
                        taxAmount = isSalesTax ? -taxAmount : taxAmount;
                    }
                    else
                    {
                        // Under the calculation method the tax is recomputed from the rate; for
                        // example, 110 inclusive at 10 gives 110 - 110 / 1.1 = 10, and 100
                        // exclusive gives 10.
                        calculatedTaxAmt = isTaxInclusive
                            ? lineInclusiveAmount - lineInclusiveAmount / (1 + taxRate / 100)
                            : lineAmount * (taxRate / 100);

                        // On tax-inclusive lines the exclusive line amount is rebuilt from the
                        // inclusive amount before it is used as the proration base below.
                        if (isTaxInclusive)
                        {
                            if (2 == taxCodeRow.TaxCodeType)
                            {
                                // Type 2 codes take their exclusive amount from
                                // GetTaxExclusiveAmount, which also receives the info rows.
                                lineAmount = this.GetTaxExclusiveAmount(taxCodeRecordId, lineInclusiveAmount,
                                    decimal.One, false, taxInformationRows);
                            }
                            else if (8 != taxCodeRow.TaxCodeType)
                            {
                                // Other non-type-8 codes divide by 1 plus the rate and round away
                                // from zero to cents; for example, 110.05 at 10 gives 100.045…,
                                // which rounds to 100.05.
                                decimal exclAmount = Math.Round(lineInclusiveAmount / (1 + (taxRate / 100)), 2,
                                    MidpointRounding.AwayFromZero);

                                // lineAmount is replaced only when the rounded value differs from
                                // what was passed in.
                                if (exclAmount.CompareTo(lineAmount) != 0)
                                {
                                    lineAmount = exclAmount;
                                }
                            }
                        }

                        // When the info row recorded a basis, the line's share of the recorded
                        // total is taken; for example, a line of 50 against a basis of 100 and a
                        // total of 10 gives 5.00.
                        if (taxInfoRow.TaxBasis != 0)
                        {
                            // lineAmount is rounded to cents first so the proration starts from
                            // the stored precision.
                            lineAmount = Math.Round(lineAmount, 2, MidpointRounding.AwayFromZero);

                            taxAmount = Math.Round((lineAmount / taxInfoRow.TaxBasis) * taxInfoRow.TaxTotal, 2,
                                MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            // With no recorded basis the tax is recalculated from the rate and the
                            // code's threshold.
                            var taxCalculator = new SimpleTaxCalculator(taxRate / 100, taxCodeRow.Threshold);
                            taxAmount = taxCalculator.CalculateTax(lineAmount);
                        }

                        // The recalculated tax is positive, so signs are applied here: collected
                        // invoice tax and, outside invoices, negative lines become negative.
                        taxAmount = isInvoice
                            ? isTaxCollected ? -taxAmount : taxAmount
                            : isNegative ? -taxAmount : taxAmount;

                        taxAmount = isSalesTax ? -taxAmount : taxAmount;
                    }

                    // Setting taxAmount on Deposit and Cash Disbursement to Negative Sign,
                    // When its tax Rate is non Zero and tax amount is in Positive sign.
                    bool isTaxAmountNeg = new decimal(0, 0, 0, true, 1) > taxAmount;
                    // PremierTaxCalculation may replace the amount with one precomputed for this
                    // line and code; isTaxAmountNeg is taken beforehand, so the sign of the
                    // locally derived amount still steers the calculated tax and basis below.
                    taxAmount = PremierTaxCalculation(taxCodeRow, taxAmount, taxRate, lineId, isTaxAmountNeg, updateTaxCalculationBasis, isGeneralJournal, isInvoice);

                    // The calculated amount is reduced to its magnitude so its sign can be rebuilt
                    // from isTaxAmountNeg.
                    calculatedTaxAmt = calculatedTaxAmt.Abs();

                    // Type 1 codes keep a positive calculated amount; all others follow the sign
                    // of the pre-adjustment tax amount.
                    if (1 != taxCodeRow.TaxCodeType)
                    {
                        calculatedTaxAmt = isTaxAmountNeg ? -calculatedTaxAmt : calculatedTaxAmt;
                    }

                    // The basis is chosen by type: type 8 uses the extracted exclusive value only
                    // when tax-inclusive with the calculation method, type 7 whenever
                    // tax-inclusive, type 1 the inclusive amount, and the rest the extracted value
                    // under the calculation method, else lineAmount; for example, 110 extracted at
                    // 10 gives 100.
                    decimal taxBasisAmount = 8 != taxCodeRow.TaxCodeType ? 7 != taxCodeRow.TaxCodeType ?
                            1 != taxCodeRow.TaxCodeType
                            ? useCalculationMethod
                                ? lineInclusiveAmount / (1 + taxRate / 100)
                                : lineAmount
                            : lineInclusiveAmount : isTaxInclusive
                            ? lineInclusiveAmount / (1 + taxRate / 100)
                            : lineAmount : isTaxInclusive ? useCalculationMethod ? lineInclusiveAmount / (1 + taxRate / 100) : lineAmount : lineAmount;

                    // Calculation Basis Premier Legacy Upgrade
                    taxBasisAmount = taxBasisAmount.Abs();

                    // Only the magnitude of the basis survives the previous step, so each branch
                    // below sets its sign from the rate, journal flag, code type and region.
                    if (taxRate != decimal.Zero)
                    {
                        // Non-journal lines: the sign rules differ by code type and, for type 1,
                        // by region.
                        if (!isGeneralJournal)
                        {
                            switch (taxCodeRow.TaxCodeType)
                            {
                                case 3:
                                case 4:
                                case 7:
                                case 8:
                                    // Types 3, 4, 7 and 8 follow isNegative, and flip once more
                                    // under the calculation method when a non-invoice line has a
                                    // negative inclusive amount.
                                    taxBasisAmount = isNegative ? -taxBasisAmount : taxBasisAmount;

                                    if (useCalculationMethod && !isInvoice &&
                                        (lineInclusiveAmount < decimal.Zero))
                                    {
                                        taxBasisAmount = -taxBasisAmount;
                                    }

                                    break;
                                // Type 1 bases are signed only in regions 64 and 61; in any other
                                // region the magnitude is stored as is.
                                case 1:
                                    // In region 64 the sign is the reverse of the other cases:
                                    // positive only when the line is negative.
                                    if (64 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                                    {
                                        taxBasisAmount = isNegative ? taxBasisAmount : -taxBasisAmount;
                                    }
                                    else if (61 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                                    {
                                        // Invoices in region 61 follow isNegative and leave the
                                        // switch at once, skipping the credit and inclusive-sign
                                        // rules below.
                                        if (isInvoice)
                                        {
                                            taxBasisAmount = isNegative ? -taxBasisAmount : taxBasisAmount;
                                            break;
                                        }

                                        // Other region 61 transactions flip for credits and again
                                        // for a negative inclusive amount, so a credit with a
                                        // negative inclusive amount ends up positive.
                                        taxBasisAmount = _isCredit ? -taxBasisAmount : taxBasisAmount;
                                        taxBasisAmount = lineInclusiveAmount < new decimal(0, 0, 0, true, 1)
                                            ? -taxBasisAmount
                                            : taxBasisAmount;
                                    }

                                    break;
                                default:
                                    // Remaining types follow the tax amount's sign only without
                                    // the calculation method, then flip for sales tax and again
                                    // for negative lines.
                                    if (!useCalculationMethod)
                                    {
                                        taxBasisAmount = isTaxAmountNeg ? -taxBasisAmount : taxBasisAmount;
                                    }

                                    taxBasisAmount = isSalesTax ? -taxBasisAmount : taxBasisAmount;
                                    taxBasisAmount = isNegative ? -taxBasisAmount : taxBasisAmount;
                                    break;
                            }
                        }
                        else
                        {
                            // Journal lines use a shorter rule set keyed on the same code type.
                            switch (taxCodeRow.TaxCodeType)
                            {
                                case 1:
                                    // Journal type 1 bases take the sign of the inclusive amount;
                                    // the zero constant compares equal to decimal.Zero.
                                    taxBasisAmount = lineInclusiveAmount < new decimal(0, 0, 0, true, 1)
                                        ? -taxBasisAmount
                                        : taxBasisAmount;
                                    break;
                                case 3:
                                case 7:
                                case 8:
                                    // Types 3, 7 and 8 change only under the calculation method
                                    // with a negative inclusive amount, ending negative unless the
                                    // line is flagged negative.
                                    if (useCalculationMethod && (lineInclusiveAmount < decimal.Zero))
                                    {
                                        taxBasisAmount = isNegative ? taxBasisAmount : -taxBasisAmount;
                                    }

                                    break;
                                default:
                                    // Other journal types simply follow isNegative.
                                    taxBasisAmount = isNegative ? -taxBasisAmount : taxBasisAmount;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // With a zero rate no type rules apply: the basis follows isNegative, with
                        // the extra flip for calculation-method non-invoice lines that have a
                        // negative inclusive amount.
                        taxBasisAmount = isNegative ? -taxBasisAmount : taxBasisAmount;

                        if (useCalculationMethod && !isInvoice &&
                            (lineInclusiveAmount < decimal.Zero))
                        {
                            taxBasisAmount = -taxBasisAmount;
                        }
                    }

                    // The foreign fields stay zero unless multicurrency overwrites them, so
                    // single-currency rows store zero foreign values.
                    decimal amountForeign = new decimal(0, 0, 0, true, 1);
                    decimal thresholdForeign = new decimal(0, 0, 0, true, 1);
                    decimal taxBasicAmtForeign = new decimal(0, 0, 0, true, 1);
                    decimal calcTaxAmtForeign = new decimal(0, 0, 0, true, 1);

                    if (_isMulticurrency)
                    {
                        // After this call taxBasisAmount, taxAmount and calculatedTaxAmt hold
                        // home-currency values and the out values hold the original figures.
                        SetMultiCurrencyAmounts(taxCodeRow, ref taxBasisAmount, ref taxAmount, ref calculatedTaxAmt,
                            out amountForeign, out thresholdForeign, out taxBasicAmtForeign, out calcTaxAmtForeign);
                    }

                    // Non-negative transaction types are mapped to a component type; a negative
                    // value is stored unchanged. The rate is stored as a non-negative double, and
                    // the calculated amount falls back to the tax amount when the calculation
                    // method is off.
                    StoreTaxComponent(0 <= taxCodeTransactionType
                            ? GetTaxTransactionComponentType((TransactionType)taxCodeTransactionType)
                            : taxCodeTransactionType, taxTransRecID.Value, taxCodeRecordId,
                        this.GetTaxCodeLinkAccount(isTaxCollected, taxCodeRow),
                        taxAmount, amountForeign, linkedAccountId, taxRate < 0 ? -Convert.ToDouble(taxRate) : Convert.ToDouble(taxRate),
                        taxCodeRow.Threshold, thresholdForeign, useCalculationMethod
                            ? calculatedTaxAmt
                            : taxAmount, taxBasisAmount
                        , taxBasicAmtForeign, calcTaxAmtForeign);
                }
                else
                {
                    // Consolidated codes record their resolved type in _consolidatedTaxType and
                    // clear _freightIsLCT so no freight state from an earlier line carries over.
                    TaxCodeType taxCodeTypeConsolidated = this.GetConsolidateTaxType(taxCodeRow);
                    _consolidatedTaxType = (short)taxCodeTypeConsolidated;
                    _freightIsLCT = false;
                    // Only info rows filed under this consolidated code are walked; each names one
                    // component through ConsolidatedTaxCodeRecordId.
                    List<TaxInformationRow> consTaxInformationRows =
                        taxInformationRows.Where(taxInfo => taxInfo.TaxCodeRecordId == taxCodeRecordId).ToList();

                    decimal taxTotal = decimal.Zero;
                    decimal lineTaxAmt = decimal.Zero;
                    bool hasLctComponents = false;

                    // Outside region 61 the components share the line's actual tax; the totals
                    // gathered here feed the proration inside the loop and stay zero in region 61.
                    if (61 != UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                    {
                        // Sums every component's recorded total so each component can take its
                        // share of lineTaxAmt.
                        taxTotal = consTaxInformationRows.Sum(taxInfo => taxInfo.TaxTotal);
                        // Any component whose code is type 1 switches the proration denominator
                        // from the summed total to the component's own basis.
                        hasLctComponents = consTaxInformationRows.Any(tax => GetTaxCodeType(tax.ConsolidatedTaxCodeRecordId) == 1);
                        lineTaxAmt = lineInclusiveAmount - lineAmount;
                    }

                    if (TaxCodeType.PremierOutputOnly == taxCodeTypeConsolidated)
                    {
                        // Output-only consolidated codes replace the line amount with the
                        // exclusive value worked out from the inclusive amount across the info
                        // rows.
                        lineAmount = this.GetTaxExclusiveValueConsolidated(taxCodeRow, lineInclusiveAmount, 1,
                            taxInformationRows);
                    }
                    else if (TaxCodeType.PremierExport == taxCodeTypeConsolidated && 1 == taxCodeTransactionType)
                    {
                        // Export codes with transaction type 1 take their base from the first
                        // component row's SubTotal; with no rows, lineAmount is left alone.
                        TaxInformationRow taxInfo = consTaxInformationRows.FirstOrDefault();

                        if (taxInfo != null)
                        {
                            lineAmount = taxInfo.SubTotal;

                            // For COL we use the Collected Tax Rate
                            if (_hasFreight)
                            {
                                // The freight check runs only when the transaction has freight;
                                // its result also sets the shared flag read in the loop.
                                _freightIsLCT = IsFreightTaxConsolidatedLCT();

                                if (_freightIsLCT)
                                {
                                    // A freight line uses the negated freight exclusive amount,
                                    // while other lines absorb the freight into their base; for
                                    // example, SubTotal 200 with freight 20 becomes 220 on a
                                    // non-freight line.
                                    lineAmount = _isFreightLine
                                        ? -_freightExclusiveAmount
                                        : lineAmount + _freightExclusiveAmount;
                                }
                            }

                            // Sales, and journals not flagged negative, store the base with its
                            // sign reversed.
                            if (_isSaleTransaction || (isGeneralJournal && !isNegative))
                            {
                                lineAmount = -lineAmount;
                            }
                        }
                    }

                    // Reset before the loop so the total holds only this line's components.
                    _consolidatedAmount = 0;

                    foreach (TaxInformationRow taxInfoRow in consTaxInformationRows)
                    {
                        // Rows without a component id are skipped and write nothing.
                        if (taxInfoRow != null && !taxInfoRow.IsConsolidatedTaxCodeRecordIdNull())
                        {
                            int consolidatedTaxCodeId = taxInfoRow.ConsolidatedTaxCodeRecordId;
                            TaxCodeRow taxCodeInfo = _taxCodeTableHandle.Target.FindByRecordID(consolidatedTaxCodeId);

                            // The component's own info row, keyed by the component id, supplies
                            // its rate and calculation flag, not the consolidated row being
                            // iterated.
                            TaxInformationRow taxInformationRow =
                                taxInformationRows.Where(c => c.TaxCodeRecordId == consolidatedTaxCodeId)
                                    .FirstOrDefault();

                            decimal taxRate = null != taxInformationRow
                                ? taxInformationRow.Rate
                                : Convert.ToDecimal(taxCodeInfo.Rate);

                            decimal calculatedTaxAmt;
                            // Each component starts from its recorded total and basis; later
                            // branches either prorate them or recalculate.
                            decimal taxAmount = taxInfoRow.TaxTotal;
                            decimal taxBasisAmount = taxInfoRow.TaxBasis;

                            bool useCalculationMethod = null != taxInformationRow
                                                        &&
                                                        DataConversionUtility.GetBooleanFromBitFields(
                                                            taxInformationRow.Tif,
                                                            TaxTypeFunctions.UseCalculationMethod);

                            // For type 6 the threshold is scaled by 100/110 before calculating;
                            // for example, a threshold of 1100 becomes 1000. This is also the only
                            // place _updateTaxBasis changes, so other components reuse the value
                            // left by an earlier component or call.
                            if (6 == taxCodeInfo.TaxCodeType)
                            {
                                decimal limitAmount =
                                    (taxCodeInfo.Threshold * 100) / 110;

                                var taxCalculator = new SimpleTaxCalculator(taxRate / 100, limitAmount);
                                calculatedTaxAmt = taxCalculator.CalculateTax(lineAmount);
                                _updateTaxBasis = !useCalculationMethod;
                            }
                            else
                            {
                                // Other components compute the calculated amount straight from the
                                // rate; for example, 200 at 10 gives 20.
                                calculatedTaxAmt = lineAmount * (taxRate / 100);
                            }

                            if (_freightIsLCT && !_isFreightLine)
                            {
                                // This need to have 2 rows, because it applies two taxes at a time.
                                taxAmount = taxAmount + (_freightExclusiveAmount * (taxRate / 100));
                                // The freight is added to both the tax and the basis, so the
                                // proration below stays in proportion.
                                taxBasisAmount = taxBasisAmount + _freightExclusiveAmount;
                            }

                            int taxCodeTransType = this.GetTaxCodeTransactionType(taxCodeInfo, isTaxCollected);
                            // isSalesTax is reassigned per component, so after the loop it holds
                            // the value for the last component processed.
                            isSalesTax = this.GetTaxRateWithSign(taxCodeInfo) < 0;

                            if (61 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                            {
                                // Region 61 prorates the recorded total by lineAmount over the
                                // basis, or for LCT freight lines applies the rate directly; a
                                // zero basis falls back to the calculator.
                                if (taxBasisAmount != decimal.Zero)
                                {
                                    if (_freightIsLCT && _isFreightLine)
                                    {
                                        taxAmount = Math.Round(lineAmount * (taxRate / 100), 2, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        // Example: lineAmount 50, basis 200, recorded total 20
                                        // gives 50 / 200 * 20 = 5.00.
                                        taxAmount = Math.Round(lineAmount / taxBasisAmount * taxAmount, 2, MidpointRounding.AwayFromZero);
                                    }

                                    if (3 == taxCodeTransType ||
                                        1 == taxCodeTransType)
                                    {
                                        if (!isGeneralJournal)
                                        {
                                            // The sign is forced rather than flipped: negative
                                            // when exactly one of negative line and sales tax
                                            // holds, otherwise positive; journals keep the
                                            // prorated sign.
                                            if ((lineAmount < new decimal(0, 0, 0, true, 1)) != isSalesTax)
                                            {
                                                taxAmount = taxAmount < new decimal(0, 0, 0, true, 1)
                                                    ? taxAmount
                                                    : -taxAmount;
                                            }
                                            else
                                            {
                                                taxAmount = taxAmount < new decimal(0, 0, 0, true, 1)
                                                    ? -taxAmount
                                                    : taxAmount;
                                            }
                                        }
                                    }
                                    else if (2 == taxCodeTransType)
                                    {
                                        // Type 2 transaction types are forced positive.
                                        if (taxAmount < new decimal(0, 0, 0, true, 1)) taxAmount = -taxAmount;
                                    }

                                    // On sales the amount is negated, then negated back for
                                    // sales-tax codes, so only non-sales-tax codes end reversed.
                                    if (_isSaleTransaction)
                                    {
                                        taxAmount = -taxAmount;
                                        taxAmount = isSalesTax ? -taxAmount : taxAmount;
                                    }
                                }
                                else
                                {
                                    var taxCalculator = new SimpleTaxCalculator(taxRate / 100, taxCodeInfo.Threshold);
                                    taxAmount = taxCalculator.CalculateTax(lineAmount);
                                }
                            }
                            else
                            {
                                // Without type 1 components the line's tax is split by each
                                // component's share of the summed totals; for example, totals 6
                                // and 4 with a line tax of 5 give 3.00 and 2.00.
                                if (!hasLctComponents)
                                {
                                    if (taxTotal != decimal.Zero)
                                    {
                                        taxAmount = (taxAmount / taxTotal) * lineTaxAmt;
                                        taxAmount = taxAmount.Round(2);
                                    }
                                    else
                                    {
                                        var taxCalulator =
                                            new SimpleTaxCalculator(taxRate / 100, taxCodeInfo.Threshold);

                                        taxAmount = taxCalulator.CalculateTax(lineAmount);
                                    }
                                }
                                else if (taxBasisAmount != decimal.Zero)
                                {
                                    // With a type 1 component present the share is taken against
                                    // this component's own basis instead of the summed total.
                                    taxAmount = (taxAmount / taxBasisAmount) * lineTaxAmt;
                                    taxAmount = taxAmount.Round(2);
                                }
                                else
                                {
                                    var taxCalulator = new SimpleTaxCalculator(taxRate / 100, taxCodeInfo.Threshold);
                                    taxAmount = taxCalulator.CalculateTax(lineAmount);
                                }

                                // Invoice signs mirror the single-code path: negative when
                                // collected, reversed again for sales tax.
                                if (isInvoice)
                                {
                                    taxAmount = isTaxCollected ? -taxAmount : taxAmount;
                                    taxAmount = isSalesTax ? -taxAmount : taxAmount;
                                }
                                else
                                {
                                    // Cash disbursements negate, then restore the sign for
                                    // sales-tax codes.
                                    if (this.IsCashDisburstmentTransaction)
                                    {
                                        taxAmount = -taxAmount;
                                        taxAmount = isSalesTax ? -taxAmount : taxAmount;
                                    }

                                    if (isGeneralJournal)
                                    {
                                        // The constant is zero, so this tests for a nonzero rate.
                                        if (taxRate != new decimal(0, 0, 0, true, 1))
                                        {
                                            // Journal signs are keyed on the component code's
                                            // type.
                                            switch (taxCodeInfo.TaxCodeType)
                                            {
                                                // Type 1 journal amounts take the sign of the
                                                // inclusive amount.
                                                case 1:
                                                    taxAmount = lineInclusiveAmount < new decimal(0, 0, 0, true, 1)
                                                        ? -taxAmount
                                                        : taxAmount;
                                                    break;

                                                case 3:
                                                    if (useCalculationMethod &&
                                                        lineInclusiveAmount < decimal.Zero)
                                                    {
                                                        // Type 3 changes only under the calculation method
                                                        // with a negative inclusive amount, ending negative
                                                        // unless the line is flagged negative.
                                                        taxAmount = isNegative ? taxAmount : -taxAmount;
                                                    }

                                                    break;
                                                default:
                                                    taxAmount = isNegative ? -taxAmount : taxAmount;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Zero-rate journal amounts follow isNegative, then
                                            // flip once more for calculation-method lines with a
                                            // negative inclusive amount.
                                            taxAmount = isNegative ? -taxAmount : taxAmount;

                                            if (useCalculationMethod &&
                                                lineInclusiveAmount < decimal.Zero)
                                            {
                                                taxAmount = -taxAmount;
                                            }
                                        }
                                    }
                                }
                            }

                            // Setting taxAmount on Deposit and Cash Disbursement to Negative Sign,
                            // When its tax Rate is non Zero and tax amount is in Positive sign.
                            bool isTaxAmountNeg = new decimal(0, 0, 0, true, 1) > taxAmount;
                            // As on the single-code path, a precomputed amount may replace
                            // taxAmount, while isTaxAmountNeg keeps the sign from before the call.
                            taxAmount = PremierTaxCalculation(taxCodeInfo, taxAmount, taxRate, lineId, isTaxAmountNeg, updateTaxCalculationBasis, isGeneralJournal, isInvoice);
                            // Calculated Tax Amount Premier Legacy Upgrade
                            calculatedTaxAmt = calculatedTaxAmt.Abs();
                           
                            // Type 1 components keep a positive calculated amount and are left out
                            // of _consolidatedAmount.
                            if (1 != taxCodeInfo.TaxCodeType)
                            {
                                calculatedTaxAmt = isTaxAmountNeg ? -calculatedTaxAmt : calculatedTaxAmt;
                                // The accumulated amount undoes the sales-tax reversal, so it sums
                                // components before that flip.
                                decimal cTaxAmount = isSalesTax ? -taxAmount : taxAmount;
                                _consolidatedAmount += cTaxAmount;
                            }

                            decimal amountForeign = new decimal(0, 0, 0, true, 1);
                            decimal thresholdForeign = new decimal(0, 0, 0, true, 1);
                            decimal taxBasicAmtForeign = new decimal(0, 0, 0, true, 1);
                            decimal calcTaxAmtForeign = new decimal(0, 0, 0, true, 1);

                            // Under the calculation method the stored calculated tax is the
                            // rate-based figure; otherwise it copies the final tax amount.
                            decimal taxAmt = useCalculationMethod
                                ? calculatedTaxAmt
                                : taxAmount;

                            // Starts at zero, so regions other than 61 and 64 store a zero basis.
                            decimal taxBasis = new decimal(0, 0, 0, true, 1);

                            if (61 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                            {
                                if (!_updateTaxBasis)
                                {
                                    // The recorded basis is reused as a magnitude, signed by sales
                                    // tax and by isNegative; for example, 50 on a sales-tax code
                                    // with a negative line gives 50.
                                    taxBasis = taxInfoRow.TaxBasis;
                                    taxBasis = taxBasis.Abs();
                                    taxBasis = (isSalesTax ? -1 : 1) * (isNegative ? -1 : 1) * taxBasis;
                                }
                                else
                                {
                                    if (7 != taxCodeInfo.TaxCodeType)
                                    {
                                        // With basis updating on, the basis is rebuilt from the
                                        // line amount; type 7 inclusive lines extract it using the
                                        // consolidated row's Rate rather than taxRate.
                                        taxBasis = lineAmount;
                                    }
                                    else
                                    {
                                        taxBasis = isTaxInclusive
                                            ? lineInclusiveAmount / (1 + taxInfoRow.Rate / 100)
                                            : lineAmount;
                                    }

                                    // Calculation Basis Premier Legacy Upgrade
                                    taxBasis = taxBasis.Abs();

                                    // Same sign rules as the single-code basis for region 61,
                                    // applied to the component's type.
                                    if (taxRate != new decimal(0, 0, 0, true, 1))
                                    {
                                        if (!isGeneralJournal)
                                        {
                                            switch (taxCodeInfo.TaxCodeType)
                                            {
                                                case 3:
                                                case 4:
                                                case 7:
                                                case 8:
                                                    // Types 3, 4, 7 and 8 follow isNegative, with the
                                                    // extra flip for non-invoice calculation-method
                                                    // lines that have a negative inclusive amount.
                                                    taxBasis = isNegative ? -taxBasis : taxBasis;

                                                    if (useCalculationMethod && !isInvoice &&
                                                        (lineInclusiveAmount < decimal.Zero))
                                                    {
                                                        taxBasis = -taxBasis;
                                                    }

                                                    break;
                                                case 1:
                                                    // Invoices follow isNegative and leave the switch
                                                    // before the credit rules.
                                                    if (isInvoice)
                                                    {
                                                        taxBasis = isNegative ? -taxBasis : taxBasis;
                                                        break;
                                                    }

                                                    // Other transactions flip for credits and again when
                                                    // the inclusive amount is negative.
                                                    taxBasis = _isCredit ? -taxBasis : taxBasis;
                                                    taxBasis = lineInclusiveAmount < new decimal(0, 0, 0, true, 1)
                                                        ? -taxBasis
                                                        : taxBasis;
                                                    break;
                                                default:
                                                    // Remaining types follow the tax sign only without
                                                    // the calculation method, then flip for sales tax
                                                    // and for negative lines.
                                                    if (!useCalculationMethod)
                                                    {
                                                        taxBasis = isTaxAmountNeg ? -taxBasis : taxBasis;
                                                    }

                                                    taxBasis = isSalesTax ? -taxBasis : taxBasis;
                                                    taxBasis = isNegative ? -taxBasis : taxBasis;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            switch (taxCodeInfo.TaxCodeType)
                                            {
                                                case 3:
                                                case 7:
                                                case 8:
                                                    // Journal types 3, 7 and 8 change only under the
                                                    // calculation method with a negative inclusive
                                                    // amount.
                                                    if (useCalculationMethod && (lineInclusiveAmount < decimal.Zero))
                                                    {
                                                        taxBasis = isNegative ? taxBasis : -taxBasis;
                                                    }

                                                    break;
                                                case 1:
                                                    // Journal type 1 takes the inclusive amount's sign.
                                                    taxBasis = lineInclusiveAmount < new decimal(0, 0, 0, true, 1)
                                                        ? -taxBasis
                                                        : taxBasis;
                                                    break;
                                                default:
                                                    // Other journal types follow isNegative.
                                                    taxBasis = isNegative ? -taxBasis : taxBasis;
                                                    break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Zero-rate bases follow isNegative, plus the
                                        // calculation-method flip for non-invoice lines with a
                                        // negative inclusive amount.
                                        taxBasis = isNegative ? -taxBasis : taxBasis;
                                        
                                        if (useCalculationMethod && !isInvoice &&
                                            (lineInclusiveAmount < decimal.Zero))
                                        {
                                            taxBasis = -taxBasis;
                                        }
                                    }

                                    if (8 == taxCodeInfo.TaxCodeType)
                                    {
                                        // Type 8 rounding happens after signing, so the sign
                                        // checks above saw the unrounded value.
                                        taxBasis = RoundingUtility.Round(taxBasis, 0);
                                    }
                                }
                            }
                            else if (64 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                            {
                                // Region 64 always derives the basis from the line amount.
                                // Journals are switched on the component code type.
                                taxBasis = lineAmount;

                                // Calculation Basis Premier Legacy Upgrade
                                taxBasis = taxBasis.Abs();

                                // Sign rules for region 64 mirror region 61, but type 1 is
                                // reversed relative to isNegative and only type 3 gets the
                                // calculation-method case.
                                if (taxRate != new decimal(0, 0, 0, true, 1))
                                {
                                    if (!isGeneralJournal)
                                    {
                                        switch (taxCodeInfo.TaxCodeType)
                                        {
                                            case 1:
                                                // Non-journal type 1 bases are positive only for
                                                // negative lines.
                                                taxBasis = isNegative ? taxBasis : -taxBasis;
                                                break;

                                            case 3:
                                                // Type 3 follows isNegative with the extra flip for
                                                // non-invoice calculation-method lines that have a
                                                // negative inclusive amount.
                                                taxBasis = isNegative ? -taxBasis : taxBasis;

                                                if (useCalculationMethod && !isInvoice &&
                                                    (lineInclusiveAmount < decimal.Zero))
                                                {
                                                    taxBasis = -taxBasis;
                                                }

                                                break;

                                            default:
                                                // Other types follow the tax sign without the
                                                // calculation method, then flip for sales tax and
                                                // negative lines.
                                                if (!useCalculationMethod)
                                                {
                                                    taxBasis = isTaxAmountNeg ? -taxBasis : taxBasis;
                                                }

                                                taxBasis = isSalesTax ? -taxBasis : taxBasis;
                                                taxBasis = isNegative ? -taxBasis : taxBasis;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        switch (taxCodeInfo.TaxCodeType)
                                        {
                                            case 1:
                                                // Journal type 1 takes the inclusive amount's sign.
                                                taxBasis = lineInclusiveAmount < new decimal(0, 0, 0, true, 1)
                                                    ? -taxBasis
                                                    : taxBasis;
                                                break;

                                            case 3:
                                                // Journal type 3 changes only under the calculation
                                                // method with a negative inclusive amount.
                                                if (useCalculationMethod && (lineInclusiveAmount < decimal.Zero))
                                                {
                                                    taxBasis = isNegative ? taxBasis : -taxBasis;
                                                }

                                                break;
                                            default:
                                                taxBasis = isNegative ? -taxBasis : taxBasis;
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Zero-rate bases follow isNegative with the
                                    // calculation-method flip.
                                    taxBasis = isNegative ? -taxBasis : taxBasis;

                                    if (useCalculationMethod && !isInvoice &&
                                        (lineInclusiveAmount < decimal.Zero))
                                    {
                                        taxBasis = -taxBasis;
                                    }
                                }
                            }

                            if (_isMulticurrency)
                            {
                                // Here the stored calculated amount taxAmt is converted, not
                                // calculatedTaxAmt, so the stored pair stays consistent.
                                SetMultiCurrencyAmounts(taxCodeInfo, ref taxBasis, ref taxAmount, ref taxAmt,
                                    out amountForeign, out thresholdForeign, out taxBasicAmtForeign,
                                    out calcTaxAmtForeign);
                            }

                            // One component row per consolidated component, filed under the
                            // component's id but attached to the shared transaction row.
                            StoreTaxComponent(0 <= taxCodeTransType
                                    ? GetTaxTransactionComponentType((TransactionType)taxCodeTransType)
                                    : taxCodeTransType,
                                taxTransRecID.Value, consolidatedTaxCodeId,
                                this.GetTaxCodeLinkAccount(isTaxCollected, taxCodeInfo),
                                taxAmount, amountForeign, linkedAccountId, taxRate < 0 ? -Convert.ToDouble(taxRate) : Convert.ToDouble(taxRate), taxCodeInfo.Threshold,
                                thresholdForeign, taxAmt, taxBasis
                                , taxBasicAmtForeign, calcTaxAmtForeign);
                        }
                    }
                }
            }

            // The id of the transaction row, or null when no tax code was given.
            return taxTransRecID;
        }

        /// <summary>
        /// Stores the tax component.
        /// </summary>
        /// <param name="transactionType">Transaction type.</param>
        /// <param name="taxTransactionRecordId">Tax transaction record id.</param>
        /// <param name="taxCodeRecordId">Tax code record id.</param>
        /// <param name="linkedAccountId">The tax account linked account id.</param>
        /// <param name="taxAmount">Amount in home currency.</param>
        /// <param name="amountForeign">Tax amount in foreign currency.</param>
        /// <param name="foreignCurrency">The foreign currency to the tax amount</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <param name="threshHold">The tax threshold in home currency</param>
        /// <param name="thresholdForeign">Tax threshold in foreign currency.</param>
        /// <param name="calculatedTaxAmt">calculated tax amount</param>
        /// <param name="taxBasis">The tax basis amount in home currency.</param>
        /// <param name="taxBasicAmtForeign">Tax basis amount in foreign currency.</param>
        /// <param name="calcTaxAmtForeign">calculated tax amount in foreign currency.</param>
        private void StoreTaxComponent(int transactionType, int taxTransactionRecordId, int taxCodeRecordId,
            int? linkedAccountId, decimal taxAmount, decimal amountForeign, int? foreignCurrency,
            double taxRate, decimal threshHold, decimal thresholdForeign, decimal calculatedTaxAmt, decimal taxBasis
            , decimal taxBasicAmtForeign, decimal calcTaxAmtForeign)
        {
            // Every value is set on the new row before it is added to the table, so the write
            // below carries the complete row.
            var taxCompRow = _taxTransactionComponentDataTable.NewTaxTransactionComponentRow();
            taxCompRow.Type = transactionType;
            taxCompRow.TaxTransactionId = taxTransactionRecordId;
            taxCompRow.TaxCodeId = taxCodeRecordId;
            // Optional ids are set only when present, leaving those columns at their table default
            // otherwise.
            if (linkedAccountId.HasValue) taxCompRow.AccountId = linkedAccountId.Value;
            taxCompRow.Amount = taxAmount;
            taxCompRow.AmountForeign = amountForeign;
            if (foreignCurrency.HasValue) taxCompRow.ForeignCurrencyId = foreignCurrency.Value;
            taxCompRow.Rate = taxRate;
            taxCompRow.Threshold = threshHold;
            taxCompRow.ThresholdForeign = thresholdForeign;
            taxCompRow.CalculatedTaxAmount = calculatedTaxAmt;
            taxCompRow.TaxBasisAmount = taxBasis;
            taxCompRow.TaxBasisAmountForeign = taxBasicAmtForeign;
            taxCompRow.CalculatedTaxAmountForeign = calcTaxAmtForeign;
            _taxTransactionComponentDataTable.AddTaxTransactionComponentRow(taxCompRow);
            // Writes the row at once instead of batching; the identity read that follows depends
            // on this insert being the last one on the connection.
            _taxTransactionComponentTableAdaptor.Update(taxCompRow);

            // The generated id is read back through the same connection and copied onto the row,
            // so cached rows carry their database ids.
            taxCompRow.RecordID =
                MigrateStepHelpers.SelectIdentity(_taxTransactionComponentTableAdaptor
                    .Connection);

            // Caching follows the insert, so the cache only holds rows that were written.
            AddToTaxComponentCache(taxCompRow);
        }

        private void AddToTaxComponentCache(TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentRow taxComponentRow)
        {
            // Despite the local's name, the key is the tax transaction id, so all components of
            // one transaction share a list.
            int lineId = taxComponentRow.TaxTransactionId;

            // The first component for a transaction creates its list; later ones are appended in
            // insertion order.
            if (this._taxComponentsCache.ContainsKey(lineId))
            {
                this._taxComponentsCache[lineId].Add(taxComponentRow);
            }
            else
            {
                this._taxComponentsCache.Add(lineId,
                    new List<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentRow> { taxComponentRow });
            }
        }

        private void SetMultiCurrencyAmounts(TaxCodeRow taxCodeRow, ref decimal taxBasis, ref decimal taxAmount, ref decimal calculatedTaxAmt
           , out decimal amountForeign, out decimal thresholdForeign, out decimal taxBasicAmtForeign, out decimal calcTaxAmtForeign)
        {
            // The incoming amounts are taken as foreign; only the threshold goes the other way,
            // divided by the rate, so a zero _exchangeRate throws DivideByZeroException here.
            thresholdForeign = taxCodeRow.Threshold / _exchangeRate;
            // The foreign outputs keep the unrounded incoming values.
            amountForeign = taxAmount;
            taxBasicAmtForeign = taxBasis;
            calcTaxAmtForeign = calculatedTaxAmt;
            // Home values are multiplied by the rate and rounded to cents away from zero; for
            // example, 10 at 1.2345 gives 12.345, which becomes 12.35.
            taxAmount = decimal.Round(taxAmount * _exchangeRate, 2, MidpointRounding.AwayFromZero);
            taxBasis = decimal.Round(taxBasis * _exchangeRate, 2, MidpointRounding.AwayFromZero);
            calculatedTaxAmt =
                decimal.Round(calculatedTaxAmt * _exchangeRate, 2, MidpointRounding.AwayFromZero);
        }

        private decimal PremierTaxCalculation(TaxCodeRow taxCodeRow, decimal taxAmount, decimal taxRate, int lineId, bool isNeg, bool isBAS = false, bool isGJ = false, bool isInvoice = false)
        {
            // Despite its name, the flag is true when a tax code row was supplied, which is the
            // branch that can substitute precomputed amounts.
            bool isTaxCodeNull = null != taxCodeRow;
            // Zero is tested against the incoming amount, before any lookup below can replace it.
            bool isTaxAmountZero = new decimal(0, 0, 0, false, 1) == taxAmount;
            // Freight lines on sales skip the absolute-value step in the no-row branch and only
            // flip for a negative rate.
            bool isFreightSale = _isFreightLine && _isSaleTransaction;
            if (isTaxCodeNull)
            {
                if (!_isFreightLine)
                {
                    // Non-freight lines use the amount precomputed for this line, code and type
                    // when the line has an entry; otherwise the amount passed in is kept.
                    if (TransactionsTaxAmt.ContainsKey(lineId))
                    {
                        taxAmount = TransactionsTaxAmt[lineId][taxCodeRow.RecordID][(int)taxCodeRow.TaxCodeType];
                    }
                }
                else
                {
                    // Freight lines look up by code and type only; a code with no freight entry
                    // yields zero.
                    taxAmount = TransactionsFreightTax.ContainsKey(taxCodeRow.RecordID)
                        ? TransactionsFreightTax[taxCodeRow.RecordID][(int)taxCodeRow.TaxCodeType]
                        : new decimal(0, 0, 0, false, 1);
                }
            }

            if (isTaxCodeNull)
            {
                if (isGJ)
                {
                    // Journal signs combine BAS and credit: with BAS set credits are negated,
                    // without it non-credits are negated.
                    taxAmount = isBAS
                        ? _isCredit
                            ? -taxAmount
                            : taxAmount
                        : _isCredit
                            ? taxAmount
                            : -taxAmount;
                }
                else if (isInvoice)
                {
                    // Purchase invoices are negated; sale invoices keep the looked-up sign.
                    taxAmount = !_isSaleTransaction ? -taxAmount : taxAmount;
                }

                // A negative rate flips the result once more after the journal or invoice rule.
                taxAmount = taxRate < new decimal(0, 0, 0, false, 1) ? -taxAmount : taxAmount;
            }
            else
            {
                // Without a code row a zero amount is returned unchanged; otherwise its magnitude
                // gets the sign given by isNeg.
                if (!isTaxAmountZero)
                {
                    if (!isFreightSale)
                    {
                        if (61 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                        {
                            // In region 61, deposits at a nonzero rate keep their incoming sign
                            // before isNeg is applied; every other case starts from the absolute
                            // value.
                            if (!IsDepositTransaction ||
                                taxRate == new decimal(0, 0, 0, false, 1))
                            {
                                taxAmount = taxAmount.Abs();
                            }
                        }
                        else
                        {
                            taxAmount = taxAmount.Abs();
                        }

                        taxAmount = isNeg ? -taxAmount : taxAmount;
                    }
                    else
                    {
                        // Freight sales keep their value, reversed only for a negative rate.
                        taxAmount =
                            taxRate < new decimal(0, 0, 0, false, 1) ? -taxAmount :
                                taxAmount;
                    }
                }
            }

            return taxAmount;
        }
    }
}
