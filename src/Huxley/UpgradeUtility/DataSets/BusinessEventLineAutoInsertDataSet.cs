/*
 * Defines a typed DataSet for BusinessEventLine, together with an adapter that inserts lines and
 * reads one back by key. The table constructor declares 34 columns as alternating name and type
 * arguments and marks RecordID with Identity. BusinessEventLineRow exposes the columns by string
 * name through Get and Set, and implements the sale, purchase, tax, item and gain/loss line
 * interfaces with those properties. BusinessEventLineTableAdapter takes its insert column list
 * from AutoInsertColumns.Of and forwards every column except RecordID, in declared order, to
 * InsertRow. GetDataBy loads lines by RecordID.
 */
using System;
using System.Data;
using VALNEVIK.Huxley.UpgradeUtility.EntityDataSet;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BusinessEventLineAutoInsertDataSet : DataSet
    {
        public class BusinessEventLineDataTable : TypedTable<BusinessEventLineRow>
        {
            public BusinessEventLineDataTable()
                : base("BusinessEventLine", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "AccountId", typeof(int),
                    "IsCredit", typeof(bool), "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "JobId", typeof(int),
                    "Description", typeof(string), "Date", typeof(DateTime), "ParentBusinessEventId", typeof(int), "UnitCount", typeof(decimal),
                    "UnitAmount", typeof(decimal), "UnitAmountForeign", typeof(decimal), "PercentDiscount", typeof(decimal), "ItemId", typeof(int),
                    "ActivityId", typeof(int), "TaxTransactionId", typeof(int), "LocationId", typeof(int), "OriginalEventId", typeof(int),
                    "LineNumber", typeof(int), "SaleEventId", typeof(int), "PurchaseEventId", typeof(int), "SaleOrderId", typeof(int),
                    "PurchaseOrderId", typeof(int), "PurchaseOrderItemLineId", typeof(int), "IsReimbursed", typeof(bool),
                    "PayrollCategoryId", typeof(int), "SuperannuationFundId", typeof(int), "EmployeePaymentEventId", typeof(int),
                    "EmployeePaymentEventLineId", typeof(int), "UnitAmountInclusive", typeof(decimal), "UnitAmountInclusiveForeign", typeof(decimal),
                    "GainLossAccountId", typeof(int), "GainLossAmount", typeof(decimal))
            {
                // Marks RecordID with Identity. Consistent with that, the adapter's Insert takes
                // no recordID and the row's RecordID property is read-only.
                Identity("RecordID");
            }

            public BusinessEventLineRow NewBusinessEventLineRow() => NewTypedRow();
        }

        /// <summary>
        /// The interface members are met by the public properties below. Several of those
        /// properties have setters only, so values such as IsCredit, SaleEventId or the payroll ids
        /// can be written through this row but not read back from it.
        /// </summary>
        public class BusinessEventLineRow : TypedRow, ISaleAndPurchaseEventLine, ISaleAndPurchaseTaxEventLine, ISaleAndPurchaseItemEventLine,
            IGainAndLostEventLine
        {
            internal BusinessEventLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// No setter, matching the Identity call on the table.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public int Type { get => Get<int>("Type"); set => Set("Type", value); }
            public int AccountId { get => Get<int>("AccountId"); set => Set("AccountId", value); }
            /// <summary>
            /// Setter only. SetIsCreditNull is the only other access this row gives to IsCredit.
            /// </summary>
            public bool IsCredit { set => Set("IsCredit", value); }
            public decimal Amount { get => Get<decimal>("Amount"); set => Set("Amount", value); }
            public decimal AmountForeign { get => Get<decimal>("AmountForeign"); set => Set("AmountForeign", value); }
            public int JobId { get => Get<int>("JobId"); set => Set("JobId", value); }
            public string Description { get => Get<string>("Description"); set => Set("Description", value); }
            public DateTime Date { get => Get<DateTime>("Date"); set => Set("Date", value); }
            public int ParentBusinessEventId { get => Get<int>("ParentBusinessEventId"); set => Set("ParentBusinessEventId", value); }
            public decimal UnitCount { get => Get<decimal>("UnitCount"); set => Set("UnitCount", value); }
            public decimal UnitAmount { get => Get<decimal>("UnitAmount"); set => Set("UnitAmount", value); }
            public decimal UnitAmountForeign { get => Get<decimal>("UnitAmountForeign"); set => Set("UnitAmountForeign", value); }
            public decimal PercentDiscount { get => Get<decimal>("PercentDiscount"); set => Set("PercentDiscount", value); }
            public int ItemId { get => Get<int>("ItemId"); set => Set("ItemId", value); }
            public int ActivityId { get => Get<int>("ActivityId"); set => Set("ActivityId", value); }
            public int TaxTransactionId { get => Get<int>("TaxTransactionId"); set => Set("TaxTransactionId", value); }
            public int LocationId { get => Get<int>("LocationId"); set => Set("LocationId", value); }
            public int OriginalEventId { get => Get<int>("OriginalEventId"); set => Set("OriginalEventId", value); }
            /// <summary>
            /// LineNumber is non-nullable both here and in Insert, so every inserted line carries
            /// one.
            /// </summary>
            public int LineNumber { get => Get<int>("LineNumber"); set => Set("LineNumber", value); }
            /// <summary>
            /// SaleEventId and PurchaseEventId are write-only here. SetSaleEventIdNull and
            /// SetPurchaseEventIdNull clear them, but the row offers no null check for either.
            /// </summary>
            public int SaleEventId { set => Set("SaleEventId", value); }
            public int PurchaseEventId { set => Set("PurchaseEventId", value); }
            public int SaleOrderId { set => Set("SaleOrderId", value); }
            public int PurchaseOrderId { set => Set("PurchaseOrderId", value); }
            public int PurchaseOrderItemLineId { set => Set("PurchaseOrderItemLineId", value); }
            public bool IsReimbursed { get => Get<bool>("IsReimbursed"); set => Set("IsReimbursed", value); }
            public int PayrollCategoryId { set => Set("PayrollCategoryId", value); }
            public int SuperannuationFundId { set => Set("SuperannuationFundId", value); }
            public int EmployeePaymentEventId { set => Set("EmployeePaymentEventId", value); }
            public int EmployeePaymentEventLineId { set => Set("EmployeePaymentEventLineId", value); }
            public decimal UnitAmountInclusive { get => Get<decimal>("UnitAmountInclusive"); set => Set("UnitAmountInclusive", value); }
            public decimal UnitAmountInclusiveForeign { get => Get<decimal>("UnitAmountInclusiveForeign"); set => Set("UnitAmountInclusiveForeign",
                value); }
            public int GainLossAccountId { get => Get<int>("GainLossAccountId"); set => Set("GainLossAccountId", value); }
            public decimal GainLossAmount { get => Get<decimal>("GainLossAmount"); set => Set("GainLossAmount", value); }
            /// <summary>
            /// These checks are needed because each matching getter returns a non-nullable value
            /// type, which cannot itself show that the column is empty. Test the column before
            /// relying on the property.
            /// </summary>
            public bool IsAccountIdNull() => IsNull("AccountId");
            public bool IsActivityIdNull() => IsNull("ActivityId");
            public bool IsAmountNull() => IsNull("Amount");
            public bool IsJobIdNull() => IsNull("JobId");
            public bool IsOriginalEventIdNull() => IsNull("OriginalEventId");
            public bool IsTaxTransactionIdNull() => IsNull("TaxTransactionId");
            public bool IsUnitAmountNull() => IsNull("UnitAmount");
            public bool IsUnitAmountInclusiveNull() => IsNull("UnitAmountInclusive");
            public bool IsUnitAmountInclusiveForeignNull() => IsNull("UnitAmountInclusiveForeign");
            public bool IsUnitCountNull() => IsNull("UnitCount");
            /// <summary>
            /// Each of these writes null through Set. Only AccountId, IsCredit, PurchaseEventId and
            /// SaleEventId can be cleared from this row.
            /// </summary>
            public void SetAccountIdNull() => Set("AccountId", null);
            public void SetIsCreditNull() => Set("IsCredit", null);
            public void SetPurchaseEventIdNull() => Set("PurchaseEventId", null);
            public void SetSaleEventIdNull() => Set("SaleEventId", null);
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters
{
    public class BusinessEventLineTableAdapter : TableAdapterBase<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable>
    {
        /// <summary>
        /// AutoInsertColumns.Of derives the insert column list from the table type, rather than
        /// from a literal string as CalendarDayTableAdapter does.
        /// </summary>
        public BusinessEventLineTableAdapter()
            : base(AutoInsertColumns.Of<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable>())
        {
        }

        /// <summary>
        /// Takes one argument per declared column after RecordID, 33 in all, and forwards them to
        /// InsertRow in that same order. A column added to the table constructor therefore needs
        /// its parameter at the matching position here. The nullable parameters can be left empty.
        /// type, amount, parentBusinessEventId, lineNumber and isReimbursed cannot be passed as
        /// null.
        /// </summary>
        public int Insert(int type, int? accountId, bool? isCredit, decimal amount, decimal? amountForeign, int? jobId, string description,
            DateTime? date, int parentBusinessEventId, decimal? unitCount, decimal? unitAmount, decimal? unitAmountForeign, decimal? percentDiscount,
            int? itemId, int? activityId, int? taxTransactionId, int? locationId, int? originalEventId, int lineNumber, int? saleEventId,
            int? purchaseEventId, int? saleOrderId, int? purchaseOrderId, int? purchaseOrderItemLineId, bool isReimbursed, int? payrollCategoryId,
            int? superannuationFundId, int? employeePaymentEventId, int? employeePaymentEventLineId, decimal? unitAmountInclusive,
            decimal? unitAmountInclusiveForeign, int? gainLossAccountId, decimal? gainLossAmount) =>
            InsertRow(type, accountId, isCredit, amount, amountForeign, jobId, description, date, parentBusinessEventId, unitCount, unitAmount,
                unitAmountForeign, percentDiscount, itemId, activityId, taxTransactionId, locationId, originalEventId, lineNumber, saleEventId,
                purchaseEventId, saleOrderId, purchaseOrderId, purchaseOrderItemLineId, isReimbursed, payrollCategoryId, superannuationFundId,
                employeePaymentEventId, employeePaymentEventLineId, unitAmountInclusive, unitAmountInclusiveForeign, gainLossAccountId,
                gainLossAmount);

        public BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable GetDataBy(int recordID) =>
            GetDataBy("SELECT * FROM [BusinessEventLine] WHERE [RecordID] = @p0", recordID);
    }
}
