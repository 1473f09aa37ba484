/*
 * Declares the AccountRegister table, which holds an account's activity and adjustment for a year
 * and month, plus separate 13-period figures. The adapter lists the non-key columns and inserts a
 * row whose values follow them.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountRegisterDataSet : DataSet
    {
        public class AccountRegisterDataTable : TypedTable<AccountRegisterRow>
        {
            /// <summary>
            /// Activity13Period and Adjustment13Period are their own columns, stored beside
            /// Activity and Adjustment.
            /// </summary>
            public AccountRegisterDataTable()
                : base("AccountRegister", "RecordID", "RecordID", typeof(int), "AccountId", typeof(int), "Year", typeof(int), "Month", typeof(int),
                    "Activity", typeof(decimal), "Adjustment", typeof(decimal), "Activity13Period", typeof(decimal), "Adjustment13Period", typeof(decimal))
            {
            }
        }

        public class AccountRegisterRow : TypedRow
        {
            internal AccountRegisterRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountRegisterDataSetTableAdapters
{
    public class AccountRegisterTableAdapter : TableAdapterBase<AccountRegisterDataSet.AccountRegisterDataTable>
    {
        /// <summary>
        /// RecordID is left out, and the seven columns follow table order.
        /// </summary>
        public AccountRegisterTableAdapter()
            : base("AccountId,Year,Month,Activity,Adjustment,Activity13Period,Adjustment13Period")
        {
        }

        /// <summary>
        /// All seven values are required, and their order must match the column list by position.
        /// </summary>
        public int Insert(int accountId, int year, int month, decimal activity, decimal adjustment, decimal activity13Period, decimal adjustment13Period) =>
            InsertRow(accountId, year, month, activity, adjustment, activity13Period, adjustment13Period);
    }
}
