/*
 * Maps the ScheduleAction link table, whose two int columns ScheduleId and ActionId are together
 * its key, and inserts one pairing per call.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ScheduleActionDataSet : DataSet
    {
        public class ScheduleActionDataTable : TypedTable<ScheduleActionRow>
        {
            /// <summary>
            /// The key list "ScheduleId,ActionId" names both columns, so the pair, not either id
            /// alone, is the key.
            /// </summary>
            public ScheduleActionDataTable()
                : base("ScheduleAction", "ScheduleId,ActionId", "ScheduleId", typeof(int), "ActionId", typeof(int))
            {
            }
        }

        public class ScheduleActionRow : TypedRow
        {
            internal ScheduleActionRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleActionDataSetTableAdapters
{
    public class ScheduleActionTableAdapter : TableAdapterBase<ScheduleActionDataSet.ScheduleActionDataTable>
    {
        /// <summary>
        /// Both ids come from the caller, and InsertRow's int result is returned unchanged.
        /// </summary>
        public int Insert(int scheduleId, int actionId) => InsertRow(scheduleId, actionId);
    }
}
