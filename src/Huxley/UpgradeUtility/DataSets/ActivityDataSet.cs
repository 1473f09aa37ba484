/*
 * Declares the Activity table and writes rows to it with a RecordID chosen by the caller.
 * ActivityDataTable offers lookup by RecordID. ActivityRow reads only IncomeAccountId and offers a
 * null test for it. ActivityTableAdapter.Insert passes every column, RecordID first, in the order
 * the table declares them.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivityDataSet : DataSet
    {
        public class ActivityDataTable : TypedTable<ActivityRow>
        {
            public ActivityDataTable()
                : base("Activity", "RecordID", "RecordID", typeof(int), "ActivityNumber", typeof(string), "Name", typeof(string),
                    "Description", typeof(string), "IsActive", typeof(bool), "UseHighPrecisionPricing", typeof(bool), "IsSold", typeof(bool),
                    "Rate", typeof(decimal), "IncomeAccountId", typeof(int), "TaxCodeId", typeof(int), "ChargeType", typeof(int),
                    "Unit", typeof(string), "UseThisRate", typeof(short))
            {
            }

            /// <summary>
            /// Looks a row up by its RecordID value through FindTypedRow.
            /// </summary>
            public ActivityRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class ActivityRow : TypedRow
        {
            internal ActivityRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// nameof ties the column looked up to the property name, so renaming the property also
            /// changes which column is read.
            /// </summary>
            public int IncomeAccountId => Get<int>(nameof(IncomeAccountId));

            /// <summary>
            /// Insert accepts a null incomeAccountId, so the column may hold no value; callers can
            /// test here before reading IncomeAccountId.
            /// </summary>
            public bool IsIncomeAccountIdNull() => IsNull(nameof(IncomeAccountId));
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityDataSetTableAdapters
{
    public class ActivityTableAdapter : TableAdapterBase<ActivityDataSet.ActivityDataTable>
    {
        /// <summary>
        /// The caller supplies recordID. Of the value types, only rate, incomeAccountId, taxCodeId
        /// and chargeType are nullable.
        /// </summary>
        public int Insert(int recordID, string activityNumber, string name, string description, bool isActive, bool useHighPrecisionPricing,
            bool isSold, decimal? rate, int? incomeAccountId, int? taxCodeId, int? chargeType, string unit, short useThisRate) =>
            InsertRow(recordID, activityNumber, name, description, isActive, useHighPrecisionPricing, isSold, rate, incomeAccountId, taxCodeId,
                chargeType, unit, useThisRate);
    }
}
