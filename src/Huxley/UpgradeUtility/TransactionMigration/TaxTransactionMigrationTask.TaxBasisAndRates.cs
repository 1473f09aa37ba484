using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using PrmReader;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Task to migrate Tax Transaction
    /// </summary>
    public partial class TaxTransactionMigrationTask : IMigrationTask
    {
        #region Methods

        #region Tax Amount Calculation

        /// <summary>
        /// Split a line's  TaxCodeAmount into individual Tax Code masks (useful for consolidated tax codes)  
        /// Loop through the cash lines  - 
        ///     Calculate the tax amount for specified system and store it in a table ( TransactionsTaxAmt)
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="cashRows"></param>
        protected void SplitLineTaxCodeAmounts(int owner, IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows)
        {
            // Nothing is written to TransactionsTaxAmt when there are no cash rows or no tax
            // infos, so any entries left from an earlier call stay as they were.
            if (!cashRows.Any() || !TempTaxInfos.Any()) return;

            // Setup the tax basis for each tax code.
            RecalcAbsTaxBasisTotals(LineStructType.CashStructType, null, null, cashRows, true);

            // Lines without a tax code get no tax table at all, so they never show up in
            // TransactionsTaxAmt.
            var lineRows = cashRows.Where(row => !row.IsTaxCodeRecordIdNull()).ToList();

            if (!lineRows.Any()) return;

            // For each line we are going to calculate for each tax code.
            foreach (CashTransactionDataSet.CashTransactionRow currentRow in lineRows)
            {
                int currentTaxCodeId = currentRow.TaxCodeRecordId;

                // Bit 17 of Cf picks between the inclusive and exclusive amounts; the same bit is
                // read in RecalcAbsTaxBasisTotals, so the two must stay in step.
                var isInclusive = DataConversionUtility.GetBooleanFromBitFields(currentRow.Cf, 17);

                decimal dbLineTotal = 0.0M;

                // Owners other than 19, 1, 165, 22 and 23 fall through with dbLineTotal left at
                // zero, and that zero is still passed into the tax calculation.
                switch (owner)
                {
                    case 19:
                    {
                        int taxReportType = 0;

                        // Only the first tax info is read, because the report type is taken to be
                        // the same for every tax code on the transaction.
                        if (TempTaxInfos.Any())
                            taxReportType = TempTaxInfos[0].BasReportType; // the TaxReportType does not change 
                                                                                            // across all tax codes for the same cash transaction

                        var thisRowCreditValue = TempCashTransaction[currentRow.RecordID].TheCredit;
                        var thisRowInclusiveCreditValue = TempCashTransaction[currentRow.RecordID].TheInclusiveCredit;
                        var thisRowDebitValue = TempCashTransaction[currentRow.RecordID].TheDebit;
                        var thisRowInclusiveDebitValue = TempCashTransaction[currentRow.RecordID].TheInclusiveDebit;

                        // A credit takes priority, and only an exact zero credit makes the debit
                        // count, as a negated value. For example, credit 0 and debit 50 gives -50,
                        // which report type 2 turns back into 50.
                        if (0.0M != thisRowCreditValue)
                        {
                            dbLineTotal = isInclusive ? thisRowInclusiveCreditValue : thisRowCreditValue;
                            // Check to see if this is a negative tax line - these are really tax rebates - e.g. GST adjustments
                            if (2 == taxReportType) // negate the value as this is a tax rebate
                                dbLineTotal = -dbLineTotal;
                        }
                        else
                        {
                            // The debit is negated here before the rebate check, so for report
                            // type 2 a debit line ends up positive and a credit line negative.
                            dbLineTotal = isInclusive ? -thisRowInclusiveDebitValue : -thisRowDebitValue;
                            // Check to see if this is a negative tax line - these are really tax rebates - e.g. GST adjustments
                            if (2 == taxReportType) // negate the value as this is a tax rebate
                                dbLineTotal = -dbLineTotal;
                        }
                        break;
                    }

                    case 1:
                    case 165:

                        if (isInclusive)
                        {
                            var thisRowInclusiveCreditValue = TempCashTransaction[currentRow.RecordID].TheInclusiveCredit;
                            var thisRowInclusiveDebitValue = TempCashTransaction[currentRow.RecordID].TheInclusiveDebit;

                            if (0.0M != thisRowInclusiveCreditValue)
                                dbLineTotal = thisRowInclusiveCreditValue;
                            else
                                dbLineTotal = -thisRowInclusiveDebitValue;
                        }
                        else
                        {
                            var thisRowCreditValue = TempCashTransaction[currentRow.RecordID].TheCredit;
                            var thisRowDebitValue = TempCashTransaction[currentRow.RecordID].TheDebit;

                            if (0.0M != thisRowCreditValue)
                                dbLineTotal = thisRowCreditValue;
                            else
                                dbLineTotal = -thisRowDebitValue;
                        }
                        break;

                    // Owner 22 has the opposite sign to owners 1, 165 and 23: a credit gives a
                    // negative total and a debit a positive one.
                    case 22:

                        if (isInclusive)
                        {
                            var thisRowInclusiveCreditValue = TempCashTransaction[currentRow.RecordID].TheInclusiveCredit;
                            var thisRowInclusiveDebitValue = TempCashTransaction[currentRow.RecordID].TheInclusiveDebit;

                            if (0.0M != thisRowInclusiveCreditValue)
                                dbLineTotal = -thisRowInclusiveCreditValue;
                            else
                                dbLineTotal = thisRowInclusiveDebitValue;
                        }
                        else
                        {
                            var thisRowCreditValue = TempCashTransaction[currentRow.RecordID].TheCredit;
                            var thisRowDebitValue = TempCashTransaction[currentRow.RecordID].TheDebit;

                            if (0.0M != thisRowCreditValue)
                                dbLineTotal = -thisRowCreditValue;
                            else
                                dbLineTotal = thisRowDebitValue;
                        }
                        break;

                    case 23:
                        if (isInclusive)
                        {
                            var thisRowInclusiveCreditValue = TempCashTransaction[currentRow.RecordID].TheInclusiveCredit;
                            var thisRowInclusiveDebitValue = TempCashTransaction[currentRow.RecordID].TheInclusiveDebit;

                            if (0.0M != thisRowInclusiveCreditValue)
                                dbLineTotal = thisRowInclusiveCreditValue;
                            else
                                dbLineTotal = -thisRowInclusiveDebitValue;
                        }
                        else
                        {
                            var thisRowCreditValue = TempCashTransaction[currentRow.RecordID].TheCredit;
                            var thisRowDebitValue = TempCashTransaction[currentRow.RecordID].TheDebit;

                            if (0.0M != thisRowCreditValue)
                                dbLineTotal = thisRowCreditValue;
                            else
                                dbLineTotal = -thisRowDebitValue;
                        }
                        break;
                }

                // New tax amount table for this line
                var taxTable = new Dictionary<int, decimal[]>();

                // Find the taxcode and see if it is consolidated
                var theTaxRow = _taxCodeTableHandle.Target.FindByRecordID(currentTaxCodeId);
                // A consolidated code gets one entry per element in taxTable. Any other code gets
                // a single entry keyed by its own id, which CalcCodeTaxTotal then fills in.
                if (TaxCodeIsConsolidated(theTaxRow))
                    NewConsolidatedTaxArray(currentTaxCodeId, ref taxTable);
                else
                {
                    var amountArray = NewTaxArray();
                    taxTable.Add(currentTaxCodeId, amountArray);
                }

                // And do the calculation
                CalcCodeTaxTotal(currentTaxCodeId, dbLineTotal, ref taxTable);

                // Copy the temporary table into the real table
                if (TransactionsTaxAmt.ContainsKey(currentRow.RecordID))
                    TransactionsTaxAmt[currentRow.RecordID] = taxTable;
                else
                    TransactionsTaxAmt.Add(currentRow.RecordID, taxTable);
            }
        }

        /// <summary>
        /// Update the absolute tax basis for specified Taxcode
        /// </summary>
        /// <param name="taxBasisLineAmt"></param>
        /// <param name="taxCodeId"></param>
        protected void UpdateAbsTaxBasisTotals(decimal taxBasisLineAmt, int taxCodeId)
        {
            // The amount is fixed to 4 places first, so values that round to zero are skipped and
            // never add to the basis.
            taxBasisLineAmt = FixNum(4, taxBasisLineAmt);

            // Nothing to update for a zero value
            if (taxBasisLineAmt == 0.0M)
                return;

            // get the specific taxcode index, it will be needed by all cases
            var nTaxCodeIndex = FindTaxCodeIndex(taxCodeId);

            // FindTaxCodeIndex returns a negative index for an unknown code, and in that case the
            // line adds nothing to any basis.
            if (nTaxCodeIndex < 0)
                // could not find the taxcode in the tax code reference table - should not happen...
                return;

            // Get the specific value we need to update within the taxInfo table
            // calc it once and update it as needed
            if (TempTaxInfos[nTaxCodeIndex].TempTaxType == 0) // consolidated
            {
                // we still need to update the subtotal owner - if it exists.
                if (TempCTaxInfos.Any())
                {
                    // get a subset of all tempCTaxInfos where the OwnerTaxCode is this one
                    var tempCTaxList = TempCTaxInfos.AsEnumerable()
                                                    .Where(t => t.Value.OwnerTaxCode == taxCodeId)
                                                    .ToList();

                    if (tempCTaxList.Any())
                    {
                        foreach (KeyValuePair<int, TempCTaxInfoType> cTaxInfo in tempCTaxList)
                        {
                            int elementTaxCode = cTaxInfo.Value.ElementTaxCode;
                            int nOwnerTaxCodeIndex = FindTaxCodeIndex(elementTaxCode);
                            // Elements whose code is not in the tax info table are skipped without
                            // any error.
                            if (-1 != nOwnerTaxCodeIndex)
                            {
                                // The tax info is copied out, changed and written back; this looks
                                // like a value type, so changing it in place would not change the
                                // table.
                                var tempTaxInfo = TempTaxInfos[nOwnerTaxCodeIndex];
                                tempTaxInfo.AbsTaxBasis += RoundingUtility.Abs(taxBasisLineAmt);
                                TempTaxInfos[nOwnerTaxCodeIndex] = tempTaxInfo;
                            }
                        }
                    }
                }
            }
            else
            {
                var tempTaxInfo = TempTaxInfos[nTaxCodeIndex];
                tempTaxInfo.AbsTaxBasis += RoundingUtility.Abs(taxBasisLineAmt);
                TempTaxInfos[nTaxCodeIndex] = tempTaxInfo;
            }

            return;
        }

        /// <summary>
        /// Reset the absolute tax basis of every taxcode, then loop through all the lines 
        /// and add each line amount to the absolute tax basis of its taxcode
        /// </summary>
        /// <param name="lineStructType"></param>
        /// <param name="invRow"></param>
        /// <param name="invLineRows"></param>
        /// <param name="cashRows"></param>
        /// <param name="isCashTransaction"></param>
        protected void RecalcAbsTaxBasisTotals(LineStructType lineStructType, SaleAndPurchaseDataSet.SaleAndPurchaseRow invRow,
                                               IEnumerable<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow> invLineRows,
                                               IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, bool isCashTransaction)
        {
            if (isCashTransaction)
            {
                // For a cash transaction then we must have valid cash transaction line rows
                if (!cashRows.Any())
                    return;
            }
            else
            {
              // The null check on invRow applies only to invoice lines (InvStructType), yet
              // invRow.Ivf is read further down for every non-cash path. That means invRow must not
              // be null for those calls.
              if (lineStructType == LineStructType.InvStructType && invRow == null)
                    return;

                if (!invLineRows.Any()) return;
            }


            // Read all tax info records, clear absolute value total, count and subtotal
            if (TempTaxInfos.Any())
            {
                var numTaxInfoRecords = TempTaxInfos.Count;
                // This walks keys 0 to Count-1 and skips any gaps, so TempTaxInfos is expected to
                // be keyed by index starting at zero.
                for (int i = 0; i < numTaxInfoRecords; ++i)
                {
                    if (TempTaxInfos.ContainsKey(i))
                    {
                        var tempTaxInfo = TempTaxInfos[i];
                        tempTaxInfo.Count = 0;
                        tempTaxInfo.AbsTaxBasis = 0.0M;
                        // TempTotal is reset from TaxTotal, so running totals start again from the
                        // stored tax total on each recalculation.
                        tempTaxInfo.TempTotal = tempTaxInfo.TaxTotal;
                        TempTaxInfos[i] = tempTaxInfo;
                    }
                }
            }

            int currentTaxCodeId;
            decimal lineAmount;

            if (isCashTransaction)
            {
                // This filter must match the one in SplitLineTaxCodeAmounts so that the bases
                // cover exactly the lines that get tax tables.
                var lineRows = cashRows.Where(cashRow => !cashRow.IsTaxCodeRecordIdNull()).ToList();// Get all cash line item that has a tax code associated with it

                if (!lineRows.Any()) return;

                foreach (var cashRow in lineRows)
                {
                    var isInclusive = DataConversionUtility.GetBooleanFromBitFields(cashRow.Cf, 17);
                    currentTaxCodeId = cashRow.TaxCodeRecordId;
                    lineAmount = 0.0M;

                    // When TempCashTransaction has entries, a row with no entry keeps lineAmount
                    // at zero and adds nothing. The row's own Amount fields are used only when the
                    // whole map is empty.
                    if (TempCashTransaction.Any())
                    {
                        SRInfoType srInfoType;
                        if (TempCashTransaction.TryGetValue(cashRow.RecordID, out srInfoType))
                        {
                            // Set the appropriate Tax Line Amount to match the Inclusive/Exclusive Choice
                            lineAmount = isInclusive ? FixNum(2, srInfoType.TheInclusiveCredit) != 0.0M ? srInfoType.TheInclusiveCredit : srInfoType.TheInclusiveDebit :
                                                       FixNum(2, srInfoType.TheCredit) != 0.0M ? srInfoType.TheCredit : srInfoType.TheDebit;
                        }
                    }
                    else
                    {
                        // For multicurrency files the foreign amounts are used, in both the
                        // inclusive and exclusive forms.
                        var theAmount =  _isMulticurrency ? cashRow.AmountForeign : cashRow.Amount;
                        var theInclusiveAmount = _isMulticurrency ? cashRow.InclusiveAmountForeign : cashRow.InclusiveAmount;
       
                        lineAmount = isInclusive ? theInclusiveAmount : theAmount;
                    }

                    // Update the absolute value
                    UpdateAbsTaxBasisTotals(lineAmount, currentTaxCodeId);
                }
            }
            else
            {
                // For invoices the inclusive flag is bit 2 of Ivf on the header, and it applies to
                // the freight and to every line.
                var isInclusive = DataConversionUtility.GetBooleanFromBitFields(invRow.Ivf, 2);

                // Check to see if there was a freight amount - so we can add it to the total.
                if (!invRow.IsTaxCodeRecordIdNull())
                {
                    // The freight is added to the basis of the header's tax code, as if it were a
                    // line of its own.
                    currentTaxCodeId = invRow.TaxCodeRecordId;
                    var fieldAmount = _isMulticurrency ? invRow.TotalFreightForeign : invRow.TotalFreight;
                    var inclusiveFieldAmount = _isMulticurrency ? invRow.TotalInclusiveFreightForeign : invRow.TotalInclusiveFreight;
                    lineAmount = isInclusive ? inclusiveFieldAmount : fieldAmount;

                    UpdateAbsTaxBasisTotals(lineAmount, currentTaxCodeId);
                }

                // Get all the line item that has a tax code associated with it
                var lineRows = invLineRows.Where(lineRow => lineRow.LineType == 0 && !lineRow.IsTaxCodeRecordIdNull()).ToList();

                if (!lineRows.Any()) return;
                {
                    foreach (var lineRow in lineRows)
                    {
                        currentTaxCodeId = lineRow.TaxCodeRecordId;

                        var fieldAmount = _isMulticurrency ? lineRow.TotalAmountForeign : lineRow.TotalAmount;
                        var inclusiveFieldAmount = _isMulticurrency ? lineRow.InclusiveAmountForeign : lineRow.InclusiveAmount;
                        lineAmount = isInclusive ? inclusiveFieldAmount : fieldAmount;
                   
                        UpdateAbsTaxBasisTotals(lineAmount, currentTaxCodeId);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the tax code type from a TaxCode row
        /// </summary>
        /// <param name="taxCode"></param>
        /// <returns></returns>
        protected Int16 GetTaxType(TaxCodeDataSet.TaxCodeRow taxCode)
        {
            // -1 is returned for a null row, so a missing tax code matches neither consolidated
            // (0) nor any real type.
            var tempRslt = (Int16)(-1);
            if (taxCode != null)
            {
                tempRslt = taxCode.TaxCodeType;
            }
            return tempRslt;
        }

        /// <summary>
        /// Checks to see if specified taxcode is consolidated
        /// </summary>
        /// <param name="taxCode"></param>
        /// <returns></returns>
        protected bool TaxCodeIsConsolidated(TaxCodeDataSet.TaxCodeRow taxCode)
        {
            return GetTaxType(taxCode) == 0;
        }

        /// <summary>
        /// Calculates the exclusive value of an inclusive line total for the given tax code,
        /// taking consolidated and threshold based tax codes into account
        /// </summary>
        /// <param name="dbLineTotal"></param>
        /// <param name="lineTaxCode"></param>
        /// <param name="theRate"></param>
        /// <param name="bUseTaxInfoRate"></param>
        /// <param name="bGivenCalcRate"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        protected decimal CalculateExclusiveValueFromInclusiveGivenRate(decimal dbLineTotal, TaxCodeDataSet.TaxCodeRow lineTaxCode,
            decimal theRate, bool bUseTaxInfoRate, bool bGivenCalcRate, double qty)
        {
            decimal retVal = 0.0M;

            // The percentage is turned into a divisor, so 10 becomes 1.10. A rate of -100 gives 0,
            // and the method then returns 0.
            theRate = 1.0M + theRate / 100M;
            if (FixNum(2, theRate) != 0.0M)
            {
                decimal dbThreshold;

                if (TaxCodeIsConsolidated(lineTaxCode) == false)
                {
                    // Threshold based tax code
                    if (GetTaxType(lineTaxCode) == 6)
                    {
                        var bNegativeValue = dbLineTotal < 0.0M;
                        
                        // The threshold is divided by 1 plus _gstTaxRate. For example, a threshold
                        // of 1100 with a rate of 0.1 gives 1000.
                        dbThreshold = GetTaxThreshold(lineTaxCode) / ((1.0M + _gstTaxRate) * 1.0M);

                        // If the per unit value of this line exceeds the threshold
                        if (RoundingUtility.Abs(dbLineTotal / (decimal)qty) > dbThreshold)
                        {
                            // The threshold takes the sign of the line so that refunds and credits
                            // are reduced the same way as sales.
                            dbThreshold = bNegativeValue ? -dbThreshold : dbThreshold;
                            // GetEffectiveRate already returns a fraction, while GetTaxRate
                            // returns a percentage and so is divided by 100 here.
                            var rate = bUseTaxInfoRate ? GetEffectiveRate(lineTaxCode.RecordID) : GetTaxRate(lineTaxCode) / 100M;
                            // Only the part of the per-unit value above the threshold is taxed.
                            // For example, a per-unit value of 1500, a threshold of 1000 and a
                            // rate of 0.25 with qty 1 gives (1500 + 250) / 1.25 = 1400, which
                            // leaves a tax of 100 on the extra 400.
                            retVal = ((dbLineTotal / (decimal)qty + dbThreshold * rate) * (decimal)qty) / (1.0M + rate);
                        }
                        else
                        {
                            // The value of the line is not over the threshold
                            retVal = dbLineTotal;
                        }
                    }
                    else if ((bGivenCalcRate == false) && (GetTaxType(lineTaxCode) == 1))
                    {
                        // Type 1 codes are not grossed down unless a calculation rate is given, so
                        // the inclusive and exclusive values are the same.
                        retVal = dbLineTotal;
                    }
                    else
                    {
                        retVal = dbLineTotal / theRate;
                    }
                }
                else // The tax code *is* consolidated
                {
                    // In a consolidated code that holds a threshold element, the other element
                    // rates apply to the whole value, while the threshold rate applies only above
                    // the threshold.
                    if (ConsolidatedContainsTaxType(lineTaxCode, 6))
                    {
                        // The consolidated tax code (lineTaxCode) contains a threshold based tax code
                        var bNegativeValue = dbLineTotal < 0M;
                        // find the threshold based tax code linked to this consolidated tax code
                        var thresholdTaxCode = ConsolidatedThresholdCode(lineTaxCode);
                        dbThreshold = GetTaxThreshold(thresholdTaxCode) / ((1.0M + _gstTaxRate) * 1.0M);

                        decimal nonThresholdRate;
                        // Work out the 'non-threshold' tax rate
                        if (bUseTaxInfoRate)
                        {
                            // Get the effective tax rate excluding threshold based codes from the calculation 
                            nonThresholdRate = GetEffectiveRateExcludingTaxType(lineTaxCode.RecordID, 6) / 100M;
                        }
                        else
                            nonThresholdRate = ConsolidatedNonThresholdRate(lineTaxCode.RecordID) / 100M;

                        // If the per unit value of this line, excluding the non threshold tax, exceeds the threshold
                        if (RoundingUtility.Abs(dbLineTotal / (decimal)qty / (1.0M + nonThresholdRate)) > dbThreshold)
                        {
                            dbThreshold = bNegativeValue ? -dbThreshold : dbThreshold;

                            decimal thresholdCodeRate;
                            if (bUseTaxInfoRate)
                            {
                                // GetEffectiveRate already returns a fraction, so it is not
                                // divided by 100 again.
                                thresholdCodeRate = GetEffectiveRate(thresholdTaxCode.RecordID);
                            }
                            else
                            {
                                thresholdCodeRate = (decimal)GetTaxRateWithSign(thresholdTaxCode) / 100M;
                            }
                            
                            retVal = (dbLineTotal / (decimal)qty + dbThreshold * thresholdCodeRate) * (decimal)qty;
                            // Both rates are taken out together, after the threshold part has been
                            // added back.
                            retVal /= 1.0M + (nonThresholdRate + thresholdCodeRate);
                        }
                        else
                        {
                            retVal = dbLineTotal / (1.0M + nonThresholdRate);
                        }
                    }
                    else if ((bGivenCalcRate == false) && ConsolidatedContainsTaxType(lineTaxCode, 1))
                    {
                        // The given rate is replaced by the effective rate of the consolidated
                        // code, which leaves out type 1 elements.
                        theRate = 1.0M;
                        theRate += GetEffectiveRate(lineTaxCode.RecordID);
                        if (theRate != 0.0M)
                            retVal = dbLineTotal / theRate;
                    }
                    else
                    {
                        retVal = dbLineTotal / theRate;
                    }
                }

                // All results are fixed to 4 places. A zero divisor skips this step, and 0 is
                // returned.
                retVal = FixNum(4, retVal);
            }

            return retVal;
        }

        /*
             * For consolidated tax codes, we must add all the tax rates of its elements together
             * 
             * This function will get Tax rate with sign for that purpose.
             * 
             */
        /// <summary>
        /// Get total tax rate
        /// </summary>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        protected decimal GetConsolidatedRateTotal(int ownerId)
        {
            var total = 0.0M;
            // Every element row that names this owner is summed, and elements whose tax code row
            // is missing count as zero.
            var thoseRows = _consolidatedTableHandle.Target.Where(c => c.TaxCodeOwnerRecordID == ownerId).ToList();

            if (thoseRows.Any())
                foreach (var row in thoseRows)
                {
                    var taxCode = _taxCodeTableHandle.Target.FindByRecordID(row.TaxCodeElementRecordID);
                    if (taxCode != null)
                        total += (decimal)GetTaxRateWithSign(taxCode);
                }

            return total;
        }

        /// <summary>
        /// Get the tax rate of the tax code
        /// </summary>
        /// <param name="taxCode"></param>
        /// <returns></returns>
        protected decimal GetTaxRate(TaxCodeDataSet.TaxCodeRow taxCode)
        {
            // A null tax code gives a zero rate, so the callers' division by 1 plus the rate still
            // works.
            var retVal = FixNum(4, 0.0M);

            if (taxCode != null)
            {
                if (TaxCodeIsConsolidated(taxCode))
                    retVal = GetConsolidatedRateTotal(taxCode.RecordID);
                else
                    retVal = (decimal)GetTaxRateWithSign(taxCode);
            }
            
            return retVal;
        }

        /// <summary>
        /// Get the TaxThreshold of the TaxCodeID
        /// </summary>
        /// <param name="taxCode"></param>
        /// <returns></returns>
        protected decimal GetTaxThreshold(TaxCodeDataSet.TaxCodeRow taxCode)
        {
            if (taxCode != null)
                return taxCode.Threshold;

            return 0.0M;
        }


        /// <summary>
        /// The result is a fraction, not a percentage, and type 1 codes add nothing. An unknown
        /// code gives zero.
        /// </summary>
        protected decimal GetEffectiveRate(int nSalesTaxCodeId)
        {
            var retVal = FixNum(4, 0.0M);

            if (TempTaxInfos.Any())
            {
                /*
                 * get tax code reference index and taxtype.
                 * If taxtype = consolidated, reset rate, then accumulate individual tax code rate to it
                 * Otherwise, just get the data from taxinfo table
                 */
                var taxInfoIdx = FindTaxCodeIndex(nSalesTaxCodeId);
                if (taxInfoIdx >= 0)
                {
                    if (TempTaxInfos[taxInfoIdx].TempTaxType == 0)
                    {
                        // get a subset of all tempCTaxInfos where the OwnerTaxCode is this one
                        var tempCTaxList = TempCTaxInfos.AsEnumerable()
                                               .Where(t => t.Value.OwnerTaxCode == nSalesTaxCodeId)
                                               .ToList();

                        if (tempCTaxList.Any())
                        {
                            foreach (var cTaxInfo in tempCTaxList)
                            {
                                int elementTaxCode = cTaxInfo.Value.ElementTaxCode;
                                taxInfoIdx = FindTaxCodeIndex(elementTaxCode);
                                if (-1 != taxInfoIdx)
                                {
                                    if (TempTaxInfos[taxInfoIdx].TempTaxType != 1)
                                        retVal += TempTaxInfos[taxInfoIdx].Rate;
                                }
                            }
                        }
                        // The element rates are added as percentages and divided by 100 once at
                        // the end. For example, 10 and 5 give 0.15.
                        retVal /= 100M;
                    }
                    else if ((TempTaxInfos[taxInfoIdx].TempTaxType != 1) && (taxInfoIdx >= 0))
                        retVal = TempTaxInfos[taxInfoIdx].Rate / 100M;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unlike GetEffectiveRate, this returns a percentage and is not divided by 100. Type 1
        /// codes and codes of the excluded type add nothing.
        /// </summary>
        protected decimal GetEffectiveRateExcludingTaxType(int whichRecord, int excludeTaxType)
        {
            var retVal = FixNum(4, 0.0M);

            if (TempTaxInfos.Any())
            {
                /*
                 * get tax code reference index and taxtype.
                 * If taxtype = consolidated, reset rate, then accumulate individual tax code rate to it
                 * Otherwise, just get the data from taxinfo table
                 */
                var taxInfoIdx = FindTaxCodeIndex(whichRecord);
                if (taxInfoIdx >= 0)
                {
                    if (TempTaxInfos[taxInfoIdx].TempTaxType == 0)
                    {
                        var tempCTaxList = TempCTaxInfos.AsEnumerable()
                                               .Where(t => t.Value.OwnerTaxCode == whichRecord)
                                               .ToList();

                        if (tempCTaxList.Any())
                        {
                            foreach (var cTaxInfo in tempCTaxList)
                            {
                                int elementTaxCode = cTaxInfo.Value.ElementTaxCode;
                                taxInfoIdx = FindTaxCodeIndex(elementTaxCode);
                                if (taxInfoIdx >= 0)
                                {
                                    var taxType = TempTaxInfos[taxInfoIdx].TempTaxType;
                                    if ((taxType != 1) && (taxType != excludeTaxType))
                                        retVal += TempTaxInfos[taxInfoIdx].Rate;
                                }
                            }
                        }
                    }
                    else if ((TempTaxInfos[taxInfoIdx].TempTaxType != 1) && (TempTaxInfos[taxInfoIdx].TempTaxType != excludeTaxType) && (taxInfoIdx >= 0))
                        retVal = TempTaxInfos[taxInfoIdx].Rate;
                }
            }

            return retVal;
        }

        #endregion

        #endregion
    }
}
