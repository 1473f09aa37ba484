/*
 * Builds hidden-or-visible tax entries for each cash transaction row of a deposit, a written check
 * or a general journal entry, then rebuilds tax totals and spreads tax across the lines. Each
 * loader fills TempCashTransaction, keyed by the row's RecordID, from the row's Cf bit flags and
 * amounts. The amounts are foreign or base depending on _isMulticurrency. Later steps read
 * TempTaxInfos (tax totals per tax code, reached by index), TempCTaxInfos (consolidated codes
 * mapped to their element codes) and the tax code table. The loaders must run before the
 * recalculation and split steps, because those look up every row's entry by RecordID. The non-GST
 * steps take each line's non-GST tax out of its amount, and the last such line absorbs whatever
 * check-level non-GST tax is left.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets;
    using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.Export;
    using VALNEVIK.Huxley.Utilities.General;
    using VALNEVIK.Huxley.Utilities.Logging;
    using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

    /// <summary>
    /// Task that migrates tax transactional data.
    /// </summary>
    public partial class TaxTransactionMigrationTask : IMigrationTask, IDisposable
    {
        #region Load

        /// <summary>
        /// Loads the cash transaction entries.
        /// </summary>
        /// <param name="owner">The owner of the tax information.</param>
        /// <param name="cashRows">The cash transaction entries.</param>
        /// <param name="taxInformationRows">The consolidated tax information rows.</param>
        protected void LoadDeposit(int owner, IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // Any failed guard returns before anything is written, so TempCashTransaction stays
            // unchanged and IsDepositTransaction is not set.
            if (!cashRows.Any())
            {
                return;
            }

            if (!taxInformationRows.Any())
            {
                return;
            }

            // The guard above ensures a row exists. Only this first tax information row is checked
            // for a linked cash transaction record.
            TaxInformationDataSet.TaxInformationRow taxInformationRow = taxInformationRows.FirstOrDefault();
            if (taxInformationRow.IsCashTransactionRecordIdNull())
            {
                return;
            }

            foreach (CashTransactionDataSet.CashTransactionRow cashRow in cashRows)
            {
                // Every row gets an entry, even one that stays hidden with no amounts or tax code.
                // This lets later lookups by RecordID in the recalculation steps find every row.
                var tempCashTransaction = new SRInfoType
                {
                    IsNotVisible = true,
                };

                // The flag at bit MAX_TAX_TYPES and the flag at bit 15 each keep the entry hidden.
                // The line is shown only when both bits are clear.
                bool bNotReqGSTInclusive = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, MAX_TAX_TYPES);
                bool bNonGSTEntry = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 15);

                if (!bNotReqGSTInclusive && !bNonGSTEntry)
                {
                    tempCashTransaction.IsNotVisible = false;
                    tempCashTransaction.LineNumber = cashRow.LineNumber;
                    tempCashTransaction.IsInclusive = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 17);
                    tempCashTransaction.IsInclusiveCalc = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 18);

                    // Bit 8 marks a credit row. The sign is tested on the base InclusiveAmount
                    // even when the foreign amount is stored. For example, a credit row with
                    // InclusiveAmount -55 gets TheInclusiveDebit 55, while TheCredit keeps Amount
                    // exactly as stored.
                    if (DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 8))
                    {
                        if (cashRow.InclusiveAmount < 0m)
                        {
                            tempCashTransaction.TheInclusiveDebit = FixNum(2, -(this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount));
                        }
                        else
                        {
                            tempCashTransaction.TheInclusiveCredit = this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
                        }

                        tempCashTransaction.TheCredit = this._isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                    }
                    else
                    {
                        // This is the debit-side mirror: a negative inclusive amount moves to
                        // TheInclusiveCredit as a positive value, and TheDebit takes Amount
                        // unchanged.
                        if (cashRow.InclusiveAmount < 0m)
                        {
                            tempCashTransaction.TheInclusiveCredit = FixNum(2, -(this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount));
                        }
                        else
                        {
                            tempCashTransaction.TheInclusiveDebit = this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
                        }

                        tempCashTransaction.TheDebit = this._isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                    }

                    // set Tax code
                    int oldTaxCode = tempCashTransaction.TaxCodeId;
                    // A null tax code becomes 0, which every later step treats as an untaxed line.
                    tempCashTransaction.TaxCodeId = cashRow.IsTaxCodeRecordIdNull() ? 0 : cashRow.TaxCodeRecordId;

                    // Update the TaxCodeTable record on Code Purpose by type and usage count
                    if (tempCashTransaction.TaxCodeId != oldTaxCode)
                    {
                        // The update runs only when the row's code differs from what the new entry
                        // already held.
                        this.UpdateTaxCodesInTempHandle(tempCashTransaction.TaxCodeId, oldTaxCode);
                    }
                }

                // Add is used rather than the indexer, so each RecordID must be new in
                // TempCashTransaction.
                this.TempCashTransaction.Add(cashRow.RecordID, tempCashTransaction);
            }

            // Recalc for any non-tax code amounts
            this.RecalcCashConsolidatedTaxTotals(false, cashRows);

            // By this point the call above has rebuilt the tax totals from the line amounts, so
            // the split sees recalculated TempTaxInfos along with the edited flag.
            bool bTaxInfoEdited = this.TaxInfoHasBeenEdited();
            this.SplitLineTaxAmounts(owner, cashRows, bTaxInfoEdited);

            // This flag is reached only when all three guards pass.
            this.IsDepositTransaction = true;
        }

        /// <summary>
        /// Loads the cash transaction entries.
        /// </summary>
        /// <param name="cashRows">The cash transaction entries.</param>
        /// <param name="taxInformationRows">The consolidated tax information rows.</param>
        protected void LoadWrtCheck(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // These are the same guards as for deposits. On any early return,
            // IsCashDisburstmentTransaction stays unset.
            if (!cashRows.Any())
            {
                return;
            }

            if (!taxInformationRows.Any())
            {
                return;
            }

            TaxInformationDataSet.TaxInformationRow taxInformationRow = taxInformationRows.FirstOrDefault();
            if (taxInformationRow.IsCashTransactionRecordIdNull())
            {
                return;
            }

            // This is the record ID of the cash row that the first tax information row is tied to.
            // Reaching that row triggers the sign flip below.
            int whichLine = taxInformationRow.CashTransactionRecordId;

            foreach (CashTransactionDataSet.CashTransactionRow cashRow in cashRows)
            {
                int cashRowRecordId = cashRow.RecordID;
                bool bNotReqGSTInclusive = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, MAX_TAX_TYPES);
                bool bNonGSTEntry = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 15);
                var tempCashTransaction = new SRInfoType
                {
                    IsNotVisible = true,
                };

                // Rows with bit 15 set stay hidden, and they never trigger the negation even if
                // they are the linked row.
                if (!bNonGSTEntry)
                {
                    // The negation flips the signs of all TempTaxInfos totals and clears
                    // TaxInfoRec. It runs before RecalculateNonGSTLastLineAmount reads TaxTotal,
                    // and it runs even when the bit MAX_TAX_TYPES flag later keeps this row
                    // hidden.
                    if (cashRowRecordId == whichLine)
                    {
                        this.NegateTaxInfo(true);
                    }

                    if (!bNotReqGSTInclusive)
                    {
                        tempCashTransaction.IsNotVisible = false;
                        tempCashTransaction.LineNumber = cashRow.LineNumber;
                        tempCashTransaction.IsInclusive = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 17);
                        tempCashTransaction.IsInclusiveCalc = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 18);

                        // Unlike deposits, checks copy the amounts as stored, with no sign test
                        // that moves a negative inclusive amount to the other side.
                        if (DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 8))
                        {
                            tempCashTransaction.TheInclusiveCredit = this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
                            tempCashTransaction.TheCredit = this._isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                        }
                        else
                        {
                            tempCashTransaction.TheInclusiveDebit = this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
                            tempCashTransaction.TheDebit = this._isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                        }

                        // set Tax code
                        int oldTaxCode = tempCashTransaction.TaxCodeId;
                        tempCashTransaction.TaxCodeId = cashRow.IsTaxCodeRecordIdNull() ? 0 : cashRow.TaxCodeRecordId;

                        // Update the TaxCodeTable record on Code Purpose by type and usage count
                        if (tempCashTransaction.TaxCodeId != oldTaxCode)
                        {
                            this.UpdateTaxCodesInTempHandle(tempCashTransaction.TaxCodeId, oldTaxCode);
                        }
                    }
                }

                // Hidden rows are added too, because the non-GST recalculation looks up every cash
                // row by RecordID.
                this.TempCashTransaction.Add(cashRow.RecordID, tempCashTransaction);
            }

            // Checks do not rebuild tax totals from the lines. Instead, the loaded, possibly
            // negated, totals drive the non-GST adjustment of each line's amount.
            this.RecalculateNonGSTLastLineAmount(cashRows, taxInformationRows);

            bool isTaxInfoEdited = this.TaxInfoHasBeenEdited();
            // The owner is fixed at 22 here, whereas LoadDeposit passes its caller's owner
            // through.
            this.SplitLineTaxAmounts(22, cashRows, isTaxInfoEdited);

            this.IsCashDisburstmentTransaction = true;
        }
        #endregion
        #region Non-GST Tax

        /// <summary>
        /// Gets the non GST tax total on check.
        /// </summary>
        /// <returns>The total non GST taxes.</returns>
        protected decimal GetNonGSTTaxTotalOnCheck()
        {
            // With no tax information the total stays 0.
            decimal totalNonGSTTaxOnCheck = 0.0M;

            if (this.TempTaxInfos.Any())
            {
                foreach (KeyValuePair<int, TempTaxInfoType> keyValuePair in this.TempTaxInfos)
                {
                    TempTaxInfoType tempTaxInfoRec = keyValuePair.Value;
                    // Each tax information record's TaxCode is resolved in the tax code table so
                    // its type decides whether the total counts.
                    TaxCodeDataSet.TaxCodeRow taxCodeRow = this._taxCodeTableHandle.Target.FindByRecordID(tempTaxInfoRec.TaxCode);
                    short taxType = GetTaxType(taxCodeRow);

                    // Types 0, 3, 5, 7 and 8 are skipped, and every other type adds its TaxTotal.
                    // For example, a type 2 record with 4.50 and a type 0 record with 9.00 give
                    // 4.50.
                    switch (taxType)
                    {
                        case 0:
                        case 3:
                        case 5:
                        case 7:
                        case 8:
                            continue;

                        default:
                            totalNonGSTTaxOnCheck += tempTaxInfoRec.TaxTotal;
                            break;
                    }
                }
            }

            // The sum is rounded to 2 places once, after all records are added.
            totalNonGSTTaxOnCheck = FixNum(2, totalNonGSTTaxOnCheck);

            return totalNonGSTTaxOnCheck;
        }

        /// <summary>
        /// Returns MAX_TAX_TYPES zero slots, each passed through FixNum so they match the scale of
        /// the other amounts.
        /// </summary>
        private static decimal[] NewTaxArray()
        {
            decimal[] taxArray = new decimal[MAX_TAX_TYPES];
            for (int i = 0; i < MAX_TAX_TYPES; i++)
            {
                taxArray[i] = FixNum(2, 0.00M);
            }

            return taxArray;
        }

        /// <summary>
        /// Adds one zeroed tax array per element code whose owner is ownerTaxCodeId. Dictionary.Add
        /// throws ArgumentException on a repeated key, so taxArray must not already hold any of
        /// those element codes.
        /// </summary>
        private void NewConsolidatedTaxArray(int ownerTaxCodeId, ref Dictionary<int, decimal[]> taxArray)
        {
            if (!this.TempCTaxInfos.Any())
            {
                return;
            }

            List<KeyValuePair<int, TempCTaxInfoType>> childTaxCodes = TempCTaxInfos.AsEnumerable().Where(
                t => t.Value.OwnerTaxCode == ownerTaxCodeId).ToList();
            if (!childTaxCodes.Any())
            {
                return;
            }

            foreach (KeyValuePair<int, TempCTaxInfoType> keyValuePair in childTaxCodes)
            {
                int childTaxCodeId = keyValuePair.Value.ElementTaxCode;
                decimal[] tempTaxArray = NewTaxArray();
                taxArray.Add(childTaxCodeId, tempTaxArray);
            }
        }

        /// <summary>
        /// Recalculates the last line non GST amount.
        /// </summary>
        /// <param name="cashRows">The cash rows.</param>
        /// <param name="taxInformationRows">The tax information rows.</param>
        protected void RecalculateNonGSTLastLineAmount(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // The first pass finds the highest line number among entries whose tax code carries
            // non-GST tax. If none qualifies, the value stays 0 and the second pass rewrites
            // nothing.
            int nonGSTLastLine = 0;
            foreach (KeyValuePair<int, SRInfoType> keyValuePair in this.TempCashTransaction)
            {
                SRInfoType tempCashTransaction = keyValuePair.Value;
                if (tempCashTransaction.TaxCodeId == 0 || !this.HasNonGSTTaxOnLine(tempCashTransaction.TaxCodeId))
                {
                    continue;
                }

                int lineNumber = tempCashTransaction.LineNumber;
                if (lineNumber > nonGSTLastLine)
                {
                    nonGSTLastLine = lineNumber;
                }
            }

            // This is the running remainder of non-GST tax on the check. Each earlier line reduces
            // it by what it stripped, and the last line takes what is left.
            decimal remainingTotalNonGSTTaxOnCheck = this.GetNonGSTTaxTotalOnCheck();
            foreach (CashTransactionDataSet.CashTransactionRow cashRow in cashRows)
            {
                // Lines after the last non-GST line keep their amounts. The remainder trick relies
                // on cashRows listing the last line after the other qualifying lines.
                if (nonGSTLastLine < cashRow.LineNumber)
                {
                    continue;
                }

                // The indexer needs an entry for every cash row, which the loaders guarantee by
                // adding hidden rows as well.
                SRInfoType tempCashTransaction = this.TempCashTransaction[cashRow.RecordID];
                if (tempCashTransaction.TaxCodeId == 0 || tempCashTransaction.IsNotVisible || !this.HasNonGSTTaxOnLine(tempCashTransaction.TaxCodeId))
                {
                    continue;
                }

                int lineNumber = tempCashTransaction.LineNumber;
                // This produces a signed amount, with credits negative. For example, a credit of
                // 55 gives -55 and a debit of 110 gives 110.
                decimal taxableAmt = 0.0m != tempCashTransaction.TheCredit ? -tempCashTransaction.TheCredit : tempCashTransaction.TheDebit;

                // The last line subtracts the whole remainder, so rounding differences from
                // earlier lines land here. For example, with a total of 15.00 and 5.00 already
                // stripped, a last-line debit of 110 becomes 100.
                if (lineNumber == nonGSTLastLine)
                {
                    taxableAmt -= FixNum(2, remainingTotalNonGSTTaxOnCheck);
                }
                else
                {
                    decimal saveTaxableAmt = taxableAmt;
                    TaxCodeDataSet.TaxCodeRow taxCodeRow = this._taxCodeTableHandle.Target.FindByRecordID(tempCashTransaction.TaxCodeId);
                    decimal taxAmt;
                    // Type 0 codes are consolidated, and their non-GST share is derived from the
                    // tax information rows. Other types use the code's own total-to-basis ratio.
                    if (GetTaxType(taxCodeRow) == 0)
                    {
                        // The consolidated rate is the tax fraction of the inclusive amount. For
                        // example, a rate of 15/115 on 115 strips 15, leaving 100.
                        decimal consolTaxByPercent = this.GetConsolidatedNonGSTTax(tempCashTransaction.TaxCodeId, taxInformationRows);
                        taxAmt = taxableAmt * consolTaxByPercent;
                        taxableAmt = FixNum(2, taxableAmt - taxAmt);
                    }
                    else
                    {
                        // This rate is a multiplier. For example, a basis of 100 and a total of 10
                        // give 1/1.1, so a debit of 55 becomes 50.00.
                        decimal taxRateByPercent = this.GetLineNonGSTTaxRate(tempCashTransaction.TaxCodeId);
                        taxableAmt = FixNum(2, taxableAmt * taxRateByPercent);
                    }

                    // The remainder shrinks by exactly what this line lost, in the same example 55
                    // - 50 = 5.
                    remainingTotalNonGSTTaxOnCheck -= FixNum(2, saveTaxableAmt - taxableAmt);
                }

                taxableAmt = FixNum(2, taxableAmt);
                // Both sides are cleared so the adjusted amount lands on one side only: negative
                // amounts become credits and positive ones become debits.
                tempCashTransaction.TheCredit = FixNum(2, 0.0M);
                tempCashTransaction.TheDebit = FixNum(2, 0.0M);
                if (taxableAmt < 0.0M)
                {
                    tempCashTransaction.TheCredit = -taxableAmt;
                }
                else
                {
                    tempCashTransaction.TheDebit = taxableAmt;
                }

                // The entry is written back so the change is kept whether SRInfoType is a value
                // type or a reference type.
                this.TempCashTransaction[cashRow.RecordID] = tempCashTransaction;
            }
        }
        #endregion

        #region Get tax info

        /// <summary>
        /// Loads the general journal entry.
        /// </summary>
        /// <param name="cashRows">The cash rows.</param>
        /// <param name="taxInformationRows">The tax information rows.</param>
        protected void LoadGJEntry(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // Only an empty row list stops the load. Missing tax information does not, and the tax
            // information steps below then do nothing.
            if (!cashRows.Any())
            {
                return;
            }

            int transType = 0;
            foreach (CashTransactionDataSet.CashTransactionRow cashRow in cashRows)
            {
                var tempCashTransaction = new SRInfoType
                {
                    IsNotVisible = true,
                };
                bool notUsed = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, MAX_TAX_TYPES);
                bool isNonGSTEntry = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 15);
                // These are the same two Cf flags the other loaders use to hide a row.
                if (!notUsed && !isNonGSTEntry)
                {
                    tempCashTransaction.IsNotVisible = false;
                    tempCashTransaction.LineNumber = cashRow.LineNumber;
                    if (DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 8))
                    {
                        tempCashTransaction.TheInclusiveCredit = this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
                        tempCashTransaction.TheCredit = this._isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                    }
                    else
                    {
                        tempCashTransaction.TheInclusiveDebit = this._isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
                        tempCashTransaction.TheDebit = this._isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                    }

                    tempCashTransaction.IsInclusiveCalc = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 18);
                    bool isInclusive = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 17);
                    tempCashTransaction.IsInclusive = isInclusive;

                    // Calc. BAS Report Type (Cash Basis only)
                    if (cashRow.LineNumber == 0 && this.TempTaxInfos.Any())
                    {
                        // The type is read from the first tax information record. A value of 2
                        // flips the signs of all tax totals and also enables the non-GST
                        // recalculation below.
                        transType = this.TempTaxInfos[0].BasReportType;
                        if (2 == transType)
                        {
                            this.NegateTaxInfo(true);
                        }
                    }

                    // set Tax code
                    int oldTaxCode = tempCashTransaction.TaxCodeId;
                    tempCashTransaction.TaxCodeId = cashRow.IsTaxCodeRecordIdNull() ? 0 : cashRow.TaxCodeRecordId;

                    // Update the TaxCodeTable record on Code Purpose by type and usage count
                    // Set BAS Report Type (Cash basis only)
                    if (tempCashTransaction.TaxCodeId != oldTaxCode)
                    {
                        this.UpdateTaxCodesInTempHandle(tempCashTransaction.TaxCodeId, oldTaxCode);
                        this.SetBASReportType(transType);
                    }
                }

                this.TempCashTransaction.Add(cashRow.RecordID, tempCashTransaction);
            }

            // only recalc non-gst amnts if debit transaction and lines exist
            // Recalc for any non-tax code amounts
            if ((transType == 2) && this.TempCashTransaction.Any())
            {
                // The non-GST adjustment runs only for BAS type 2 and only when entries were
                // loaded.
                this.RecalculateNonGSTLastLineAmount(cashRows, taxInformationRows);
            }

            bool isTaxInfoEdited = this.TaxInfoHasBeenEdited();

            // Type 2 is passed as the payable flag, with owner 19 and no invoice data. The edited
            // flag chooses between the code-based split and the plain line split.
            this.CalcSalesTaxTotal(transType == 2, 19, null, null, cashRows, isTaxInfoEdited);
        }

        /// <summary>
        /// Calculate Sales Tax Total for any accounts that are tax'd.
        /// </summary>
        /// <param name="isAP">Flag to indicate a payable transaction.</param>
        /// <param name="owner">The owner of the tax information.</param>
        /// <param name="invRow">The invoice entry.</param>
        /// <param name="invLineRows">The invoice line entries.</param>
        /// <param name="cashRows">The cash transaction entries.</param>
        /// <param name="bReapportionTax">Flag to indicate that tax should be recalculate beased upon sales transaction.</param>
        protected void CalcSalesTaxTotal(bool isAP, int owner, SaleAndPurchaseDataSet.SaleAndPurchaseRow invRow, IEnumerable<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow> invLineRows, IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, bool bReapportionTax)
        {
            // The owner selects the split. Owners not listed here leave the tax amounts untouched.
            switch (owner)
            {
                case 8:
                case 9:
                case 26:
                case 27:
                    // These owners split invoice tax, so they need invRow and invLineRows. The
                    // other owners use only cashRows.
                    this.SplitInvoiceTaxAmounts(invRow, invLineRows, bReapportionTax);
                    break;

                case 22:
                    // When reapportioning, the split is by tax code. Otherwise the line split is
                    // always called with false, whatever flag the caller holds.
                    if (bReapportionTax)
                    {
                        this.SplitLineTaxCodeAmounts(22, cashRows);
                    }
                    else
                    {
                        this.SplitLineTaxAmounts(22, cashRows, false);
                    }

                    break;
                case 23:
                    if (bReapportionTax)
                    {
                        this.SplitLineTaxCodeAmounts(23, cashRows);
                    }
                    else
                    {
                        this.SplitLineTaxAmounts(23, cashRows, false);
                    }

                    break;
                case 165:
                    if (bReapportionTax)
                    {
                        // Owner 165 maps to 22 when isAP is set and to 23 when it is not.
                        this.SplitLineTaxCodeAmounts(isAP ? 22 : 23, cashRows);
                    }
                    else
                    {
                        this.SplitLineTaxAmounts(isAP ? 22 : 23, cashRows, false);
                    }

                    break;
                // This is the owner that LoadGJEntry passes.
                case 19:
                    if (bReapportionTax)
                    {
                        this.SplitLineTaxCodeAmounts(19, cashRows);
                    }
                    else
                    {
                        this.SplitLineTaxAmounts(19, cashRows, false);
                    }

                    break;
            }
        }
        #endregion

        #region Init tax info

        /// <summary>
        /// Gets the LineTaxInfo from the Customer Payment or Supplier Payment lines as the GST Rate is required to recalculate
        /// the amount of the last non-GST line.
        ///
        /// PRE: TempTaxInfos must be loaded and use the ConsolidatedTaxInfo
        /// </summary>
        /// <returns>The non-GST Tax Rate</returns>
        protected decimal GetLineNonGSTTaxRate(int taxCodeId)
        {
            // The default multiplier of 1 leaves a line amount unchanged. That is the result for
            // types 0, 3, 5, 7 and 8 and for a zero tax basis.
            decimal taxRateByPercent = FixNum(2, 1.0M);

            // The index is used unchecked in the default branch, so for those types the code must
            // be in TempTaxInfos. RecalculateNonGSTLastLineAmount calls this only after
            // HasNonGSTTaxOnLine has confirmed that.
            int taxIndex = this.FindTaxCodeIndex(taxCodeId);
            TaxCodeDataSet.TaxCodeRow taxCodeRow = this._taxCodeTableHandle.Target.FindByRecordID(taxCodeId);
            short taxType = GetTaxType(taxCodeRow);
            switch (taxType)
            {
                case 0:
                case 3:
                case 5:
                case 7:
                case 8:
                    break;

                default:
                    decimal taxBasis = this.TempTaxInfos[taxIndex].TaxBasis;
                    decimal taxTotal = this.TempTaxInfos[taxIndex].TaxTotal;
                    if (0.0M != taxBasis)
                    {
                        // The ratio of total to basis turns into the ex-tax share of an inclusive
                        // amount. For example, 10/100 = 0.1 gives 1/1.1 ≈ 0.909.
                        taxRateByPercent = taxTotal / taxBasis;

                        // This guard avoids dividing by zero when the total equals minus the
                        // basis. In that case -1 is returned as is.
                        if (-1.0M != taxRateByPercent)
                        {
                            taxRateByPercent = 1.0M / (1.0M + taxRateByPercent);
                        }
                    }

                    break;
            }

            return taxRateByPercent;
        }

        /// <summary>
        /// Gets the GST Consolidated non GST Tax by percent.
        /// </summary>
        /// <param name="taxCodeId">The tax code ID.</param>
        /// <param name="taxInformationRows">The tax information rows.</param>
        /// <returns>%.</returns>
        protected decimal GetConsolidatedNonGSTTax(int taxCodeId, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            decimal taxRateByPercent = FixNum(2, 0.0M);
            decimal taxablePurchases = FixNum(2, 0.0M);
            decimal taxableTax = FixNum(2, 0.0M);

            // Only tax information rows for this code that name a consolidated code are
            // considered.
            List<TaxInformationDataSet.TaxInformationRow> rows = taxInformationRows.AsEnumerable().Where(
                t => t.TaxCodeRecordId == taxCodeId && !t.IsConsolidatedTaxCodeRecordIdNull()).ToList();

            if (rows.Any())
            {
                foreach (TaxInformationDataSet.TaxInformationRow taxInformationRow in rows)
                {
                    TaxCodeDataSet.TaxCodeRow taxCodeRow = this._taxCodeTableHandle.Target.FindByRecordID(taxInformationRow.ConsolidatedTaxCodeRecordId);
                    short taxType = GetTaxType(taxCodeRow);
                    // Types 3, 5, 7 and 8 are skipped. Type 0 is not excluded here, unlike in the
                    // other type checks.
                    switch (taxType)
                    {
                        case 3:
                        case 5:
                        case 7:
                        case 8:
                            break;

                        default:
                            // taxablePurchases keeps only the last qualifying row's basis, while
                            // taxableTax adds up every row's tax.
                            taxablePurchases = FixNum(2, taxInformationRow.TaxBasis);
                            taxableTax += taxInformationRow.TaxTotal;
                            break;
                    }
                }
            }

            // The tax is divided by the basis plus the tax. For example, a basis of 100 and a tax
            // of 15 give 15/115. A zero sum returns 0.
            decimal tempTaxable = taxablePurchases + taxableTax;
            if (tempTaxable != 0.0M)
            {
                taxRateByPercent = taxableTax / tempTaxable;
            }

            return taxRateByPercent;
        }

        /// <summary>
        /// Determines whether the specified tax code has non GST tax on line.
        /// </summary>
        /// <param name="whichTaxCode">The which tax code.</param>
        /// <returns>result.</returns>
        protected bool HasNonGSTTaxOnLine(int whichTaxCode)
        {
            bool result = false;
            // A code missing from TempTaxInfos has no non-GST tax.
            int taxCodeIndex = FindTaxCodeIndex(whichTaxCode);
            if (taxCodeIndex >= 0)
            {
                TaxCodeDataSet.TaxCodeRow taxCodeRow = this._taxCodeTableHandle.Target.FindByRecordID(whichTaxCode);
                short taxType = GetTaxType(taxCodeRow);
                switch (taxType)
                {
                    case 3:
                    case 5:
                    case 7:
                    case 8:
                        break;
                    // A consolidated code carries non-GST tax when any of its element codes does,
                    // so each child is checked through a recursive call.
                    case 0:
                        /* note that for Consolidated Tax, lines must be examined for non-GST taxation,
                         * otherwise amounts will not be re-calculated
                         */
                        if (this.TempCTaxInfos.Any())
                        {
                            List<KeyValuePair<int, TempCTaxInfoType>> childTaxCodes = TempCTaxInfos.AsEnumerable().Where(
                                t => t.Value.OwnerTaxCode == whichTaxCode).ToList();
                            if (childTaxCodes.Any())
                            {
                                foreach (KeyValuePair<int, TempCTaxInfoType> keyValuePair in childTaxCodes)
                                {
                                    int childTaxCode = keyValuePair.Value.ElementTaxCode;
                                    // The search stops at the first element code that reports
                                    // non-GST tax.
                                    result = this.HasNonGSTTaxOnLine(childTaxCode);
                                    if (result)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        // Any other type counts when its tax information total is nonzero.
                        if (this.TempTaxInfos[taxCodeIndex].TaxTotal != 0.0M)
                        {
                            result = true;
                        }

                        break;
                }
            }

            return result;
        }
        #endregion

        #region Recalc Amounts
        /// <summary>
        /// Sets the BAS report type.
        /// </summary>
        /// <param name="basType">Type of the bas.</param>
        protected void SetBASReportType(int basType)
        {
            // With no tax information there is nowhere to store the type.
            if (!this.TempTaxInfos.Any())
            {
                return;
            }

            // The first record is copied out, changed and stored back, so the change holds for
            // value and reference element types alike.
            TempTaxInfoType tempTaxInfoRec = this.TempTaxInfos[0];
            tempTaxInfoRec.BasReportType = basType;
            this.TempTaxInfos[0] = tempTaxInfoRec;
        }

        /// <summary>
        /// Negates the tax information.
        /// </summary>
        /// <param name="bSetTaxInfoRec">if set to <c>true</c> [b set tax information rec].</param>
        protected void NegateTaxInfo(bool bSetTaxInfoRec)
        {
            if (this.TempTaxInfos.Any())
            {
                int count = this.TempTaxInfos.Count;
                // Records are reached by the indexes 0 to Count - 1, so TempTaxInfos must be
                // indexable by every value in that range.
                for (int i = 0; i < count; i++)
                {
                    TempTaxInfoType tempTaxInfoRec = this.TempTaxInfos[i];

                    if (bSetTaxInfoRec)
                    {
                        // Clearing TaxInfoRec is optional and separate from the sign flip.
                        tempTaxInfoRec.TaxInfoRec = 0;
                    }

                    // Zero amounts are left as they are. Calling the method twice restores the
                    // original signs, apart from TaxInfoRec.
                    if (0.0M != tempTaxInfoRec.SubTotal)
                    {
                        tempTaxInfoRec.SubTotal = FixNum(2, -tempTaxInfoRec.SubTotal);
                    }

                    if (0.0M != tempTaxInfoRec.TaxBasis)
                    {
                        tempTaxInfoRec.TaxBasis = FixNum(2, -tempTaxInfoRec.TaxBasis);
                    }

                    if (0.0M != tempTaxInfoRec.TaxTotal)
                    {
                        tempTaxInfoRec.TaxTotal = FixNum(2, -tempTaxInfoRec.TaxTotal);
                    }

                    if (0.0M != tempTaxInfoRec.InclusiveTotal)
                    {
                        tempTaxInfoRec.InclusiveTotal = FixNum(2, -tempTaxInfoRec.InclusiveTotal);
                    }

                    this.TempTaxInfos[i] = tempTaxInfoRec;
                }
            }
        }

        /// <summary>
        /// Recalc tax amounts for Cash transactions based on items that can be edited.
        /// Tax Header amounts can be adjusted and associated tax codes changed on line items..
        /// </summary>
        protected void RecalcCashConsolidatedTaxTotals(bool isAP, IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows)
        {
            // With no rows or no tax information there is nothing to rebuild.
            if (!cashRows.Any())
            {
                return;
            }

            if (!this.TempTaxInfos.Any())
            {
                return;
            }

            int nTaxInfoCount = this.TempTaxInfos.Count;
            for (int whichTaxInfo = 0; whichTaxInfo < nTaxInfoCount; whichTaxInfo++)
            {
                // Only records with TempTaxType 0 are cleared and rebuilt from the lines. Other
                // records keep their loaded totals.
                if (0 == this.TempTaxInfos[whichTaxInfo].TempTaxType)
                {
                    TempTaxInfoType tempTaxInfoRec = this.TempTaxInfos[whichTaxInfo];
                    tempTaxInfoRec.TaxTotal = 0.0M;
                    this.TempTaxInfos[whichTaxInfo] = tempTaxInfoRec;
                }
            }

            // need to go through all of the line entries and find those that have tax codes and
            // adjust the correct tax total amounts
            foreach (CashTransactionDataSet.CashTransactionRow cashRow in cashRows)
            {
                // need to get the tax amount for this line
                SRInfoType tempCashTransaction = this.TempCashTransaction[cashRow.RecordID];
                int whichTaxCode = cashRow.IsTaxCodeRecordIdNull() ? 0 : cashRow.TaxCodeRecordId;
                // A line's tax is the gap between its inclusive and exclusive amounts, debits
                // minus credits. For example, an inclusive debit of 110 over a debit of 100 gives
                // 10.
                decimal taxAmountCurrency = tempCashTransaction.TheInclusiveDebit - tempCashTransaction.TheDebit - (tempCashTransaction.TheInclusiveCredit - tempCashTransaction.TheCredit);
                // FixSign is given the opposite of isAP, so payable and receivable transactions
                // are passed the opposite flag.
                taxAmountCurrency = FixSign(!isAP, taxAmountCurrency);

                // The tax code is read from the cash row itself, and untaxed lines and zero tax
                // amounts add nothing.
                if (whichTaxCode != 0 && !(taxAmountCurrency == 0.0M))
                {
                    // Update total for the TaxCode in the TaxInfoHandle
                    int taxIndex = this.FindTaxCodeIndex(whichTaxCode);
                    // Tax is added only to a record that exists and has TempTaxType 0, the same
                    // kind cleared above.
                    if (taxIndex >= 0 && this.TempTaxInfos[taxIndex].TempTaxType == 0)
                    {
                        TempTaxInfoType tempTaxInfoRec = this.TempTaxInfos[taxIndex];
                        tempTaxInfoRec.TaxTotal = FixNum(2, tempTaxInfoRec.TaxTotal + taxAmountCurrency);
                        // The inclusive total is recomputed from the updated tax total each time,
                        // so it always equals TaxTotal plus SubTotal after each line.
                        tempTaxInfoRec.InclusiveTotal = FixNum(2, tempTaxInfoRec.TaxTotal + tempTaxInfoRec.SubTotal);
                        this.TempTaxInfos[taxIndex] = tempTaxInfoRec;
                    }
                }
            }
        }
        #endregion
    }
}
