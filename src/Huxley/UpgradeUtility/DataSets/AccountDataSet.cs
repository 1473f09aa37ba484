/*
 * Declares the Account table as 24 typed columns keyed by RecordID. It supports looking up an
 * account by that id, reads four of its columns from a row, and inserts an account from a value
 * for every column. Unlike the adapters that take a column list, this adapter's Insert includes
 * RecordID, so the caller supplies each account's id.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountDataSet : DataSet
    {
        public class AccountDataTable : TypedTable<AccountRow>
        {
            /// <summary>
            /// The arguments are the table name, the key RecordID, and then 24 pairs of column name
            /// and type, from RecordID to IsSystem.
            /// </summary>
            public AccountDataTable()
                : base("Account", "RecordID", "RecordID", typeof(int), "ConversionOpeningBalance", typeof(decimal),
                    "ConversionOpeningBalanceForeign", typeof(decimal), "ParentPtr", typeof(int), "Number", typeof(int), "AccountNumber", typeof(string),
                    "LastCheckNumber", typeof(int), "Level", typeof(short), "AcctType", typeof(short), "IsHeader", typeof(bool), "IsTaxExempt", typeof(bool),
                    "Attribute", typeof(short), "Name", typeof(string), "IsActive", typeof(bool), "TaxCodeRecordID", typeof(int), "SubAcctType", typeof(short),
                    "Notes", typeof(string), "Description", typeof(string), "CurrencyRecordID", typeof(int), "IsReportingBasis", typeof(bool),
                    "IsTransType", typeof(bool), "IsLocked", typeof(bool), "LastReconcileDate", typeof(DateTime), "IsSystem", typeof(bool))
            {
            }

            /// <summary>
            /// The lookup goes through FindTypedRow with the key named in the constructor.
            /// </summary>
            public AccountRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class AccountRow : TypedRow
        {
            internal AccountRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The row exposes only RecordID, LastCheckNumber, AcctType and SubAcctType; other
            /// columns are read by name through Get.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public int LastCheckNumber => Get<int>("LastCheckNumber");
            public short AcctType => Get<short>("AcctType");
            public short SubAcctType => Get<short>("SubAcctType");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountDataSetTableAdapters
{
    public class AccountTableAdapter : TableAdapterBase<AccountDataSet.AccountDataTable>
    {
        /// <summary>
        /// The 24 arguments follow the table's 24 columns in order, with recordID first. parentPtr,
        /// taxCodeRecordID, currencyRecordID and lastReconcileDate may be null.
        /// </summary>
        public int Insert(int recordID, decimal conversionOpeningBalance, decimal conversionOpeningBalanceForeign, int? parentPtr, int number,
            string accountNumber, int lastCheckNumber, short level, short acctType, bool isHeader, bool isTaxExempt, short attribute, string name,
            bool isActive, int? taxCodeRecordID, short subAcctType, string notes, string description, int? currencyRecordID, bool isReportingBasis,
            bool isTransType, bool isLocked, DateTime? lastReconcileDate, bool isSystem) =>
            InsertRow(recordID, conversionOpeningBalance, conversionOpeningBalanceForeign, parentPtr, number, accountNumber, lastCheckNumber, level, acctType,
                isHeader, isTaxExempt, attribute, name, isActive, taxCodeRecordID, subAcctType, notes, description, currencyRecordID, isReportingBasis,
                isTransType, isLocked, lastReconcileDate, isSystem);
    }
}
