/*
 * Splits the tax on sales and purchase invoices and on cash transactions across the tax codes
 * involved, and records the amounts line by line. SplitInvoiceTaxAmounts and SplitLineTaxAmounts
 * pick the routine to run. AUSplitInvoiceTaxAmounts and SplitSRLineTaxAmounts reset the per-code
 * counters in TempTaxInfos and the withholding and ABN pools, then build a per-code amount array
 * for each line and pass it to AUCalcLineTaxTotal. Results are stored in TransactionsTaxAmt, and
 * invoice freight in TransactionsFreightTax. AUCalcLineTaxTotal seeds the shared fields
 * _taxLeftToAllocate and _taxRateLeftToAllocate, and the per-code helpers then use those fields up
 * in a fixed order. Each code counts its uses against IsUsed, so on its last use it takes whatever
 * is left of its total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using SaleAndPurchaseRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow;
using SaleAndPurchaseLineRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow;
using CashTransactionRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionDataSet.CashTransactionRow;
using TaxCodeRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSet.TaxCodeRow;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public partial class TaxTransactionMigrationTask : IMigrationTask, IDisposable
    {
        #region Tax codes calculation

        /// <summary>
        /// Adds this code's share of a stored total to taxArray for an amount of dollarVal. Except
        /// on the code's last use, the share is proportional: rate = TempTotal / AbsTaxBasis, and
        /// both of those are reduced by what is consumed. Example: TempTotal 10, AbsTaxBasis 100,
        /// dollarVal -30 gives rate 0.1 and tax 3, leaving a basis of 70 and a TempTotal of 7.
        /// </summary>
        protected void CalcCodeTaxTotal(int taxCodeId, decimal dollarVal, ref Dictionary<int, decimal[]> taxArray)
        {
            var i = FindTaxCodeIndex(taxCodeId);

            // An unknown code, or one with IsUsed zero or less, returns at once, so its Count and
            // TempTaxInfos stay untouched.
            if (i < 0 || TempTaxInfos[i].IsUsed <= 0)
                return;

            var tax = FixNum(2, 0.0m);
            var taxInfo = TempTaxInfos[i];
            // Count is incremented before the last-use test below, so the call where Count reaches
            // IsUsed takes the whole remainder.
            taxInfo.Count++;

            if (taxInfo.TempTaxType == (int)TaxType.Consolidated)
            {
                if (TempCTaxInfos.Any())
                {
                    var tCTaxCodes = TempCTaxInfos.AsEnumerable().Where(t => t.Value.OwnerTaxCode == taxCodeId).ToList();
                    if (tCTaxCodes.Any())
                    {
                        // ReSharper disable once LoopCanBeConvertedToQuery
                        foreach (var r in tCTaxCodes)
                        {
                            int elementTaxCodeId = r.Value.ElementTaxCode;
                            if (FindTaxCodeIndex(elementTaxCodeId) >= 0)
                                CalcCodeTaxTotal(elementTaxCodeId, dollarVal, ref taxArray);
                        }
                    }
                }
            }
            else
            {
                // On the last use, the code takes all of the remaining TempTotal, so earlier
                // rounding cannot leave part of the total unallocated.
                if (taxInfo.Count >= taxInfo.IsUsed)
                    tax = FixNum(2, taxInfo.TempTotal);
                else
                {
                    decimal basTax = FixNum(2, taxInfo.AbsTaxBasis);
                    decimal gupTax = taxInfo.TempTotal;
                    decimal rate = basTax != 0.0m ? gupTax / basTax : FixNum(2, 0.0m);
                    // The basis is reduced by the absolute amount, so credits and purchases use up
                    // the basis the same way sales do.
                    dollarVal = RoundingUtility.Abs(dollarVal);
                    tax = FixNum(4, dollarVal * rate);
                    tax = FixNum(2, tax);
                    taxInfo.AbsTaxBasis = FixNum(2, taxInfo.AbsTaxBasis - dollarVal);
                    taxInfo.TempTotal = FixNum(2, gupTax - tax);
                }
            }

            // Tax is recorded only when taxArray already has an entry for the code. It goes into
            // the slot for its own type and also into the Consolidated slot, except for import
            // duty.
            if (tax != 0.0m && taxArray.ContainsKey(taxCodeId))
            {
                var taxArr = taxArray[taxCodeId];
                taxArr[taxInfo.TempTaxType] += FixNum(2, tax);
                if (taxInfo.TempTaxType != (int)TaxType.ImportDuty)
                    taxArr[(int)TaxType.Consolidated] += FixNum(2, tax);
                taxArray[taxCodeId] = taxArr;
            }

            // Stores the updated Count, AbsTaxBasis and TempTotal back into TempTaxInfos, so later
            // calls see the reduced remainders.
            TempTaxInfos[i] = taxInfo;
        }

        #endregion Tax codes calculation

        #region New calculation & Split calls

        /// <summary>
        /// Splits the tax on one invoice's freight and item lines by code. The counters are reset
        /// first, because the last-use logic in the helpers depends on Count starting from zero for
        /// each invoice.
        /// </summary>
        protected void AUSplitInvoiceTaxAmounts(SaleAndPurchaseRow invRow, IEnumerable<SaleAndPurchaseLineRow> invLineRows)
        {
            if (!TempTaxInfos.Any()) return;
            int taxCnt = TempTaxInfos.Count;
            // Reset all temporary variables used in the calculations
            for (int j = 0; j < taxCnt; j++)
            {
                if (TempTaxInfos.ContainsKey(j))
                {
                    TempTaxInfoType resetInfo = TempTaxInfos[j];
                    resetInfo.Count = 0;
                    resetInfo.TempTotal = 0;
                    TempTaxInfos[j] = resetInfo;
                }
            }
            // The pools hold the withholding and ABN amounts already allocated, so the last-use
            // remainder for those types is worked out within this invoice only.
            _taxWithHoldingPool = 0.0m;
            _taxABNPool = 0.0m;

            decimal freight = _isMulticurrency ? invRow.TotalFreightForeign : invRow.TotalFreight;
            decimal incFreight = _isMulticurrency ? invRow.TotalInclusiveFreightForeign : invRow.TotalInclusiveFreight;
            bool isPurchase = invRow.IsPurchase;
            // Purchases negate both the amount and the tax. Example: freight 100 and inclusive
            // freight 110 on a purchase give an amount of -100 and a line tax of -10.
            decimal amt = isPurchase ? -freight : freight;
            int? taxCodeId = invRow.IsTaxCodeRecordIdNull() ? (int?)null : invRow.TaxCodeRecordId;
            decimal lineTax = incFreight - freight;
            lineTax = isPurchase ? -lineTax : lineTax;
            if (taxCodeId != null)
            {
                // TransactionsFreightTax is replaced only when the invoice header has a tax code.
                // Otherwise it keeps whatever was there before.
                TransactionsFreightTax = new Dictionary<int, decimal[]>();
                TaxCodeRow dRow = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId.Value);

                // A consolidated code gets an array for each of its elements through
                // NewConsolidatedTaxArray. A plain code gets a single array under its own id.
                if(TaxCodeIsConsolidated(dRow))
                    NewConsolidatedTaxArray(taxCodeId.Value, ref TransactionsFreightTax);
                else
                {
                    decimal[] taxAmts = NewTaxArray();
                    TransactionsFreightTax.Add(taxCodeId.Value, taxAmts);
                }
                AUCalcLineTaxTotal(taxCodeId.Value, amt, ref TransactionsFreightTax, lineTax);
            }

            // Only Item lines are split. A line without a tax code leaves TransactionsTaxAmt
            // unchanged for its RecordID.
            List<SaleAndPurchaseLineRow> invNormalLineRows = invLineRows.Where(invLineRow => invLineRow.LineType == (int)LineType.Item).ToList();
            if (!invNormalLineRows.Any()) return;
            foreach (SaleAndPurchaseLineRow lRow in invNormalLineRows)
            {
                decimal lineAmt = _isMulticurrency ? lRow.TotalAmountForeign : lRow.TotalAmount;
                decimal amtInc = _isMulticurrency ? lRow.InclusiveAmountForeign : lRow.InclusiveAmount;
                amt = isPurchase ? -lineAmt : lineAmt;
                taxCodeId = lRow.IsTaxCodeRecordIdNull() ? (int?)null : lRow.TaxCodeRecordId;
                lineTax = amtInc - lineAmt;
                lineTax = isPurchase ? -lineTax : lineTax;
                if (taxCodeId != null)
                {
                    var taxCodes = new Dictionary<int, decimal[]>();
                    TaxCodeRow dRow = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId.Value);

                    if (TaxCodeIsConsolidated(dRow))
                        NewConsolidatedTaxArray(taxCodeId.Value, ref taxCodes);
                    else
                    {
                        decimal[] taxAmts = NewTaxArray();
                        taxCodes.Add(taxCodeId.Value, taxAmts);
                    }

                    AUCalcLineTaxTotal(taxCodeId.Value, amt, ref taxCodes, lineTax);

                    // Results are keyed by line RecordID, and a repeated RecordID overwrites the
                    // earlier split.
                    if (TransactionsTaxAmt.ContainsKey(lRow.RecordID))
                        TransactionsTaxAmt[lRow.RecordID] = taxCodes;
                    else
                        TransactionsTaxAmt.Add(lRow.RecordID, taxCodes);
                }
            }
        }

        /// <summary>
        /// Spreads lineTax over the codes in proportion to their rates. The two shared fields start
        /// at the code's Rate and at lineTax, and every helper called below subtracts what it
        /// consumes from them.
        /// </summary>
        protected void AUCalcLineTaxTotal(int taxCodeId, decimal dollarVal, ref Dictionary<int, decimal[]> taxArray, decimal lineTax)
        {
            decimal tempCTotal;
            int i = FindTaxCodeIndex(taxCodeId);

            if (i < 0 || TempTaxInfos[i].IsUsed <= 0)
                return;

            TempTaxInfoType taxInfo = TempTaxInfos[i];

            _taxRateLeftToAllocate = taxInfo.Rate;
            _taxLeftToAllocate = lineTax;

            if (taxInfo.TempTaxType == (int)TaxType.Consolidated)
            {
                if (TempCTaxInfos.Any())
                {
                    TaxCodeRow consTaxCode = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId);
                    // A threshold element takes its full TaxTotal first. That amount and its Rate
                    // come off the remainders, so the later elements share only what is left.
                    if (ConsolidatedContainsTaxType(consTaxCode, (int)TaxType.Threshold))
                    {
                        TaxCodeRow threshCode = ConsolidatedThresholdCode(consTaxCode);
                        int threshTaxCodeId = threshCode != null ? threshCode.RecordID : 0;
                        int i2 = FindTaxCodeIndex(threshTaxCodeId);
                        if (i2 >= 0)
                        {
                            tempCTotal = TempTaxInfos[i2].TaxTotal;
                            _taxLeftToAllocate -= tempCTotal;
                            _taxRateLeftToAllocate -= TempTaxInfos[i2].Rate;

                            if (taxArray.ContainsKey(threshTaxCodeId))
                            {
                                var taxArr = taxArray[threshTaxCodeId];
                                taxArr[(int)TaxType.Threshold] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                                taxArr[(int)TaxType.Consolidated] += FixNum(2, tempCTotal);
                                taxArray[threshTaxCodeId] = taxArr;
                            }
                        }
                    }
                    // Import Duty has to be done first
                    if (ConsolidatedContainsTaxType(consTaxCode, (int)TaxType.ImportDuty))
                    {
                        // Import duty is computed from dollarVal through the code's
                        // TaxTotal/TaxBasis ratio. It reduces only the remaining rate, not the
                        // remaining tax, and it is not added to the Consolidated slot.
                        List<KeyValuePair<int, TempCTaxInfoType>> tCTaxCodeImportDuty = TempCTaxInfos.AsEnumerable().Where(t => t.Value.OwnerTaxCode == taxCodeId).ToList();

                        if (tCTaxCodeImportDuty.Any())
                        {
                            // ReSharper disable once LoopCanBeConvertedToQuery
                            foreach (var itm in tCTaxCodeImportDuty)
                            {
                                int i1 = itm.Value.ElementTaxCode;
                                i = FindTaxCodeIndex(i1);
                                if (i >= 0 && TempTaxInfos[i].TempTaxType == (int)TaxType.ImportDuty)
                                {

                                    tempCTotal = CalcImportDutyLineCodeTax(i1, dollarVal);

                                    TaxCodeRow tRow = _taxCodeTableHandle.Target.FindByRecordID(i1);
                                    short iTaxType = GetTaxType(tRow);

                                    if (taxArray.ContainsKey(i1))
                                    {
                                        var taxArr = taxArray[i1];
                                        taxArr[iTaxType] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                                        taxArray[i1] = taxArr;
                                    }
                                }
                            }
                        }
                    }

                    // Other tax codes in the consolidated that are not of the above tax types
                    List<KeyValuePair<int, TempCTaxInfoType>> tCTaxCodes = TempCTaxInfos.AsEnumerable().Where(t => t.Value.OwnerTaxCode == taxCodeId).ToList();

                    // ABN elements are allocated next, then withholding, then the other elements.
                    // Because each CalcNormalLineCodeTax call reduces the shared remainders, this
                    // order decides which element absorbs the rounding left at the end.
                    if (tCTaxCodes.Any())
                    {
                        // Collects the elements that are not threshold, import duty or ABN, keyed
                        // as in TempCTaxInfos. Unknown codes are left out.
                        var tCTaxCodeOthers = new Dictionary<int, TempCTaxInfoType>();
                        foreach (var itm in tCTaxCodes)
                        {
                            int i1 = itm.Value.ElementTaxCode;
                            i = FindTaxCodeIndex(i1);
                            // ReSharper disable once PossibleInvalidOperationException
                            if (i >= 0 && TempTaxInfos[i].TempTaxType == (int)TaxType.ABN)
                            {
                                tempCTotal = CalcNormalLineCodeTax(i1); // Other tax code types should be normal
                                
                                TaxCodeRow tRow = _taxCodeTableHandle.Target.FindByRecordID(i1);
                                short iTaxType = GetTaxType(tRow);

                                if (taxArray.ContainsKey(i1))
                                {
                                    var taxArr = taxArray[i1];
                                    taxArr[iTaxType] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                                    taxArr[(int)TaxType.Consolidated] += FixNum(2, tempCTotal);
                                    taxArray[i1] = taxArr;
                                }
                            }
                            else if(i >= 0 && TempTaxInfos[i].TempTaxType != (int)TaxType.Threshold && TempTaxInfos[i].TempTaxType != (int)TaxType.ImportDuty)
                            {
                                tCTaxCodeOthers.Add(itm.Key, itm.Value);
                            }
                        }

                        // Withholding elements among the remaining ones are allocated before the
                        // plain elements.
                        foreach (var itm in tCTaxCodeOthers)
                        {
                            int i1 = itm.Value.ElementTaxCode;
                            i = FindTaxCodeIndex(i1);
                            // ReSharper disable once PossibleInvalidOperationException
                            if (i >= 0 && TempTaxInfos[i].TempTaxType == (int)TaxType.WithholdingTax)
                            {
                                tempCTotal = CalcNormalLineCodeTax(i1); // Other tax code types should be normal
                                
                                TaxCodeRow tRow = _taxCodeTableHandle.Target.FindByRecordID(i1);
                                short iTaxType = GetTaxType(tRow);

                                if (taxArray.ContainsKey(i1))
                                {
                                    var taxArr = taxArray[i1];
                                    taxArr[iTaxType] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                                    taxArr[(int)TaxType.Consolidated] += FixNum(2, tempCTotal);
                                    taxArray[i1] = taxArr;
                                }
                            }
                        }

                        // Other normals
                        foreach (var itm in tCTaxCodeOthers)
                        {
                            int i1 = itm.Value.ElementTaxCode;
                            i = FindTaxCodeIndex(i1);
                            // ReSharper disable once PossibleInvalidOperationException
                            if (i >= 0 && TempTaxInfos[i].TempTaxType != (int)TaxType.Threshold
                                && TempTaxInfos[i].TempTaxType != (int)TaxType.ImportDuty
                                && TempTaxInfos[i].TempTaxType != (int)TaxType.WithholdingTax
                                && TempTaxInfos[i].TempTaxType != (int)TaxType.ABN)
                            {
                                tempCTotal = CalcNormalLineCodeTax(i1); // Other tax code types should be normal

                                TaxCodeRow tRow = _taxCodeTableHandle.Target.FindByRecordID(i1);
                                short iTaxType = GetTaxType(tRow);

                                if (taxArray.ContainsKey(i1))
                                {
                                    var taxArr = taxArray[i1];
                                    taxArr[iTaxType] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                                    taxArr[(int)TaxType.Consolidated] += FixNum(2, tempCTotal);
                                    taxArray[i1] = taxArr;
                                }
                            }
                        }
                    }
                }
            }
            else if (TempTaxInfos[i].TempTaxType == (int)TaxType.ImportDuty)
            {
                // A standalone import-duty code is not added to the Consolidated slot, just as for
                // import duty inside a consolidated code.
                tempCTotal = CalcImportDutyLineCodeTax(taxCodeId, dollarVal);
                
                TaxCodeRow tRow = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId);
                short iTaxType = GetTaxType(tRow);

                if (taxArray.ContainsKey(taxCodeId))
                {
                    var taxArr = taxArray[taxCodeId];
                    taxArr[iTaxType] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                    taxArray[taxCodeId] = taxArr;
                }
            }
            else
            {
                // A standalone threshold code takes its stored TaxTotal instead of a share of
                // lineTax.
                if (TempTaxInfos[i].TempTaxType == (int)TaxType.Threshold)
                {
                    tempCTotal = TempTaxInfos[i].TaxTotal;
                    _taxLeftToAllocate -= tempCTotal;
                    _taxRateLeftToAllocate -= TempTaxInfos[i].Rate;
                }
                else
                    tempCTotal = CalcNormalLineCodeTax(taxCodeId);

                TaxCodeRow tRow = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId);
                short iTaxType = GetTaxType(tRow);

                if (taxArray.ContainsKey(taxCodeId))
                {
                    var taxArr = taxArray[taxCodeId];
                    taxArr[iTaxType] += FixNum(2, tempCTotal); // Store tax calc on the tax code
                    taxArr[(int)TaxType.Consolidated] += FixNum(2, tempCTotal);
                    taxArray[taxCodeId] = taxArr;
                }
            }
        }

        /// <summary>
        /// Returns this code's share of the remaining line tax: Rate / remaining rate × remaining
        /// tax. Example: rates 4 and 6 with a line tax of 15 give the first code 4/10 × 15 = 6,
        /// then the second 6/6 × 9 = 9. The last code in the order therefore takes the exact
        /// remainder. Callers must have checked that the code exists, because the index is not
        /// tested here.
        /// </summary>
        protected decimal CalcNormalLineCodeTax(int taxCodeId)
        {
            decimal tax;
            int i = FindTaxCodeIndex(taxCodeId);
            TempTaxInfoType taxInfo = TempTaxInfos[i];

            taxInfo.Count++;
            decimal theTaxRate = taxInfo.Rate;
            // When the remaining rate is zero, the tax is zero and the last-use correction below
            // is skipped too.
            if (0.0m != _taxRateLeftToAllocate)
            {
                tax = (theTaxRate / _taxRateLeftToAllocate) * _taxLeftToAllocate;
                if ((int)TaxType.WithholdingTax != taxInfo.TempTaxType
                    && (int)TaxType.ABN != taxInfo.TempTaxType)
                {
                    // Before the last use, the share is added to TempTotal. On the last use, the
                    // share is replaced by TaxTotal minus TempTotal, so the uses together add up
                    // exactly to TaxTotal.
                    if (taxInfo.Count < taxInfo.IsUsed)
                        taxInfo.TempTotal = FixNum(2, taxInfo.TempTotal + tax);
                    else
                    {
                        tax = FixNum(2, taxInfo.TaxTotal - taxInfo.TempTotal);
                        taxInfo.TempTotal = FixNum(2, taxInfo.TempTotal + tax);
                    }
                }
            }
            else tax = 0m;

            switch (taxInfo.TempTaxType)
            {
                case (int)TaxType.WithholdingTax:
                    if (taxInfo.Count < taxInfo.IsUsed)
                    {
                        // Before the last use, withholding is rounded at one place and then at
                        // zero places. This is done on the absolute value and the sign is
                        // restored, so a negative amount rounds the same way as its positive
                        // counterpart.
                        decimal whTax1 = (0.0m <= tax) ?
                            RoundingUtility.Round(tax, 1) : -RoundingUtility.Round(RoundingUtility.Abs(tax), 1);
                        tax = (0.0m <= tax) ?
                            RoundingUtility.Round(whTax1, 0) : -RoundingUtility.Round(RoundingUtility.Abs(whTax1), 0);
                        _taxWithHoldingPool += tax;
                    }
                    else
                    {
                        // On the last use, withholding takes TaxTotal minus what the pool has
                        // already allocated in this transaction.
                        tax = taxInfo.TaxTotal - _taxWithHoldingPool;
                        _taxWithHoldingPool += tax;
                    }
                    break;
                case (int)TaxType.ABN:
                    if (taxInfo.Count < taxInfo.IsUsed)
                    {
                        // ABN is rounded up with RoundUp at zero places, with no separate handling
                        // for negative amounts. The last use again settles against the pool.
                        tax = RoundingUtility.RoundUp(tax, 0);
                        _taxABNPool += tax;
                    }
                    else
                    {
                        tax = taxInfo.TaxTotal - _taxABNPool;
                        _taxABNPool += tax;
                    }
                    break;
            }

            // The final tax, after rounding or last-use adjustment, comes off the remaining tax,
            // so the next code's share reflects this rounding.
            _taxLeftToAllocate -= FixNum(2, tax);
            _taxRateLeftToAllocate -= theTaxRate;
            TempTaxInfos[i] = taxInfo;

            return tax;
        }

        /// <summary>
        /// Import duty for an amount: dollarVal × TaxTotal / TaxBasis. Example: TaxTotal 50,
        /// TaxBasis 1000 and dollarVal 200 give 10. A zero basis gives a tax of zero, and dollarVal
        /// keeps its sign.
        /// </summary>
        protected decimal CalcImportDutyLineCodeTax(int taxCodeId, decimal dollarVal)
        {
            decimal tmpCTotalRate = 0.0m;
            int i = FindTaxCodeIndex(taxCodeId);
            TempTaxInfoType taxInfo = TempTaxInfos[i];
            taxInfo.Count++;
            decimal tax;
            if (taxInfo.Count < taxInfo.IsUsed)
            {
                decimal tmpCTotal = FixNum(2, taxInfo.TaxBasis);
                if (tmpCTotal != 0.0m)
                    tmpCTotalRate = (taxInfo.TaxTotal) / (tmpCTotal);
                tax = FixNum(2, dollarVal * tmpCTotalRate);
                taxInfo.TempTotal = FixNum(2, taxInfo.TempTotal + tax);
            }
            else
                tax = FixNum(2, taxInfo.TaxTotal - taxInfo.TempTotal);

            // Only the rate is reduced. The remaining tax is left for the other codes.
            _taxRateLeftToAllocate -= taxInfo.Rate;
            TempTaxInfos[i] = taxInfo;
            return tax;
        }

        #endregion New calculation & Split calls

        #region split tax amounts on invoices and cash transactions

        /// <summary>
        /// When bSplitCodes is true, the code-level split runs. Otherwise the line-by-line split in
        /// this class runs.
        /// </summary>
        protected void SplitInvoiceTaxAmounts(SaleAndPurchaseRow invRow, IEnumerable<SaleAndPurchaseLineRow> invLineRows, bool bSplitCodes)
        {
            if (bSplitCodes)
                AUSplitInvoiceTaxCodeAmounts(invRow, invLineRows);
            else
                AUSplitInvoiceTaxAmounts(invRow, invLineRows);
        }

        /// <summary>
        /// Cash transactions default to the line-by-line split unless bSplitCodes is true.
        /// </summary>
        protected void SplitLineTaxAmounts(int owner, IEnumerable<CashTransactionRow> cashRows, bool bSplitCodes = false)
        {
            if (bSplitCodes)
                SplitLineTaxCodeAmounts(owner, cashRows);
            else
                SplitSRLineTaxAmounts(owner, cashRows);
        }

        /// <summary>
        /// Returns the flag passed to FixSign. It is true for receipts and for payments reported as
        /// Purchases. It is false for other payments, general journals and any other type.
        /// </summary>
        protected bool SignOnAmount(int transType, int basReportType)
        {
            bool result = false;
            switch (transType)
            {
                case (int)CashType.CashPayment:
                    result = (int)BasReportType.Purchases == basReportType;
                    break;
                case (int)CashType.CashReceipt:
                    result = true;
                    break;
                case (int)CashType.GeneralJournal:
                    break;
                default:
                    break;
            }
            return result;
        }


        /// <summary>
        /// Splits the tax on one group of cash rows by code. It resets the same counters and pools
        /// as the invoice routine, and also TempTotalAmt.
        /// </summary>
        protected void SplitSRLineTaxAmounts(int owner, IEnumerable<CashTransactionRow> cashRows)
        {
            if (!cashRows.Any() || !TempTaxInfos.Any())
                return;
            int basReportType = 0;
            int taxCnt = TempTaxInfos.Count;
            for (int j = 0; j < taxCnt; j++)
            {
                if (TempTaxInfos.ContainsKey(j))
                {
                    TempTaxInfoType resetInfo = TempTaxInfos[j];
                    resetInfo.Count = 0;
                    resetInfo.TempTotal = 0;
                    resetInfo.TempTotalAmt = 0;
                    TempTaxInfos[j] = resetInfo;
                }
            }

            _taxWithHoldingPool = 0.0m;
            _taxABNPool = 0.0m;
            // For payments, the report type is read from the entry under key 0, so that entry must
            // exist.
            if (owner == (int)CashType.CashPayment && taxCnt != 0)
                basReportType = TempTaxInfos[0].BasReportType;

            bool signOnAmt = SignOnAmount(owner, basReportType);

            foreach (CashTransactionRow cashRow in cashRows)
            {
                // Takes tax as the difference between the inclusive and exclusive credit and debit
                // values. Example: TheInclusiveCredit 110, TheCredit 100 and no debit give a line
                // tax of 10 and an amount of 100, before FixSign applies the sign.
                decimal lineInc = FixNum(2, TempCashTransaction[cashRow.RecordID].TheInclusiveCredit - TempCashTransaction[cashRow.RecordID].TheCredit);
                decimal lineExc = FixNum(2, TempCashTransaction[cashRow.RecordID].TheInclusiveDebit - TempCashTransaction[cashRow.RecordID].TheDebit);
                decimal lineTax = FixNum(2, FixSign(signOnAmt, (lineInc - lineExc)));
                decimal lineAmt = FixNum(2, FixSign(signOnAmt, TempCashTransaction[cashRow.RecordID].TheCredit - TempCashTransaction[cashRow.RecordID].TheDebit));

                int? taxCodeId = cashRow.IsTaxCodeRecordIdNull() ? (int?)null : cashRow.TaxCodeRecordId;
                // Every cash row gets an entry in TransactionsTaxAmt. A row without a tax code
                // gets an empty dictionary, replacing any earlier entry.
                var taxCodes = new Dictionary<int, decimal[]>();
                if (taxCodeId != null)
                {
                    TaxCodeRow dRow = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId.Value);

                    if (TaxCodeIsConsolidated(dRow))
                        NewConsolidatedTaxArray(taxCodeId.Value, ref taxCodes);
                    else
                    {
                        decimal[] taxAmts = NewTaxArray();
                        taxCodes.Add(taxCodeId.Value, taxAmts);
                    }
                    AUCalcLineTaxTotal(taxCodeId.Value, lineAmt, ref taxCodes, lineTax);
                }

                if (TransactionsTaxAmt.ContainsKey(cashRow.RecordID))
                    TransactionsTaxAmt[cashRow.RecordID] = taxCodes;
                else
                    TransactionsTaxAmt.Add(cashRow.RecordID, taxCodes);
            }
        }

        #endregion
    }
}
