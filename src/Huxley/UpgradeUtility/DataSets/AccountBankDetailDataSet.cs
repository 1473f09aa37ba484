/*
 * Declares the AccountBankDetail table, which links an account to bank and direct-entry details,
 * keyed by RecordID. The adapter lists every column but the key and inserts through
 * InsertIdentity.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountBankDetailDataSet : DataSet
    {
        public class AccountBankDetailDataTable : TypedTable<AccountBankDetailRow>
        {
            /// <summary>
            /// Besides the key there are seven columns: an account, bank code, direct-entry user
            /// name and id, two bool flags, and a banking-details record.
            /// </summary>
            public AccountBankDetailDataTable()
                : base("AccountBankDetail", "RecordID", "RecordID", typeof(int), "AccountRecordID", typeof(int), "BankCode", typeof(string),
                    "DirectEntryUserName", typeof(string), "DirectEntryUserId", typeof(string), "IsValidBsb", typeof(bool), "IsDirectEntry", typeof(bool),
                    "BankingDetailsRecordID", typeof(int))
            {
            }
        }

        public class AccountBankDetailRow : TypedRow
        {
            internal AccountBankDetailRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBankDetailDataSetTableAdapters
{
    public class AccountBankDetailTableAdapter : TableAdapterBase<AccountBankDetailDataSet.AccountBankDetailDataTable>
    {
        /// <summary>
        /// The columns follow table order without RecordID, and InsertNewRow's arguments must match
        /// this order by position.
        /// </summary>
        public AccountBankDetailTableAdapter()
            : base("AccountRecordID,BankCode,DirectEntryUserName,DirectEntryUserId,IsValidBsb,IsDirectEntry,BankingDetailsRecordID")
        {
        }

        /// <summary>
        /// None of the parameters is nullable, so each row needs a bankingDetailsRecordID; the int
        /// result comes from InsertIdentity.
        /// </summary>
        public int InsertNewRow(int accountRecordID, string bankCode, string directEntryUserName, string directEntryUserId, bool isValidBsb,
                bool isDirectEntry, int bankingDetailsRecordID) =>
            InsertIdentity(accountRecordID, bankCode, directEntryUserName, directEntryUserId, isValidBsb, isDirectEntry, bankingDetailsRecordID);
    }
}
