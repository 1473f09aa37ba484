/*
 * Describes cash transaction records. Each holds local and foreign amounts, units, links to
 * accounts, cards, invoices, payroll, jobs, memos, items, activities and locations, plus
 * transaction, entry, reconciliation, pay and leave dates and many short status and window codes.
 * A typed row reads most columns, writes the four amount columns and EntryWindow, and offers null
 * tests for link and date columns. The adapter inserts a whole record, RecordID included, taking
 * every column as an argument in the table's own column order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CashTransactionDataSet : DataSet
    {
        public class CashTransactionDataTable : TypedTable<CashTransactionRow>
        {
            /// <summary>
            /// After the table name, the second argument is RecordID and the rest are column name
            /// and CLR type pairs. Insert's parameters run in this same order, so a column added or
            /// moved here has to be added or moved at the same position there.
            /// </summary>
            public CashTransactionDataTable()
                : base("CashTransaction", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "Amount", typeof(decimal),
                    "AmountForeign", typeof(decimal), "Units", typeof(double), "InclusiveAmount", typeof(decimal),
                    "InclusiveAmountForeign", typeof(decimal), "AccountRecordId", typeof(int), "CardPtr", typeof(int), "CardRecordId", typeof(int),
                    "InvoiceRecordId", typeof(int), "PayrollCategoryRecordId", typeof(int), "JobRecordId", typeof(int), "MemoRecordId", typeof(int),
                    "SetId", typeof(int), "LineNumber", typeof(int), "UserRecordId", typeof(int), "TaxCodeRecordId", typeof(int),
                    "TransDate", typeof(DateTime), "EntryDateTime", typeof(DateTime), "Cf", typeof(int), "SourceJournal", typeof(short),
                    "ThePeriod", typeof(short), "TheYear", typeof(short), "SourceWindow", typeof(short), "EntryWindow", typeof(short),
                    "ReqChkPriv", typeof(short), "IdNumber", typeof(string), "AuthStatus", typeof(short), "ReconDate", typeof(DateTime),
                    "CurrencyTagRecordId", typeof(int), "Status", typeof(short), "PayFrequency", typeof(short), "PaymentMethodRecordId", typeof(int),
                    "DepositCashTransactionPtr", typeof(int), "DepositStatus", typeof(short), "AdvHolTaxPeriod", typeof(short),
                    "ThePayDate", typeof(DateTime), "ItemRecordId", typeof(int), "ActivityRecordId", typeof(int), "LineMemoRecordId", typeof(int),
                    "Memo2RecordId", typeof(int), "PayStartDate", typeof(DateTime), "NumPayPeriods", typeof(double),
                    "BankDetailEmployeeAppPayRecordId", typeof(int), "LocationRecordId", typeof(int), "NegInvoiceRecordId", typeof(int),
                    "NegInvoiceLineRecordId", typeof(int), "RemitStatus", typeof(short), "PayrollLeaveRecordId", typeof(int),
                    "LeaveStartDate", typeof(DateTime), "LeaveEndDate", typeof(DateTime))
            {
            }
        }

        /// <summary>
        /// Gives typed access to one cash transaction. Each property reads or writes its column by
        /// a literal column name, so renaming a column means changing the string both in the table
        /// definition and here.
        /// </summary>
        public class CashTransactionRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal and fed a DataRowBuilder, so instances are produced by
            /// the table, not constructed by callers.
            /// </summary>
            internal CashTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// RecordID and RecordType are read-only on the row. A transaction's RecordID comes
            /// from the recordID value passed to Insert.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public short RecordType => Get<short>("RecordType");
            /// <summary>
            /// Amount, AmountForeign, InclusiveAmount and InclusiveAmountForeign are the only
            /// amount columns with setters, so a caller can restate a transaction's figures on the
            /// row in place. The code here does not tie the local and foreign values together, so
            /// both must be set when both change.
            /// </summary>
            public decimal Amount { get => Get<decimal>("Amount"); set => Set("Amount", value); }
            public decimal AmountForeign { get => Get<decimal>("AmountForeign"); set => Set("AmountForeign", value); }
            /// <summary>
            /// Units is a double, unlike the decimal amounts, so it can carry binary rounding: 0.1
            /// plus 0.2 gives 0.30000000000000004.
            /// </summary>
            public double Units => Get<double>("Units");
            public decimal InclusiveAmount { get => Get<decimal>("InclusiveAmount"); set => Set("InclusiveAmount", value); }
            public decimal InclusiveAmountForeign { get => Get<decimal>("InclusiveAmountForeign"); set => Set("InclusiveAmountForeign", value); }
            /// <summary>
            /// The record-link readers return plain int. For a link that may hold no value, call
            /// the matching null test first, for example IsAccountRecordIdNull before
            /// AccountRecordId.
            /// </summary>
            public int AccountRecordId => Get<int>("AccountRecordId");
            public int CardRecordId => Get<int>("CardRecordId");
            public int InvoiceRecordId => Get<int>("InvoiceRecordId");
            public int PayrollCategoryRecordId => Get<int>("PayrollCategoryRecordId");
            public int JobRecordId => Get<int>("JobRecordId");
            public int MemoRecordId => Get<int>("MemoRecordId");
            /// <summary>
            /// SetId and LineNumber have no null tests and are non-nullable ints in Insert, so
            /// every inserted row carries both.
            /// </summary>
            public int SetId => Get<int>("SetId");
            public int LineNumber => Get<int>("LineNumber");
            public int TaxCodeRecordId => Get<int>("TaxCodeRecordId");
            public DateTime TransDate => Get<DateTime>("TransDate");
            public DateTime EntryDateTime => Get<DateTime>("EntryDateTime");
            public int Cf => Get<int>("Cf");
            public short SourceJournal => Get<short>("SourceJournal");
            public short ThePeriod => Get<short>("ThePeriod");
            public short SourceWindow => Get<short>("SourceWindow");
            /// <summary>
            /// EntryWindow is the only short code with a setter. RecordType, SourceJournal,
            /// ThePeriod, SourceWindow, Status, PayFrequency, DepositStatus and RemitStatus can
            /// only be read.
            /// </summary>
            public short EntryWindow { get => Get<short>("EntryWindow"); set => Set("EntryWindow", value); }
            public string IdNumber => Get<string>("IdNumber");
            public DateTime ReconDate => Get<DateTime>("ReconDate");
            public int CurrencyTagRecordId => Get<int>("CurrencyTagRecordId");
            public short Status => Get<short>("Status");
            public short PayFrequency => Get<short>("PayFrequency");
            public int PaymentMethodRecordId => Get<int>("PaymentMethodRecordId");
            public int DepositCashTransactionPtr => Get<int>("DepositCashTransactionPtr");
            public short DepositStatus => Get<short>("DepositStatus");
            public DateTime ThePayDate => Get<DateTime>("ThePayDate");
            public int ItemRecordId => Get<int>("ItemRecordId");
            public int ActivityRecordId => Get<int>("ActivityRecordId");
            public int LineMemoRecordId => Get<int>("LineMemoRecordId");
            public int Memo2RecordId => Get<int>("Memo2RecordId");
            public DateTime PayStartDate => Get<DateTime>("PayStartDate");
            /// <summary>
            /// NumPayPeriods is a double, like Units, so a count such as 2.5 periods is kept as a
            /// fraction and not rounded to a whole number.
            /// </summary>
            public double NumPayPeriods => Get<double>("NumPayPeriods");
            public int LocationRecordId => Get<int>("LocationRecordId");
            public short RemitStatus => Get<short>("RemitStatus");
            public DateTime LeaveStartDate => Get<DateTime>("LeaveStartDate");
            public DateTime LeaveEndDate => Get<DateTime>("LeaveEndDate");
            /// <summary>
            /// These tests also cover BankDetailEmployeeAppPayRecordId, NegInvoiceRecordId and
            /// PayrollLeaveRecordId, which have no typed reader on this row. For those columns, the
            /// test is the only typed access here.
            /// </summary>
            public bool IsAccountRecordIdNull() => IsNull("AccountRecordId");
            public bool IsActivityRecordIdNull() => IsNull("ActivityRecordId");
            public bool IsBankDetailEmployeeAppPayRecordIdNull() => IsNull("BankDetailEmployeeAppPayRecordId");
            public bool IsCardRecordIdNull() => IsNull("CardRecordId");
            public bool IsCurrencyTagRecordIdNull() => IsNull("CurrencyTagRecordId");
            public bool IsDepositCashTransactionPtrNull() => IsNull("DepositCashTransactionPtr");
            public bool IsInvoiceRecordIdNull() => IsNull("InvoiceRecordId");
            public bool IsItemRecordIdNull() => IsNull("ItemRecordId");
            public bool IsJobRecordIdNull() => IsNull("JobRecordId");
            public bool IsLeaveEndDateNull() => IsNull("LeaveEndDate");
            public bool IsLeaveStartDateNull() => IsNull("LeaveStartDate");
            public bool IsLineMemoRecordIdNull() => IsNull("LineMemoRecordId");
            public bool IsLocationRecordIdNull() => IsNull("LocationRecordId");
            public bool IsMemo2RecordIdNull() => IsNull("Memo2RecordId");
            public bool IsMemoRecordIdNull() => IsNull("MemoRecordId");
            public bool IsNegInvoiceRecordIdNull() => IsNull("NegInvoiceRecordId");
            public bool IsPayStartDateNull() => IsNull("PayStartDate");
            public bool IsPaymentMethodRecordIdNull() => IsNull("PaymentMethodRecordId");
            public bool IsPayrollCategoryRecordIdNull() => IsNull("PayrollCategoryRecordId");
            public bool IsPayrollLeaveRecordIdNull() => IsNull("PayrollLeaveRecordId");
            public bool IsReconDateNull() => IsNull("ReconDate");
            public bool IsTaxCodeRecordIdNull() => IsNull("TaxCodeRecordId");
            public bool IsThePayDateNull() => IsNull("ThePayDate");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionDataSetTableAdapters
{
    /// <summary>
    /// No column list is passed to the base, and Insert takes recordID first, so the caller sets
    /// each transaction's RecordID.
    /// </summary>
    public class CashTransactionTableAdapter : TableAdapterBase<CashTransactionDataSet.CashTransactionDataTable>
    {
        /// <summary>
        /// The parameters mirror the table's columns one for one, in order, from recordID to
        /// leaveEndDate. Every record link and every date is nullable, so a transaction with no job
        /// passes null for jobRecordId. Amounts, units, codes, setId, lineNumber, cf and
        /// numPayPeriods are value types and must always be given. idNumber is a string and accepts
        /// null.
        /// </summary>
        public int Insert(int recordID, short recordType, decimal amount, decimal amountForeign, double units, decimal inclusiveAmount,
            decimal inclusiveAmountForeign, int? accountRecordId, int? cardPtr, int? cardRecordId, int? invoiceRecordId,
            int? payrollCategoryRecordId, int? jobRecordId, int? memoRecordId, int setId, int lineNumber, int? userRecordId, int? taxCodeRecordId,
            DateTime? transDate, DateTime? entryDateTime, int cf, short sourceJournal, short thePeriod, short theYear, short sourceWindow,
            short entryWindow, short reqChkPriv, string idNumber, short authStatus, DateTime? reconDate, int? currencyTagRecordId, short status,
            short payFrequency, int? paymentMethodRecordId, int? depositCashTransactionPtr, short depositStatus, short advHolTaxPeriod,
            DateTime? thePayDate, int? itemRecordId, int? activityRecordId, int? lineMemoRecordId, int? memo2RecordId, DateTime? payStartDate,
            double numPayPeriods, int? bankDetailEmployeeAppPayRecordId, int? locationRecordId, int? negInvoiceRecordId, int? negInvoiceLineRecordId,
            short remitStatus, int? payrollLeaveRecordId, DateTime? leaveStartDate, DateTime? leaveEndDate) =>
            InsertRow(recordID, recordType, amount, amountForeign, units, inclusiveAmount, inclusiveAmountForeign, accountRecordId, cardPtr,
                cardRecordId, invoiceRecordId, payrollCategoryRecordId, jobRecordId, memoRecordId, setId, lineNumber, userRecordId, taxCodeRecordId,
                transDate, entryDateTime, cf, sourceJournal, thePeriod, theYear, sourceWindow, entryWindow, reqChkPriv, idNumber, authStatus,
                reconDate, currencyTagRecordId, status, payFrequency, paymentMethodRecordId, depositCashTransactionPtr, depositStatus,
                advHolTaxPeriod, thePayDate, itemRecordId, activityRecordId, lineMemoRecordId, memo2RecordId, payStartDate, numPayPeriods,
                bankDetailEmployeeAppPayRecordId, locationRecordId, negInvoiceRecordId, negInvoiceLineRecordId, remitStatus, payrollLeaveRecordId,
                leaveStartDate, leaveEndDate);
    }
}
