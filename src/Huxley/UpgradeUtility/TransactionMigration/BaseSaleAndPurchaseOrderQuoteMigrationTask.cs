using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using EntityDataSet;
    using UpgradeStepsToV1;
    using UpgradeStepsToV1.SaleAndPurchaseEventTransactionMigration;
    using DataSets;

    /// <summary>
    /// The base sale and purchase order migration task.
    /// </summary>
    /// <typeparam name="TEventRow">
    /// The event type
    /// </typeparam>
    /// <typeparam name="TEventLineRow">
    /// The event line type
    /// </typeparam>
    public abstract class BaseSaleAndPurchaseOrderQuoteMigrationTask<TEventRow, TEventLineRow> : BaseSaleAndPurchaseEventMigrationTask, ISalePurchaseOrderQuoteMigrationTask
        where TEventRow : System.Data.DataRow, ISaleAndPurchaseEvent
        where TEventLineRow : System.Data.DataRow, ISaleAndPurchaseEventLine, ISaleAndPurchaseTaxEventLine, ISaleAndPurchaseItemEventLine
    {
        /// <summary>
        /// The _line number.
        /// </summary>
        private static int _lineNumber;

        #region Static Fields

        private static readonly decimal RoundingOffset = 0.01m;

        #endregion

        /// <summary>
        /// The get row.
        /// </summary>
        /// <returns>
        /// The get row.
        /// </returns> 
        protected abstract TEventRow GetRow();

        /// <summary>
        /// The get line row.
        /// </summary>
        /// <returns>
        /// The get line row.
        /// </returns> 
        protected abstract TEventLineRow GetLineRow();


        /// <summary>
        /// The persist event.
        /// </summary>
        /// <param name="purchaseOrder">
        /// The purchase order row.
        /// </param>
        /// <param name="purchaseOrderLines">
        /// The purchase order line rows.
        /// </param>
        /// <returns>
        /// The persisted event identifier.
        /// </returns>
        protected abstract int? PersistEvent(TEventRow purchaseOrder, IEnumerable<TEventLineRow> purchaseOrderLines);

        /// <summary>
        /// The migrate event property where value is unique to concrete.
        /// </summary>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="purchaseOrderRow">
        /// The purchase order.
        /// </param>
        protected abstract void MigrateEventProperty(int eventId, DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow purchaseOrderRow);

        /// <summary>
        /// The can migrate the sale and purchase row if there is a corresponding event in the related table 
        /// </summary>
        /// <param name="saleAndPurchaseRow">
        /// The sale and purchase row.
        /// </param>
        /// <returns>
        /// </returns>
        public virtual bool CanMigrate(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            return saleAndPurchaseRow != null;
        }

        /// <summary>
        /// The migrate sale and purchase entity row with matching EventId value.
        /// </summary>
        /// <param name="saleAndPurchaseRow">
        /// The sale and purchase row.
        /// </param>
        /// <returns>
        /// The migrate business sale and purchase order event.
        /// </returns>
        protected ISaleAndPurchaseEvent MigrateBusinessEvent(DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            TEventRow purchaseOrderEvent = this.GetRow();
            this.MigrateSaleAndPurchaseEventProperties(purchaseOrderEvent, saleAndPurchaseRow);
            this.OnMigrateEventProperties(purchaseOrderEvent, saleAndPurchaseRow);
            return purchaseOrderEvent;
        }

        /// <summary>
        /// The on migrate event properties.
        /// </summary>
        /// <param name="eventRow">
        /// The event row.
        /// </param>
        /// <param name="saleAndPurchaseRow">
        /// The sale and purchase row.
        /// </param>
        protected virtual void OnMigrateEventProperties(TEventRow eventRow, DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
        }

        /// <summary>
        /// The migrate business sale and purchase order event line.
        /// </summary>
        /// <param name="saleAndPurchase">
        /// The sale and purchase.
        /// </param>
        /// <param name="lineRow">
        /// The line row.
        /// </param>
        /// <param name="taxInformationRows">
        /// The tax Information Rows.
        /// </param>
        /// <param name="isTaxCollected">
        /// The is Tax Collected.
        /// </param>
        /// <returns>
        /// </returns>
        protected TEventLineRow MigrateBusinessEventLine(DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow lineRow, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            TEventLineRow eventLine = this.GetLineRow();
            int type = BusinessEventTypeMapper.GetHuxleyOrderQuoteEventLineType(saleAndPurchase, lineRow);
            if ((int)PremierSaleAndPurchaseType.SaleInvoice == saleAndPurchase.RecordType && (int)SaleAndPurchaseEventLineType.Misc == type && !lineRow.IsItemRecordIdNull()) type = (int)SaleAndPurchaseEventLineType.Item;
            eventLine.Type = type;
            eventLine.LineNumber = lineRow.LineNumber;
            if (_lineNumber < eventLine.LineNumber)
            {
                _lineNumber = eventLine.LineNumber;
            }

            MigrateCommonLineProperties(eventLine, lineRow);
            var taxTransactionId = this.MigrateTaxLineProperties(saleAndPurchase, eventLine, lineRow, taxInformationRows, isTaxCollected);
            MigrateItemLineProperties(eventLine, lineRow);
            this.OnMigrateEventLineProperties(eventLine, lineRow); 

            if (taxTransactionId != null)
            {
                var lineCount = eventLine.UnitCount;
                var isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, 2);
                var basisAmount = _isMulticurrency ? eventLine.AmountForeign : eventLine.Amount;
                this.UpdateTaxTransactionTaxBasis(eventLine.TaxTransactionId, basisAmount, isTaxInclusive, taxInformationRows, lineCount);
            }

            return eventLine;
        }

        protected TEventLineRow CreateFreightLine(DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            TEventLineRow eventLine = this.GetLineRow();
            int type = BusinessEventTypeMapper.GetHuxleySaleAndPurchaseFrieghtEventLineType(saleAndPurchase);
            eventLine.Type = type;
            eventLine.LineNumber = _lineNumber + 1;
            MigrateFreightLineProperties(eventLine, saleAndPurchase);
            var taxTransactionId = MigrateFreightTaxLineProperties(saleAndPurchase, eventLine, taxInformationRows, isTaxCollected);
            if (taxTransactionId != null)
            {
                // freight line count
                const decimal lineCount = 1;
                var isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, 2);
                var basisAmount = _isMulticurrency ? eventLine.AmountForeign : eventLine.Amount;
                this.UpdateTaxTransactionTaxBasis(eventLine.TaxTransactionId, basisAmount, isTaxInclusive, taxInformationRows, lineCount);
            }

            return eventLine;
        }

        protected virtual void OnMigrateEventLineProperties(TEventLineRow eventLineRow, DataSets.SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow lineRow)
        {
        }

        /// <summary>
        /// The migrate event.
        /// </summary>
        /// <param name="purchaseOrderRow">
        /// The purchase order row.
        /// </param>
        /// <returns>
        /// The persisted event id.
        /// </returns>
        public int? MigrateEvent(DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow purchaseOrderRow)
        {
            int? id = null;
            if (CanMigrate(purchaseOrderRow))
            {
                var orderEvent = this.MigrateBusinessEvent(purchaseOrderRow);
                orderEvent.Status = (int)purchaseOrderRow.Status;
                var taxInformationRows = this.GetTaxInformationByEventRecordId(purchaseOrderRow.RecordID);
                var taxCollected = GetIsTaxCollectedEvent((PremierSaleAndPurchaseType)purchaseOrderRow.RecordType);
                var premierEventLineDataRows = new List<TEventLineRow>();
                var saleAndPurchaseLineRows = this.GetSaleAndPurchaseLineByParentId(purchaseOrderRow.RecordID).ToList();
                // if multi currency update multi currency information
                if (!purchaseOrderRow.IsCurrencyTagRecordIdNull())
                {
                    this.SetMultiCurrencyInfo(true, orderEvent.CurrencyExchangeRate);
                }

                this.InitializeInvoiceTaxInfo(purchaseOrderRow, saleAndPurchaseLineRows, taxInformationRows);
                _lineNumber = 0;
                foreach (var lineRow in saleAndPurchaseLineRows)
                {
                    var premierEventLineData = this.MigrateBusinessEventLine(purchaseOrderRow, lineRow, taxInformationRows, taxCollected);
                    premierEventLineDataRows.Add(premierEventLineData);
                }

                if (purchaseOrderRow.HasFreight)
                {
                    var premierEventLineData = this.CreateFreightLine(purchaseOrderRow, taxInformationRows, taxCollected);
                    premierEventLineDataRows.Add(premierEventLineData);
                }
                if (!purchaseOrderRow.IsCurrencyTagRecordIdNull())
                {
                    DistributeRemainders(premierEventLineDataRows, orderEvent.ForeignCurrencyId, orderEvent.CurrencyExchangeRate);
                }
                id = this.PersistEvent((TEventRow)orderEvent, premierEventLineDataRows);
                if (id.HasValue)
                {
                    this.MigrateEventProperty(id.Value, purchaseOrderRow);
                }

                this.UpdateMigratedEventId(id, purchaseOrderRow);
            }

            return id;
        }

        public static void DistributeRemainders(IEnumerable<TEventLineRow> lineList, int foreignCurrencyId, decimal currencyExchangeRate)
        {
            var financialLines = lineList.ToList();
            if (!financialLines.Any()) return;
            RecalculateLineAmountFromAmountForeign(financialLines, currencyExchangeRate);
            decimal foreignAmountSum = financialLines.Sum(a => a.AmountForeign);
            decimal lineAmountSum = financialLines.Sum(a => a.Amount);
            decimal difference = decimal.Round(foreignAmountSum / currencyExchangeRate, 2, MidpointRounding.AwayFromZero) - lineAmountSum;
            if (difference == 0) return;
            const decimal roundingOffset = 0.01m;

            if (Math.Abs(difference) * 100 > financialLines.Count) return;
            decimal lineOffset = roundingOffset;
            if (difference < 0) lineOffset = -lineOffset;
            for (int i = 0; i < financialLines.Count && difference != 0; i++)
            {
                financialLines.ElementAt(i).Amount += lineOffset;
                difference -= lineOffset;
            }
        }

        /// <summary>
        /// The amount for foreign lines are computed as decimal value so we compute from foreign amount
        /// the actual rounded amount for unit price to ensure round and sum properly.
        /// </summary>
        /// <param name="financialLines">
        /// The financial lines.
        /// </param>
        /// <param name="currencyExchangeRate">
        /// The currency exchange rate.
        /// </param>
        private static void RecalculateLineAmountFromAmountForeign(IList<TEventLineRow> financialLines, decimal currencyExchangeRate)
        {
            foreach (var line in financialLines)
            {
                line.Amount = Math.Round(line.AmountForeign / currencyExchangeRate, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// The get is tax collected event.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// </returns>
        protected static bool GetIsTaxCollectedEvent(PremierSaleAndPurchaseType type)
        {
            return PremierSaleAndPurchaseType.SaleInvoice == type;
        }

    }

}
