/*
 * Maps Premier windows and sale or purchase records onto Version 1 event and line types, and keeps
 * no state. GetHuxleyEventType is the central switch from window to event type. GetCashLineType
 * derives a line type from that event type, and both the cash line method and the template line
 * method go through it, so a window's event type and line type always agree. Sale and purchase
 * lines are typed by whether the record type is PurchaseInvoice and whether the line holds an
 * item. The int-returning methods cast these same enum results.
 */
using System;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Maps Premier windows, record types and lines to the event and line types of Version 1.
    /// </summary>
    public static class BusinessEventTypeMapper
    {
        /// <summary>
        /// Enum.IsDefined is true only when the code equals a declared PremierWindowOwner member.
        /// An undeclared code cast to PremierWindowOwner still reaches GetHuxleyEventType, which
        /// sends it to the default branch.
        /// </summary>
        public static bool IsPremierWindowOwnerDefined(int entryWindow)
        {
            return Enum.IsDefined(typeof(PremierWindowOwner), entryWindow);
        }

        /// <summary>
        /// The event type of a set entered in the window; journals and windows with no event of
        /// their own become general journals.
        /// </summary>
        public static HuxleyEventType GetHuxleyEventType(PremierWindowOwner window)
        {
            // Several windows share one event type. Any window not listed, including an undeclared
            // code, becomes GeneralJournal.
            switch (window)
            {
                case PremierWindowOwner.Sale:
                case PremierWindowOwner.Invoice:
                case PremierWindowOwner.HistInvoice:
                    return HuxleyEventType.Invoice;
                case PremierWindowOwner.Purchase:
                case PremierWindowOwner.Bill:
                case PremierWindowOwner.HistBill:
                    return HuxleyEventType.PurchaseEvent;
                case PremierWindowOwner.ReceivePayment:
                    return HuxleyEventType.ReceivePayment;
                case PremierWindowOwner.PayBill:
                case PremierWindowOwner.ElecPayment:
                    return HuxleyEventType.PaymentMade;
                case PremierWindowOwner.BankRegister:
                case PremierWindowOwner.SpendMoney:
                case PremierWindowOwner.GeneralPaymentsWindow:
                case PremierWindowOwner.BankEntry:
                case PremierWindowOwner.BankEDIT:
                case PremierWindowOwner.Visa:
                    // All six banking, spend money and card windows become non-trade payments.
                    return HuxleyEventType.NonTradePayment;
                case PremierWindowOwner.ReceiveMoney:
                case PremierWindowOwner.GeneralReceiptsWindow:
                    return HuxleyEventType.ReceiveMoney;
                case PremierWindowOwner.Refund:
                    return HuxleyEventType.Refund;
                case PremierWindowOwner.RefundPayment:
                    return HuxleyEventType.RefundPayment;
                case PremierWindowOwner.BankDeposit:
                    return HuxleyEventType.BankDeposit;
                case PremierWindowOwner.TransferMoney:
                    return HuxleyEventType.TransferMoney;
                case PremierWindowOwner.PayEmployee:
                case PremierWindowOwner.EmpElecPayment:
                    // Both employee pay windows map to PayEmployeeAppOnly. QSPayEmployee and
                    // PayLiabilities each get their own event type below.
                    return HuxleyEventType.PayEmployeeAppOnly;
                case PremierWindowOwner.QSPayEmployee:
                    return HuxleyEventType.PayEmployeeAndPayLiability;
                case PremierWindowOwner.PayLiabilities:
                    return HuxleyEventType.PayEmployeeWithPayLiability;
                case PremierWindowOwner.PaySuperannuation:
                case PremierWindowOwner.ProcessSuperannuation:
                case PremierWindowOwner.CreateSuperannuation:
                    return HuxleyEventType.InternalPayEmployeeSuperannuation;
                case PremierWindowOwner.SaleAllocation:
                    return HuxleyEventType.SaleAllocationInvoice;
                case PremierWindowOwner.PurchaseAllocation:
                    return HuxleyEventType.PurchaseAllocation;
                // Journals fall here as well, because they have no case of their own.
                default:
                    return HuxleyEventType.GeneralJournal;
            }
        }

        public static HuxleyEventLineType GetHuxleyCashEventLineType(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // EntryWindow is cast without an IsPremierWindowOwnerDefined check. An unknown code
            // therefore takes both default branches, becoming GeneralJournal and then TaxLine.
            return GetCashLineType((PremierWindowOwner)transactionLine.EntryWindow);
        }

        /// <summary>
        /// A recurring transaction's template has the type of the event it creates.
        /// </summary>
        public static int GetHuxleyBusinessEventTemplateType(PremierWindowOwner window)
        {
            // The template type is the int value of the same event type that GetHuxleyEventType
            // gives for this window.
            return (int)GetHuxleyEventType(window);
        }

        public static int GetHuxleyBusinessEventTemplateLineType(PremierWindowOwner window)
        {
            // This matches the line type GetHuxleyCashEventLineType returns for a cash line
            // entered in this window.
            return (int)GetCashLineType(window);
        }

        /// <summary>
        /// Purchase lines are item receipts when they hold an item; sale lines come back as
        /// income lines and the callers turn those holding an item into item lines.
        /// </summary>
        public static HuxleyEventLineType GetHuxleySaleAndPurchaseEventLineType(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
            SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow lineRow)
        {
            // Any record type other than PurchaseInvoice counts as a sale, whatever the line
            // holds.
            if (!IsPurchase(saleAndPurchase.RecordType))
            {
                return HuxleyEventLineType.InvoiceIncomeLine;
            }

            // A purchase line with no item record id becomes PurchaseIncomeLine; one with an item
            // becomes ReceiveItem.
            return lineRow.IsItemRecordIdNull() ? HuxleyEventLineType.PurchaseIncomeLine : HuxleyEventLineType.ReceiveItem;
        }

        public static int GetHuxleyOrderQuoteEventLineType(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
            SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow lineRow)
        {
            // Order and quote lines follow the same sale or purchase rule, returned as an int.
            return (int)GetHuxleySaleAndPurchaseEventLineType(saleAndPurchase, lineRow);
        }

        public static int GetHuxleySaleAndPurchaseFrieghtEventLineType(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase)
        {
            // The row's RecordType is cast to the enum here, and IsPurchase casts it back to int
            // for the comparison.
            return (int)GetHuxleyRecurringSaleAndPurchaseFrieghtEventLineType((PremierSaleAndPurchaseType)saleAndPurchase.RecordType);
        }

        public static HuxleyEventLineType GetHuxleyRecurringSaleAndPurchaseFrieghtEventLineType(PremierSaleAndPurchaseType recordType)
        {
            // For example, PurchaseInvoice gives PurchaseFreightLine, and every other record type
            // gives SaleFreightLine.
            return IsPurchase((int)recordType) ? HuxleyEventLineType.PurchaseFreightLine : HuxleyEventLineType.SaleFreightLine;
        }

        /// <summary>
        /// A data line of a recurring invoice is an item line, or an activity line in the time
        /// billing layout; other lines keep their type. The caller settles item or activity from
        /// the line's item.
        /// </summary>
        public static int GetHuxleyRecurringSaleAndPurchaseEventLineType(PremierSaleAndPurchaseType recordType,
            PremierSaleAndPurchaseLayoutType layoutType, SaleAndPurchaseDataLineType lineType)
        {
            // Only an item line on the time billing layout changes, becoming an activity line.
            // Item lines on the item layout stay item lines.
            if (lineType == SaleAndPurchaseDataLineType.SapdlItem && layoutType == PremierSaleAndPurchaseLayoutType.TimeBilling)
            {
                return (int)SaleAndPurchaseDataLineType.SapdlActivity;
            }

            // The result is a SaleAndPurchaseDataLineType value, not a HuxleyEventLineType, unlike
            // the other line type methods here.
            return (int)lineType;
        }

        private static bool IsPurchase(int recordType)
        {
            // This is an exact match on one value, so purchase orders and other purchase record
            // types count as sales in this class.
            return recordType == (int)PremierSaleAndPurchaseType.PurchaseInvoice;
        }

        private static HuxleyEventLineType GetCashLineType(PremierWindowOwner window)
        {
            // The switch runs on the event type, not the window, so any change to
            // GetHuxleyEventType also changes cash and template line types.
            switch (GetHuxleyEventType(window))
            {
                // GeneralJournal covers every unlisted window, so those lines all become tax
                // lines.
                case HuxleyEventType.GeneralJournal:
                    return HuxleyEventLineType.TaxLine;
                case HuxleyEventType.Invoice:
                case HuxleyEventType.ReceivePayment:
                case HuxleyEventType.ReceiveMoney:
                case HuxleyEventType.RefundPayment:
                case HuxleyEventType.BankDeposit:
                case HuxleyEventType.SaleAllocationInvoice:
                    // Sale-side and money-in events give credit lines.
                    return HuxleyEventLineType.NonTradeCreditLine;
                case HuxleyEventType.TransferMoney:
                    return HuxleyEventLineType.BankTransferLine;
                case HuxleyEventType.PayEmployeeAppOnly:
                case HuxleyEventType.PayEmployeeWithPayLiability:
                case HuxleyEventType.PayEmployeeAndPayLiability:
                case HuxleyEventType.InternalPayEmployeeSuperannuation:
                    // All four payroll event types share the pay liability line.
                    return HuxleyEventLineType.AppPayLiabilityLine;
                default:
                    // The remaining event types are PurchaseEvent, PaymentMade, NonTradePayment,
                    // Refund and PurchaseAllocation, and each gives debit lines.
                    return HuxleyEventLineType.NonTradeDebitLine;
            }
        }
    }
}
