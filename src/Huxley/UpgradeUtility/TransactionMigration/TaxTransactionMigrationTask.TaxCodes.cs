using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.TaxDAL;
using VALNEVIK.HuxleyApplication;
using VALNEVIK.HuxleyApplication.DetailsTab;
using VALNEVIK.HuxleyApplication.ImportIO.TransactionImportIO;
using VALNEVIK.Huxley.UpgradeUtility.HuxleyCompatibleProcesses;
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    // this class contains all of the Tax logic for Spending and Receiving Money records
    public partial class TaxTransactionMigrationTask : IMigrationTask
    {
        #region Protected Methods

        protected decimal GetConsolidatedTaxBasisAmount(IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, int taxCodeId)
        {
            // Only the first matching row is used. A code with no tax information gives a basis of
            // zero.
            var taxInfo = taxInformationRows.Where(c => c.TaxCodeRecordId == taxCodeId).FirstOrDefault();
            if (taxInfo == null)
                return 0.0000M;
            return taxInfo.TaxBasis;
        }

        protected decimal GetConsolidatedInclusiveAmountLessNonLct(TaxCodeDataSet.TaxCodeRow taxCode, decimal inclusiveAmount, decimal quantity, IEnumerable<VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            decimal consolidatedRate = 0.0000M;
            decimal consolidatedTaxAmount = 0.0000M;

            List<TaxInformationDataSet.TaxInformationRow> taxInfo = taxInformationRows.AsEnumerable().Where(t => t.TaxCodeRecordId == taxCode.RecordID).ToList();
            // If the code has no tax information rows, zero is returned, not the inclusive amount.
            if (taxInfo.Any())
            {
                foreach (TaxInformationDataSet.TaxInformationRow info in taxInfo)
                {
                    var taxElement = info.ConsolidatedTaxCodeRecordId;
                    var childTaxInfo = taxInformationRows.FirstOrDefault(t => t.TaxCodeRecordId == taxElement);
                    // LCT elements are skipped, so the amount returned has only the non-LCT rates
                    // removed. GST elements are included here, unlike in
                    // GetTaxExclusiveValueConsolidated.
                    if (childTaxInfo != null && _taxCodeTableHandle.Target.FindByRecordID(taxElement).TaxCodeType != (short)TaxCodeType.LCT)
                    {
                        consolidatedRate += (childTaxInfo.Rate/100);
                    }
                }

                //calculate tax inclusive amount
                consolidatedTaxAmount = inclusiveAmount/ (1 + consolidatedRate);
            }
            return consolidatedTaxAmount;
        }

        #endregion
        /// <summary>
        /// Used before merge logic for sale transactions and when consolidated tax codes aren't used
        /// </summary>
        public decimal GetAccumulatedConsolidatedAmount()
        {
            return _consolidatedAmount;
        }

        /// <summary>
        /// returns a true/false if this is a half inclusive transaction
        /// </summary>
        public bool CanUpdateTaxBasis()
        {
            return _updateTaxBasis;
        }

        public short GetConsolidatedTaxType()
        {
            return _consolidatedTaxType;
        }
        //helper to distinguish this special type of tax code
        protected bool IsFreightTaxConsolidatedLCT()
        {
            // Zero, negative or missing ids mean no freight tax code.
            if (!_freightTaxCodeId.HasValue || _freightTaxCodeId.Value < 1)
                return false;
            var freightTaxCode = _taxCodeTableHandle.Target.FindByRecordID(_freightTaxCodeId.Value);
            if (freightTaxCode.TaxCodeType != (int)TaxCodeType.Consolidated)
                return false;
            // The code counts only when it is consolidated and LCT is the type that takes
            // precedence among its elements.
            return TaxCodeType.LCT == GetConsolidateTaxType(freightTaxCode);
        }

        /// <summary>
        /// called with information specific for the freight line - to help calculate the Tax and Exclusive amounts
        /// </summary>
        public void SetFreightTaxInfo(bool hasFreight, bool isFreightLine, int? freightTaxCodeId, decimal freightExclusiveAmount)
        {
            _hasFreight = hasFreight;
            // Without freight, the line flag, code and amount are cleared, so freight values from
            // earlier calls never carry over.
            _isFreightLine = hasFreight && isFreightLine;
            _freightTaxCodeId = hasFreight ? freightTaxCodeId : null;
            _freightExclusiveAmount = hasFreight ? freightExclusiveAmount : 0.0000M;
        }

        /// <summary>
        /// This lets us know what source table we're working with - Sale, Reject or Deposit.
        /// </summary>
        public void SetIsSaleTransaction(bool isSale)
        {
            _isSaleTransaction = isSale;
        }

        public void SetMultiCurrencyInfo(bool isMulticurrency, decimal exchangeRate)
        {
            _isMulticurrency = isMulticurrency;
            _exchangeRate = exchangeRate;
        }

        public void SetIsCredit(bool isCredit)
        {
            _isCredit = isCredit;
        }

        #region public methods

        #region Transaction Types

        /// <summary>
        /// this information is stored for each tax transaction row
        /// </summary>
        /// <param name="taxCodeRow"></param>
        /// <param name="isTaxCollected"> indicates if tax transaction component dto is for Tax Code "To Be Collected" list or Tax Code "To Be Paid" list</param>
        /// <returns></returns>
        private int GetTaxCodeTransactionType(TaxCodeDataSet.TaxCodeRow taxCodeRow, bool isTaxCollected)
        {
            TaxCodeType taxCodeType = (TaxCodeType)taxCodeRow.TaxCodeType;
            // A consolidated code is mapped by its dominant element type, so the transaction type
            // follows that element.
            if (taxCodeRow.TaxCodeType == (int)TaxCodeType.Consolidated)
                taxCodeType = GetConsolidateTaxType(taxCodeRow);
            return isTaxCollected ? (int)TaxTypeMapper.GetCollectedTaxCodeTransactionType(taxCodeType) : (int)TaxTypeMapper.GetPayedTaxCodeTransactionType(taxCodeType);
        }

        #endregion

        #region obtain types

        /// <summary>
        /// Returns the TaxCodeType given a TaxCode Id
        /// </summary>
        /// <param name="taxCodeId">The TaxCodeId</param>
        /// <returns>The TaxCodeType - or -1 if taxCodeId is missing or invalid</returns>
        public int GetTaxCodeType(int taxCodeId)
        {
            int ret = -1;
            // Ids of zero or less skip the lookup. Both those and unknown ids log a warning and
            // return -1.
            if (taxCodeId > 0)
            {
                TaxCodeDataSet.TaxCodeRow tcr = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId);
                if (tcr != null)
                    ret = tcr.TaxCodeType;
            }
            if (ret < 0)
            {
                UpgradeLogging.WarningList.Add("Invalid tax code for TaxCodeId :" + taxCodeId);
            }
            return ret;
        }


        /// <summary>
        /// Returns the tax components for the transaction identified by taxTransactionId.
        /// </summary>
        /// <param name="taxTransactionId">The TaxTransactionId (not the Seed Transaction Number)</param>
        /// <returns>The tax transaction component rows related to the transaction</returns>
        internal IEnumerable<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentRow> GetTaxComponentRowByTaxTransactionId(int taxTransactionId)
        {
            // The indexer throws if the id was never cached. It does not return an empty sequence.
            return _taxComponentsCache[taxTransactionId];
        }


        /// <summary>
        /// Returns the appropriate account to use as the Link Account for the particular tax code.
        /// </summary>
        /// <param name="isTaxCollectedTransaction"> indicates if tax transaction component dto is for Tax Code "To Be Collected" list or Tax Code "To Be Paid" list</param>
        /// <param name="taxCodeRow">The TaxCode row object for the TaxCodeId</param>
        /// <returns>The AccountRecordId of the LinkAccount</returns>
        private int? GetTaxCodeLinkAccount(bool isTaxCollectedTransaction, TaxCodeDataSet.TaxCodeRow taxCodeRow)
        {
            int? ret = null;
            if (isTaxCollectedTransaction)
            {
                // Single requires exactly one collected-account row per tax code, and it throws
                // otherwise. A null account falls back to the default GST collected account.
                TaxCodesCollectedAccountDataSet.TaxCodeCollectedAccountRow taxCodeCollectedAccount= _taxCodeCollectedAccountTableHandle.Target.Single(t => t.TaxCodeId == taxCodeRow.RecordID);
                ret = taxCodeCollectedAccount.IsAccountRecordIDNull() ? UpgradeVersionLegacyToV1Helper.DefaultGSTCollectedAcct : taxCodeCollectedAccount.AccountRecordID;
            }
            else
            {
                TaxCodesPaidAccountDataSet.TaxCodePaidAccountRow taxCodePaidAccount= _taxCodePaidAccountTableHandle.Target.Single(t => t.TaxCodeId == taxCodeRow.RecordID);
                // Export codes get no paid link account and return null.
                if (taxCodeRow.TaxCodeType != (int)TaxCodeType.Export)
                    ret = taxCodePaidAccount.IsAccountRecordIDNull() ? UpgradeVersionLegacyToV1Helper.DefaultGSTPaidAcct : taxCodePaidAccount.AccountRecordID;
            }
            return ret;
        }

        
        /// <summary>
        /// Returns the Consolidated tax code (ie: *1,GC or *1,BC) that takes precedence over all other tax codes within the consolidated tax code
        /// </summary>
        /// <param name="taxCodeRow">the tax code</param>
        private TaxCodeType GetConsolidateTaxType(TaxCodeDataSet.TaxCodeRow taxCodeRow)
        {
            // The order of these checks sets precedence. A consolidated code holding both LCT and
            // GST reports LCT.
            if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.LCT))
            {
                return TaxCodeType.LCT;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.GST))
            {
                return TaxCodeType.GST;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.PST))
            {
                return TaxCodeType.PST;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.VAT))
            {
                return TaxCodeType.VAT;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.GSTNoncapital))
            {
                return TaxCodeType.GSTNoncapital;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.GSTReduced))
            {
                return TaxCodeType.GSTReduced;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.Export))
            {
                return TaxCodeType.Export;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.ImportDuty))
            {
                return TaxCodeType.ImportDuty;
            }
            else if (ConsolidatedContainsTaxType(taxCodeRow, (int)TaxCodeType.NonRefundableGST))
            {
                return TaxCodeType.NonRefundableGST;
            }
            else if( ConsolidatedContainsTaxType(taxCodeRow,(int)TaxCodeType.ExciseDuty))
            {
                return TaxCodeType.ExciseDuty;
            }

            // When no element has a listed type, Consolidated itself is returned, and the mappers
            // receive that value.
            return TaxCodeType.Consolidated; // no known element type found
        }

        /// <summary>
        /// Determines whether the consolidated tax code contains a tax code of the specified type
        /// </summary>
        /// <param name="consolidatedTaxCode">The consolidated tax code.</param>
        /// <param name="taxCodeType">Type of the tax code.</param>
        private bool ConsolidatedContainsTaxType(TaxCodeDataSet.TaxCodeRow consolidatedTaxCode, short taxCodeType)
        {
            return _consolidatedTableHandle.Target.Where(
                c => c.TaxCodeOwnerRecordID == consolidatedTaxCode.RecordID).Select(
                row => _taxCodeTableHandle.Target.FindByRecordID(row.TaxCodeElementRecordID)).Any(
                    childTaxCode => childTaxCode.TaxCodeType == taxCodeType);
        }
        #endregion
        /// <summary>
        /// tax exclusive amounts are used for Account debits and credits
        /// </summary>
        /// <param name="taxCodeId">The tax code record id to lookup the tax code for the calculation</param>
        /// <param name="totalTaxInclusiveAmount">The amount that is to be excluded</param>
        /// <param name="quantity">The quantity of the transaction. If there is more than one pass it in as example 1.00</param>
        /// <param name="isTaxBasis">This indicates if the Tax Basis is being calculated.  If that is the case, for code = 'TRIMISC,' 
        /// we want to return the unrounded value.  However if it is not Tax Basis, we want to return the rounded value.</param>
        /// <param name="taxInformationRows">The Tax Information Table</param>
        public decimal GetTaxExclusiveAmount(int taxCodeId, decimal totalTaxInclusiveAmount, decimal quantity, bool isTaxBasis, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            var taxCode = _taxCodeTableHandle.Target.FindByRecordID(taxCodeId);
            decimal? taxRate = null;

            //look for tax rate if element of consolidate code
            if (taxInformationRows.Any() && (taxCode.TaxCodeType != (int)TaxCodeType.Consolidated))
            {
                //check if the element of consolidate code, pass in tax rate...
                TaxInformationDataSet.TaxInformationRow taxInfoRow =
                    taxInformationRows.FirstOrDefault(c => c.TaxCodeRecordId == taxCodeId);
                if (taxInfoRow != null)
                    taxRate = taxInfoRow.Rate;

            }
            decimal ret = taxCode.TaxCodeType != (int)TaxCodeType.Consolidated
                ? GetTaxExclusiveValue(taxCode, totalTaxInclusiveAmount, quantity, taxRate)
                : GetTaxExclusiveValueConsolidated(taxCode, totalTaxInclusiveAmount, quantity, taxInformationRows);

            // Truncate rounds to whole units only for non-tax-basis amounts. Tax basis keeps the
            // unrounded value.
            if (taxCode.RoundingMethod == "Truncate" && !isTaxBasis)
            {
                ret = RoundingUtility.Truncate(ret, 0);
            }
            return ret;
        }

        /// <summary>
        /// Calculates the tax exclusive based on the tax code, 
        /// </summary>
        /// <param name="taxCode">The tax code row used to determine the tax rate and preceding '-' for FRE, INV, ADJ and CAD tax codes</param>
        /// <param name="inclusiveAmount">The tax inclusive amount to subtract the effective tax rate from</param>
        /// <param name="quantity">The quantity is used for the 'Exempt if Under' amount comparison</param>
        /// <param name="givenRate">Indicates the rate of the tax used to determine the tax exclusive amount. Typically the inclusiveAmount uses the tax code rate, but for CS tax codes the sum of the components rate would be the givenRate</param>
        /// <returns>The tax exclusive amount calculated based on the tax rate and related details</returns>
        protected decimal GetTaxExclusiveValue(TaxCodeDataSet.TaxCodeRow taxCode, decimal inclusiveAmount, decimal quantity, decimal? givenRate)
        {
            decimal result;
         
            // givenRate is a percentage, like the code's rate, so both are divided by 100.
            // Example: 10 becomes 0.10, and 110 / 1.10 gives 100.
            decimal taxRateToUse = givenRate.HasValue ? givenRate.Value/100 : ((decimal)GetTaxRateWithSign(taxCode)/100);
            if (taxCode.TaxCodeType != (int)TaxCodeType.LCT)
            {
                result = inclusiveAmount / (1 + taxRateToUse);
            }
            else
            {
                bool isNegativeThreshold = inclusiveAmount < 0;
                // The threshold is stored tax-inclusive, so it is divided by one plus the GST rate
                // to compare it with GST-exclusive amounts. Abs keeps it positive even if the
                // stored threshold is negative.
                decimal threshold = RoundingUtility.Abs(taxCode.Threshold / (1.00M + _gstTaxRate));
                // A zero quantity is treated as one so the per-item division cannot divide by
                // zero.
                quantity = (quantity == 0) ? 1.0M : quantity;
                // At or below the per-item threshold no LCT applies and the amount is returned
                // unchanged.
                if (RoundingUtility.Abs(inclusiveAmount / quantity) > threshold)
                {
                    // note: Threshold is assumed to always be positive
                    //here we would add the threshold even on negative transaction not getting null to 0 result
                    threshold = isNegativeThreshold ? -threshold : threshold;
                    // Only the part above the threshold bears LCT, so the threshold times the rate
                    // is added back before dividing out the rate. Example: rate 0.33, per-item
                    // threshold 50000, amount 100000, quantity 1 gives (100000 + 16500) / 1.33 =
                    // 87593.98 instead of 75187.97.
                    result = ((inclusiveAmount / quantity) + (threshold * taxRateToUse)) * quantity;
                    result /= (1 + taxRateToUse);
                }
                else
                {
                    result = inclusiveAmount;
                }
            }
            return result;
        }

        /// <summary>
        /// Calculates the tax exclusive of a Consolidated tax code based on the tax code and related tax code elements
        /// </summary>
        /// <param name="taxCode">The tax code row used to determine the tax rate and preceding '-' for FRE, INV, ADJ and CAD tax codes</param>
        /// <param name="inclusiveAmount">The tax inclusive amount to subtract the effective tax rate from</param>
        /// <param name="quantity">The quantity is used for the 'Exempt if Under' amount comparison</param>
        /// <param name="taxInformationRows">The tax information table contains rate and consolidated information that is needed to calculate the tax exclusive amount</param>
        /// <returns>The tax exclusive amount calculated based on the tax rates and related details</returns>
        protected decimal GetTaxExclusiveValueConsolidated(TaxCodeDataSet.TaxCodeRow taxCode, decimal inclusiveAmount, decimal quantity, IEnumerable<VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            decimal consolidatedRate = 0.0000M;
            decimal consolidatedTaxAmount = 0.0000M;

            //store the LCT details if it's included in this consolidate, This was not necessary if not for weirdness of V1.0 tax rount issue required us to calculate in reverse way
            //but here we just go ahead of calculate the way we do
            List<decimal[]> LCTDetail = new List<decimal[]>();

            //Added to avoid diving by zero when inclusive amount is 0
            quantity = (quantity == 0) ? 1.0M : quantity;

            // Rates recorded with the transaction take precedence over the current tax code rates.
            if (taxInformationRows.Any())
            {
                //filter tax informations for this specific consolidate tax code
                List<TaxInformationDataSet.TaxInformationRow> taxInfo = taxInformationRows.AsEnumerable().Where(t => t.TaxCodeRecordId == taxCode.RecordID).ToList();
                LCTDetail.Clear();
                // If the code has no rows in the tax information, the result stays at zero.
                if (taxInfo.Any())
                {
                    foreach (TaxInformationDataSet.TaxInformationRow info in taxInfo)
                    {
                        var taxElement = info.ConsolidatedTaxCodeRecordId;
                        var childTaxInfo = taxInformationRows.FirstOrDefault(t => t.TaxCodeRecordId == taxElement);
                        //get tax code of chilled tax code
                        if (childTaxInfo != null)
                        {
                            var childTax = _taxCodeTableHandle.Target.FindByRecordID(taxElement);

                            //increase consolidate tax rate with non LCT tax rate
                            if (childTax.TaxCodeType != (int)TaxCodeType.LCT && childTax.TaxCodeType != (int)TaxCodeType.GST)
                            {
                                consolidatedRate += (childTaxInfo.Rate/100);
                            }

                                //store LCT & related  informations aside to later calculation
                            else if (childTax.TaxCodeType == (int) TaxCodeType.LCT)
                            {
                                LCTDetail.Add(new[]
                                {
                                    childTaxInfo.Rate/100, RoundingUtility.Abs(childTax.Threshold/(1 + _gstTaxRate))
                                    });
                            }
                        }
                    }

                //calculate tax inclusive amount
                decimal taxInclusiveAmount = inclusiveAmount/ (1 + consolidatedRate);

                //calculate tax exclusive amount with non lct consolidate tax code
                consolidatedTaxAmount = taxInclusiveAmount;

                //in case there is LCT consolidated in it...
                if (LCTDetail.Any())
                {
                    foreach (decimal[] LCTInfomation in LCTDetail)
                    {                        
                        decimal LCTrate = LCTInfomation[0];
                        decimal LCTthreshold = LCTInfomation[1];

                        //per LCT tax liabiliyty rules it's 'exempt if the dollar value (exclusive of GST) of the purchase is less than $23.81 (maximum rounding error) per item or $250 per transaction
                        if (RoundingUtility.Abs(taxInclusiveAmount / quantity) <= LCTthreshold)
                        {
                            //LCT not applied
                        }
                        else // LCT applied
                        {
                            //LCT exclusive amount include Non-LCT amount and related LCT amount 
                            consolidatedTaxAmount = (((inclusiveAmount/ quantity) + (LCTthreshold*LCTrate))*quantity)/(1 + LCTrate + consolidatedRate);
                        }
                    }
                }
                }
            }
            else
            {
                // With no tax information rows, the rates come from the tax code table through the
                // consolidated element links instead of the per-transaction rates.
                List<ConsolidatedTaxCodesDataSet.ConsolidatedTaxCodeRow> consolidateElement = _consolidatedTableHandle.Target.Where(c => c.TaxCodeOwnerRecordID == taxCode.RecordID).ToList();

                // A consolidated code with no elements gives zero rather than the inclusive
                // amount.
                if (!consolidateElement.Any())
                    return 0.0000M;

                LCTDetail.Clear();
                List<TaxCodeDataSet.TaxCodeRow> consolidatedTaxCodesList = consolidateElement.Select(childTaxCode => _taxCodeTableHandle.Target.FindByRecordID(childTaxCode.TaxCodeElementRecordID)).ToList();

                if (consolidatedTaxCodesList.Any())
                {
                    foreach (TaxCodeDataSet.TaxCodeRow consolidateTaxCode in consolidatedTaxCodesList)
                    {
                        //increase consolidate tax rate with non LCT tax rate
                        if (consolidateTaxCode.TaxCodeType != (int)TaxCodeType.LCT && consolidateTaxCode.TaxCodeType != (int)TaxCodeType.GST)
                        {
                            consolidatedRate += (decimal)GetTaxRateWithSign(consolidateTaxCode)/100;
                        }
                        else if (consolidateTaxCode.TaxCodeType == (int)TaxCodeType.LCT)
                        {
                            //store LCT & related  informations aside to later calculation
                            LCTDetail.Add(new[]
                            {
                                (decimal) GetTaxRateWithSign(consolidateTaxCode)/100,
                                RoundingUtility.Abs(consolidateTaxCode.Threshold/(1 + _gstTaxRate))
                            });
                        }
                    }
                }

                //calculate tax inclusive amount
                decimal taxInclusiveAmount = inclusiveAmount/(1 + consolidatedRate);

                //calculate tax exclusive amount with non lct consolidate tax code
                consolidatedTaxAmount = taxInclusiveAmount;

                //in case there is LCT consolidated in it...
                if (LCTDetail.Any())
                {
                    foreach (decimal[] LCTInfomation in LCTDetail)
                    {
                        decimal LCTrate = LCTInfomation[0];
                        decimal LCTthreshold = LCTInfomation[1];

                        //per LCT tax liabiliyty rules it's 'exempt if the dollar value (exclusive of GST) of the purchase is less than $23.81 (maximum rounding error) per item or $250 per transaction
                        if (RoundingUtility.Abs(taxInclusiveAmount/quantity) <= LCTthreshold)
                        {
                            //LCT not applied
                        }
                        else // LCT applied
                        {
                            //LCT exclusive amount include Non-LCT amount and related LCT amount 
                            consolidatedTaxAmount = (((inclusiveAmount/quantity) + (LCTthreshold*LCTrate))*quantity)/
                                                    (1 + LCTrate + consolidatedRate);
                        }
                    }
                }
            }

            return consolidatedTaxAmount;
        }

        /// <summary>
        /// initializes cash transaction (spend, receive, cash deposit) dependent stuff
        /// </summary>
        /// <param name="cashRows"></param>
        /// <param name="taxInformationRows"></param>
        public void InitializeCashTaxInfo(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // An empty input leaves all earlier state untouched, including freight info and
            // cleared collections.
            if (!cashRows.Any() || !taxInformationRows.Any())
                return;

            // Cash transactions never carry freight, so any freight state from an earlier
            // transaction is reset.
            SetFreightTaxInfo(false,false,null,0.0000M);

            //initialize
            _taxLeftToAllocate = 0.0000M;
            _taxRateLeftToAllocate = 0.0000M;
            TransactionsFreightTax.Clear();
            TransactionsTaxAmt.Clear();
            TempCashTransaction.Clear();
            TaxCodeTaxTransactionMap.Clear();
            IsDepositTransaction = false;
            IsCashDisburstmentTransaction = false;
            // The line numbered 0 is the summary row, and its EntryWindow selects the loader. If
            // it is missing, summaryRow is null and the switch throws.
            var summaryRow = cashRows.FirstOrDefault(c => c.LineNumber == 0);
            // The temporary tax info is built before any loader runs, because the loaders come
            // after it.
            MakeTempTaxInfoHandle(taxInformationRows);
            switch (summaryRow.EntryWindow)
            {
                case (int)TransactionTypeV1.JournalEntry:
                    LoadGJEntry(cashRows, taxInformationRows);
                    break;

                case (int)TransactionTypeV1.WriteCheque:
                    {
                        LoadWrtCheck(cashRows, taxInformationRows);
                    }
                    break;

                default: //CRWTSale, CRWTRej, CRMemo which require less specialized processing
                    LoadDeposit(summaryRow.EntryWindow, cashRows, taxInformationRows);
                    break;
            }
        }

        #endregion
    }

}
