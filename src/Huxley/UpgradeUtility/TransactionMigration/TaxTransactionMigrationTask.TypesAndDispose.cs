/*
 * Holds the nested enums and value structs used by the tax transaction migration, two lookups over
 * consolidated tax codes, and the class's dispose logic. Both lookups first read the consolidated
 * table to find the children of an owner code. They then resolve each child through the tax code
 * table by record ID, so both table handles must already hold loaded data when either lookup is
 * called. Dispose releases the data table, table handles and table adapters that the class holds.
 */
using System;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTransactionAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTransactionComponentAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodesPaidAccountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodesCollectedAccountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.GSTAmountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ConsolidatedTaxCodesDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public partial class TaxTransactionMigrationTask : IMigrationTask
    {


        #region Enums
        enum TaxTransactionComponentType
        {
            TaxTransactionComponent = 1,
            ClaimableComponent = 2,
            WithheldComponent = 3,
            ExpensedComponent = 4,
            PostEventComponent = 5
        }

        enum PremierInvLineType
        {
            IvlDataLine,
        }

        protected enum LineStructType
        {
            InvStructType,
            CashStructType,
            WIPSlipStructType
        }
        #endregion
        #region Structures
        /// <summary>
        /// A mutable value type: changing a copy taken out of a collection leaves the stored
        /// element unchanged, so any update must be written back to where it came from.
        /// </summary>
        protected struct TempTaxInfoType
        {
            public decimal Rate;              // tax rate * 10,000
            public decimal SubTotal;
            public decimal TaxBasis;          // tax basis exclusive
            public decimal AbsTaxBasis;       // absolute of tax basis exclusive
            public decimal TaxTotal;
            public decimal TempTotal;         // sum(qty * amt) for invoice-based tax codes
            public decimal TempTotalAmt;      // sum(qty * amt) of incl codes & valid tax codes
            public decimal InclusiveTotal;    // total of inclusive lines
            public int TaxInfoRec;
            public int TaxCode;
            public int Count;
            public int IsUsed;
            public bool IsChanged;
            public int TempTaxType;
            public int BasReportType;
        }
        protected struct TempCTaxInfoType
        {
            public int OwnerTaxCode;
            public int ElementTaxCode;
        }
        protected struct SRInfoType
        {
            public decimal TheDebit;
            public decimal TheCredit;
            public decimal TheOrigAmt;
            public decimal TheInclusiveDebit;
            public decimal TheInclusiveCredit;

            public int TaxCodeId;
            public bool IsInclusive;
            public bool IsInclusiveCalc;
            public int LineNumber;
            public bool IsNotVisible;
        }

        #endregion

        /// <summary>
        /// Finds the children of the given consolidated code by owner record ID and returns the
        /// first one whose TaxCodeType is 6, in the consolidated table's order. Returns null both
        /// when the code has no children and when no child has type 6.
        /// </summary>
        protected TaxCodeDataSet.TaxCodeRow ConsolidatedThresholdCode(TaxCodeDataSet.TaxCodeRow taxCode)
        {
            var children = _consolidatedTableHandle.Target.Where(c => c.TaxCodeOwnerRecordID == taxCode.RecordID).ToList();
            if (children.Any())
            {
                // The type is tested on the resolved tax code row, not on the consolidated row, so
                // each child's element record ID is looked up before filtering.
                var thresholdCodes = children.Select(childTaxCode => _taxCodeTableHandle.Target.FindByRecordID(childTaxCode.TaxCodeElementRecordID)).Where(taxCodeChild => taxCodeChild.TaxCodeType == 6);
                return thresholdCodes.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Checks child codes of consolidated tax codes to find the total tax rate of child tax codes whose TaxCodeType is neither 6 nor 1
        /// </summary>
        /// <param name="taxCodeId">record id of the tax code whose child's non threshold tax rate is to be found</param>
        /// <returns>the total tax rate of the non threshold child tax codes</returns>
        protected decimal ConsolidatedNonThresholdRate(int taxCodeId)
        {
            // Starts at zero, so a code with no children, or with only type 6 or type 1 children,
            // yields 0.
            var rateTotal = 0.0m;
            var children = _consolidatedTableHandle.Target.Where(c => c.TaxCodeOwnerRecordID == taxCodeId).ToList();
            if(children.Any())
            {
                foreach (var childTaxCode in children)
                {
                    var code = _taxCodeTableHandle.Target.FindByRecordID(childTaxCode.TaxCodeElementRecordID);
                    if (6 !=  code.TaxCodeType && 1 != code.TaxCodeType)
                    {
                        // Each rate is added with the sign GetTaxRateWithSign gives it, so a
                        // negative child rate lowers the total. For example, children with rates
                        // 10 and -2 plus one child of type 6 give 8.
                        rateTotal += (decimal)GetTaxRateWithSign(code);
                    }
                }
            }
            return rateTotal;
        }

        /// <summary>
        /// Standard dispose pattern: releases the managed members, then tells the garbage collector
        /// that no finalizer run is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// With disposing false nothing is released here. In either case _disposed is set at the
        /// end, so a repeat call skips the disposal block.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _taxTransactionComponentDataTable.Dispose();
                    _taxCodeTableHandle.Dispose();
                    _taxCodePaidAccountTableHandle.Dispose();
                    _taxCodeCollectedAccountTableHandle.Dispose();
                    _consolidatedTableHandle.Dispose();
                    _taxTransactionTableAdaptor.Dispose();
                    _taxTransactionComponentTableAdaptor.Dispose();
                    _taxCodeTableAdaptor.Dispose();
                    _taxCodePaidAdaptor.Dispose();
                    _taxCodeCollectedAdaptor.Dispose();
                    _consolidatedTaxCodeTableAdapter.Dispose();
                }
            }
            _disposed = true;
        }
    }
}
