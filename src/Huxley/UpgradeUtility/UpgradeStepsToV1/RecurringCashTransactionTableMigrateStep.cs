/*
 * Turns the source table's recurring cash transaction rows into destination records: payment
 * details, business event templates, line templates, actions, schedules, schedule-action links and
 * template properties. GroupBySetId groups rows by setID, with each group ordered by lineNumber.
 * Migrate walks each group: a row with line number 0 is the header and creates the template,
 * action and schedule, and every other row becomes a line template attached to the header's
 * template id. The template id and the tax-inclusive flag are kept in Migrate's locals from header
 * to lines, so a header must come before its lines. Migrate fills the memo and user tables and the
 * decimal column map before any insert method reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventTemplateAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EventTemplatePropertyDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.MemoDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentDetailDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleActionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UsersDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// A migrate step whose constructor points every table adapter at the destination connection.
    /// Migrate is the entry point. The private helpers read typed values out of one PrmDataRow at a
    /// time, mostly by casting columns and testing bits of the flags BitArray.
    /// </summary>
    internal class RecurringCashTransactionTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Codes written to the Action table's type column by InsertRecurAction through
        /// GetActionType. Each pair sits one apart: the Create code and then its PromptUser code.
        /// </summary>
        private enum ActionType
        {
            CreateCashPaymentEventFromTemplateAction            = 13,
            PromptUserToCreateCashPaymentEventFromTemplateAction = 14,
            CreateCashReceiptEventFromTemplateAction            = 15,
            PromptUserToCreateCashReceiptEventFromTemplateAction = 16,
            CreateGeneralAccountingEventFromTemplateAction      = 17,
            PromptUserToCreateGeneralAccountingEventFromTemplateAction = 18,
            CreateTransferMoneyEventFromTemplateAction           = 19,
            PromptUserToCreateMoneyTransferEventFromTemplateAction = 20
        }

        /// <summary>
        /// The first argument of each EventTemplatePropertyTableAdapter.Insert call. PropertyInt
        /// goes with the int value slot and PropertyBool with the bool slot.
        /// </summary>
        private enum EventPropertyType
        {
            PropertyInt  = 1,
            PropertyBool = 4
        }

        /// <summary>
        /// Returned by GetScheduleType and stored as the schedule's type. SubPeriodicSchedule also
        /// turns on the dateInterval, subPeriod and sub-periodic next-due values in
        /// InsertRecurSchedule.
        /// </summary>
        private enum ScheduleType
        {
            PeriodicSchedule = 2,
            SubPeriodicSchedule = 3
        }

        #region constants

        // Bit Array Column Names
        private const string FLAGS = "rcf";// Recurring cash transaction flag

        // Int Column Names
        private const string PAYMENT_METHOD = "paymentMethod";
        /// <summary>
        /// Used as the template and line date and as the schedule start date. Where it is null,
        /// code falls back to lastDoneDate and then to a further default.
        /// </summary>
        private const string ORIG_DATE = "origDate"; // datetime
        /// <summary>
        /// A fixed-size byte column. InsertRecurSchedule turns it into the schedule name through
        /// PrmDataUtility.ByteArrayToString.
        /// </summary>
        private const string RECUR_NAME = "recurName[32]"; // Byte Array
        private const string CAT_REC_ID_FK = "CategoryID";
        private const string ACCT_REC_ID_FK = "acctPtr";
        private const string AMOUNT = "amount";
        /// <summary>
        /// Read instead of AMOUNT whenever bit 7 of the flags column is set. For lines, the
        /// header's value of that bit is used.
        /// </summary>
        private const string INC_AMOUNT = "inclusiveAmount";
        private const string CARD_REC_ID_FK = "cardPtr";
        /// <summary>
        /// Mapped to the template's paid status in InsertBusinessEventTemplate, not copied as it
        /// is.
        /// </summary>
        private const string REMIT_STATUS = "remitStatus";
        private const string CUR_REC_ID_FK = "CurrencyRecordID";
        private const string JOB_REC_ID_FK = "jobPtr";
        private const string UNIT = "units";
        private const string TAX_REC_ID_FK = "taxCodeID";
        /// <summary>
        /// The schedule's due date, and the base from which GetSubPeriodNextDue subtracts
        /// ADV_DAY_LEFT days.
        /// </summary>
        private const string NEXT_DUE = "nextDue";
        private const string LAST_DUE = "lastDoneDate";
        private const string END_DATE = "stopDate";
        private const string FREQUENCY = "recurPeriod";
        private const string ALERT_TYPE = "alertType";
        private const string PERFORM_TIMES = "performTimes";
        private const string REMAINING_TIMES = "remainingTimes";
        /// <summary>
        /// Stored as the schedule's subPeriod only for sub-periodic schedules.
        /// </summary>
        private const string SUB_PERIOD = "advDayRemind";
        private const string USER_REC_ID_FK = "alertUserID";
        /// <summary>
        /// A fixed-size byte column, converted to a string and stored as the action's
        /// followingPaymentId.
        /// </summary>
        private const string CUSTOM_NUMBER = "followingID[10]"; // Byte Array
        // Sub-periodic child records
        private const string NEXT_DUE_2 = "repeatedDate";
        /// <summary>
        /// A day count subtracted from the next due date by GetSubPeriodNextDue.
        /// </summary>
        private const string ADV_DAY_LEFT = "advDayRemindLeft";
        /// <summary>
        /// A short column that selects whether a row migrates, its event and line types, its action
        /// type, its amount signs and which grouping property it gets.
        /// </summary>
        private const string SOURCE_WINDOW = "sourceWindow";

        /// <summary>
        /// Destination decimal column names. Migrate reads their precision and scale and builds
        /// "Table-Column" keys from them for UpgradeLogging.ValidateDecimalRange.
        /// </summary>
        private const string COL_AMT = "Amount";
        private const string COL_AMT_FOREIGN = "AmountForeign";
        private const string COL_UNIT_COUNT = "UnitCount";
        private const string COL_UNIT_AMT = "UnitAmount";
        private const string COL_UNIT_AMT_FOREIGN = "UnitAmountForeign";
        private const string COL_PERCENT_DISCOUNT = "PercentDiscount";

        #endregion

        #region local variables
        /// <summary>
        /// Attached in Migrate to the whole memo table. Payment details, template description and
        /// reference, and line descriptions are all looked up in it by record id. It is disposed in
        /// Dispose.
        /// </summary>
        private readonly DisposableHandle<MemoDataSet.MemoDataTable> _memoDataTableHandle = new DisposableHandle<MemoDataSet.MemoDataTable>();
        /// <summary>
        /// Attached in Migrate to the whole user table. InsertRecurAction searches it when a row
        /// has no alert user.
        /// </summary>
        private readonly DisposableHandle<UsersDataSet.UserDataTable> _userTableHandle = new DisposableHandle<UsersDataSet.UserDataTable>();
        /// <summary>
        /// Not readonly because InsertBusinessEventTemplate builds a new adapter before each header
        /// insert.
        /// </summary>
        private BusinessEventTemplateTableAdapter _businessEventTemplateTableAdapter;
        private readonly BusinessEventLineTemplateTableAdapter _businessEventLineTemplateTableAdapter;
        private readonly ActionTableAdapter _actionTableAdapter;
        private readonly ScheduleTableAdapter _scheduleTableAdapter;
        private readonly ScheduleActionTableAdapter _scheduleActionTableAdapter;
        private readonly PaymentDetailsTableAdapter _paymentDetailTableAdapter;
        private readonly MemoTableAdapter _memoTableAdapter;
        private readonly EventTemplatePropertyTableAdapter _eventTemplatePropertyTableAdapter;
        private readonly UserTableAdapter _userTableAdapter;
        /// <summary>
        /// Chooses which memo fields InsertBusinessEventTemplate copies into fileNo,
        /// exportedTransactionID and followingID.
        /// </summary>
        private readonly ComplianceRegion _complianceRegion;
        /// <summary>
        /// Maps a bare column name such as "Amount" to its "BusinessEventLineTemplate-Amount" key.
        /// Migrate fills it, and InsertBusinessEventLineTemplate indexes it, so a line insert
        /// before Migrate has filled it would throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> _tableColumnMap = new Dictionary<string, string>();
        #endregion

        #region cstor/destor

        /// <summary>
        /// Every adapter gets the DestDbCeConnection provided by the base class. All inserts, and
        /// the identity reads after them, therefore run on one connection.
        /// </summary>
        public RecurringCashTransactionTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _memoTableAdapter = new MemoTableAdapter { Connection = DestDbCeConnection };
            _businessEventTemplateTableAdapter = new BusinessEventTemplateTableAdapter { Connection = DestDbCeConnection };
            _businessEventLineTemplateTableAdapter = new BusinessEventLineTemplateTableAdapter { Connection = DestDbCeConnection };
            _actionTableAdapter = new ActionTableAdapter { Connection = DestDbCeConnection };
            _scheduleTableAdapter = new ScheduleTableAdapter { Connection = DestDbCeConnection };
            _scheduleActionTableAdapter = new ScheduleActionTableAdapter { Connection = DestDbCeConnection };
            _paymentDetailTableAdapter = new PaymentDetailsTableAdapter { Connection = DestDbCeConnection };
            _eventTemplatePropertyTableAdapter = new EventTemplatePropertyTableAdapter { Connection = DestDbCeConnection };
            _userTableAdapter = new UserTableAdapter { Connection = DestDbCeConnection };
            // The data file version carries the region as a number, which is cast straight to
            // ComplianceRegion.
            _complianceRegion = (ComplianceRegion)tableAccessor.DataFileVersion.ComplianceRegion;

            EventDetails.StepDescription = "Recurring Cash Transaction Table";
        }
        #endregion

        #region MigrateStep Impelementation

        protected override void Migrate()
        {
            // Counts every row visited, including rows from windows that are not migrated. After
            // each row it is sent out as the step's progress item number.
            var rowCount = 0;
            // Declared outside the group loop, so line rows use the id set by the latest header
            // row. Only a line-0 row resets it.
            int? businessEventTemplateId = null;
            bool isTaxInclusive = false;

            // Both tables are loaded once for the whole step. The handles keep them until Dispose.
            _memoDataTableHandle.Attach(_memoTableAdapter.GetData());
            _userTableHandle.Attach(_userTableAdapter.GetData());

            // A deferred LINQ query. The source rows are sorted and grouped only when the foreach
            // below enumerates it.
            var transGroups = GroupBySetId();
            // RecordIDs already in the destination Account table. Both insert methods check
            // account foreign keys against this list.
            var accountIdList = GetAccountIdList();

            if (transGroups != null)
            {
                // Clears the shared precision/scale map before reading this step's columns. The
                // "Table-Column" keys built here are the same strings later passed to
                // ValidateDecimalRange.
                UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
                foreach (string col in new List<string>() { COL_AMT, COL_AMT_FOREIGN, COL_UNIT_COUNT, COL_UNIT_AMT, COL_UNIT_AMT_FOREIGN, COL_PERCENT_DISCOUNT })
                {
                    UpgradeLogging.GetDecimalColumnPrecScale(this.DestDbCeConnection, "BusinessEventLineTemplate", col);
                    string mapKey = string.Format("{0}-{1}", "BusinessEventLineTemplate", col);
                    // Kept so InsertBusinessEventLineTemplate can find the key by bare column
                    // name. A second call of Migrate on the same instance would hit a duplicate
                    // key here.
                    _tableColumnMap.Add(col, mapKey);
                }

                // Only Amount and AmountForeign are read for the template table.
                // InsertBusinessEventTemplate builds those keys inline with string.Format.
                foreach (string col in new List<string>() { COL_AMT, COL_AMT_FOREIGN })
                {
                    UpgradeLogging.GetDecimalColumnPrecScale(this.DestDbCeConnection, "BusinessEventTemplate", col);
                }

                //Multi currency import of recurring transactions is unsupported,
                //so recurring transactions in a non-local currency are skipped

                var skipped = 0;
                foreach (var grouping in transGroups)
                {
                    int? actionId = null;
                    int? scheduleId = null;
                    foreach (PrmDataRow dataRow in grouping)
                    {
                        // Rows from windows other than the four accepted by CanMigrate are counted
                        // for progress and otherwise ignored.
                        if (CanMigrate((short)dataRow[SOURCE_WINDOW]) == false)
                        {
                            rowCount++;
                            EventDetails.CurrentStepItemNumber = rowCount;
                            UpgraderStatusChanged();
                            // The other rows of the same group still run through this check one by
                            // one.
                            continue;
                        }

                        int lineNumber = (int)dataRow["lineNumber"];
                        bool migrateLine = false;

                        // The header row creates every record that belongs to the whole recurring
                        // transaction, once per set.
                        if (lineNumber == 0)
                        {
                            // With multi-currency on, a header whose currency is set and differs
                            // from the local currency is not migrated.
                            if(UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled)
                            {
                                var currencyId = (int?)dataRow[CUR_REC_ID_FK];
                                if (currencyId.HasValue)
                                {
                                    var localCurrencyId = UpgradeVersionLegacyToV1Helper.LocalCurrencyId;
                                    if (!(localCurrencyId == currencyId)) {
                                        skipped++; 
                                        // The break leaves the inner loop. None of this set's rows
                                        // are inserted, and none of them add to rowCount.
                                        break;
                                    }
                                }
                            }

                            // Reset so that a failed or absent insert does not carry the previous
                            // set's values into this set.
                            businessEventTemplateId = null;
                            int? paymentDetailId = null;
                            isTaxInclusive = false;

                            // The order matters. The payment detail id feeds the template insert,
                            // the template id feeds the action insert, and the action and schedule
                            // ids both feed the link insert.
                            InsertPaymentDetails(dataRow, out paymentDetailId);
                            InsertBusinessEventTemplate(dataRow, ref businessEventTemplateId, out isTaxInclusive, paymentDetailId, accountIdList);
                            InsertRecurAction(dataRow, out actionId, businessEventTemplateId);
                            InsertRecurSchedule(dataRow, out scheduleId);
                            InsertScheduleAction(scheduleId, actionId);
                            // SelectIdentity returns a nullable id, so properties are written only
                            // when the template insert yielded one.
                            if(businessEventTemplateId.HasValue)
                            {
                                MigrateEventTemplateProperty(dataRow, businessEventTemplateId.Value);
                            }

                            // For general journal headers, the header row also carries a line of
                            // its own and is inserted as a line template too. For other windows
                            // the header row only fills the template.
                            migrateLine = IsGeneralJournal(dataRow);
                        }

                        // Every non-zero line, plus a general journal header, becomes a line
                        // template under the header's template id.
                        if (migrateLine || lineNumber != 0)
                        {
                            InsertBusinessEventLineTemplate(dataRow, businessEventTemplateId, isTaxInclusive, accountIdList);
                        }
                        rowCount++;
                        EventDetails.CurrentStepItemNumber = rowCount;
                        UpgraderStatusChanged();
                    }
                }
                // A single summary warning gives how many sets the multi-currency check dropped.
                if (skipped > 0)
                {
                    UpgradeLogging.AddWarning("[MC] {0} Recurring cash transactions skipped", skipped);
                }
            }
        }

        /// <summary>
        /// Reads the destination Currency row's ExchangeRate for the given RecordID, with the id
        /// formatted into the SQL text. If there is no row or the value is NULL, it returns 1,
        /// which leaves amounts unconverted. The callers throw when the result is 0.
        /// </summary>
        protected double GetCurrencyExchangeRate(int tagId)
        {
            var result = HuxleySQLAccess.ExecuteScalar(
                        DestDbCeConnection,
                        string.Format("SELECT ExchangeRate FROM Currency WHERE RecordID = {0}", tagId));

            if (result == null || result == DBNull.Value)
            {
                return 1;
            }

            return Convert.ToDouble(result);
        }

        #endregion

        #region migrate validation
        /// <summary>
        /// True only for the general payments, general receipts, general journal and transfers
        /// windows. Rows from any other window are skipped in Migrate.
        /// </summary>
        private static bool CanMigrate(Int16 type)
        {
            return ((short)PremierWindowOwner.GeneralPaymentsWindow == type ||
                    (short)PremierWindowOwner.GeneralReceiptsWindow == type ||
                    (short)PremierWindowOwner.GeneralJournalWindowSpecificType == type ||
                    (short)PremierWindowOwner.TransfersWindow == type);
        }

        /// <summary>
        /// True for payments and transfers. Both amount builders use it to choose the sign, and the
        /// header and line builders use opposite signs.
        /// </summary>
        private static bool IsDefaultCredit(PrmDataRow dataRow)
        {
            var sourceWindow = (PremierWindowOwner)(short)dataRow[SOURCE_WINDOW];
            return ((PremierWindowOwner)(short)PremierWindowOwner.GeneralPaymentsWindow == sourceWindow ||
                    (short)PremierWindowOwner.TransfersWindow == (int)sourceWindow);
        }
        #endregion

        #region data extraction helpers

        /// <summary>
        /// The result is null unless GetScheduleType says the schedule is sub-periodic. It starts
        /// from nextDue, falls back to lastDoneDate and then to today, and is clamped to
        /// UpgradeLogging.DateMin when out of range. ADV_DAY_LEFT days are then subtracted. For
        /// example, a next due on day 20 with advDayRemindLeft 5 gives day 15.
        /// </summary>
        private static DateTime? GetSubPeriodNextDue(PrmDataRow dataRow)
        {
            int scheduleId = (int)dataRow[REC_ID];
            DateTime? nextDueDate = null;
            DateTime? lastPostedDate = (DateTime?)dataRow[LAST_DUE];
            DateTime? scheduleNextDue = (DateTime?)dataRow[NEXT_DUE];
            // The warnings below only say which fallback was used. The date chosen here is what
            // gets used.
            DateTime nextDue = scheduleNextDue ?? lastPostedDate ?? DateUtility.TodayForServices();

            if (scheduleNextDue == null)
            {
                if (lastPostedDate != null)
                {
                    UpgradeLogging.WarningList.Add("ScheduleID:  - nextDue is NULL. Set to Last Due date.");
                }
                else
                {
                    UpgradeLogging.WarningList.Add("ScheduleID:  - nextDue is NULL. Set to Today date.");
                }
            }
            if (!UpgradeLogging.ValidateDateTimeLimit(nextDue))
            {
                nextDue = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleId.ToString() + " nextDueDate is out of range. Set to 1Jan1753");
            }

            // Read before the schedule type check, so the column must hold a short for every row
            // that reaches this point.
            short subPeriod = (short)dataRow[ADV_DAY_LEFT];

            //Sub periodic
            if ((int)ScheduleType.SubPeriodicSchedule == GetScheduleType(dataRow))
            {
                nextDueDate = nextDue.AddDays(-1 * subPeriod);
            }
            return nextDueDate;
        }

        /// <summary>
        /// Builds an integer from bits of the flags column through PrmDataUtility.IntFromBitArray,
        /// called with 10 and 2, and casts it to the report type enum.
        /// </summary>
        private static PremierBASReportType GetBasReportType(PrmDataRow dataRow)
        {
            return (PremierBASReportType)PrmDataUtility.IntFromBitArray((BitArray)dataRow[FLAGS], 10, 2);
        }

        /// <summary>
        /// True for receipts, and for general journal rows whose report type value is 1.
        /// InsertBusinessEventTemplate replaces the result with null for any window other than
        /// general journal.
        /// </summary>
        protected static bool GetIsTaxCollectedEvent(PrmDataRow dataRow)
        {
            var sourceWindow = (PremierWindowOwner)(short)dataRow[SOURCE_WINDOW];
            var reportType = GetBasReportType(dataRow);
            return ( (PremierWindowOwner)(short)PremierWindowOwner.GeneralReceiptsWindow == sourceWindow ||
                     ((PremierWindowOwner)(short)PremierWindowOwner.GeneralJournalWindowSpecificType == sourceWindow && (PremierBASReportType)1 == reportType));
        }

        private static bool IsGeneralJournal(PrmDataRow dataRow)
        {
            return ((short)PremierWindowOwner.GeneralJournalWindowSpecificType == (short)dataRow[SOURCE_WINDOW]);
        }

        /// <summary>
        /// Reads flag bits 13, 14 and 15 in priority order. If bit 13 is set, the result is
        /// DontRecur. Otherwise bit 14 gives RecurOccurrence, and failing that, bit 15 gives
        /// RecurDate. With all three clear the result is also DontRecur. For example, 13 and 14
        /// clear with 15 set gives RecurDate.
        /// </summary>
        private static int GetScheduleRecurrence(PrmDataRow dataRow)
        {
            var doNotRecur = ((BitArray)dataRow[FLAGS])[13];
            var reoccurOccurrences = ((BitArray)dataRow[FLAGS])[14];
            var reoccurDate = ((BitArray)dataRow[FLAGS])[15];
            if(false == doNotRecur)
            {
                if (false == reoccurOccurrences)
                {
                    if (false == reoccurDate)
                    {
                        return (int)RecurrencePeriod.DontRecur;
                    }

                    return (int)RecurrencePeriod.RecurDate;
                }

                return (int)RecurrencePeriod.RecurOccurrence;
            }

            return (int)RecurrencePeriod.DontRecur;
        }

        /// <summary>
        /// Maps the source period codes 0 to 12 onto the Frequency enum, and returns the result as
        /// a short. A null column or any code outside 0 to 12 gives null.
        /// </summary>
        private static short? GetScheduleFrequency(PrmDataRow dataRow)
        {
            short? scheduleFrequency = null;
            var premierFrequency = (short?)dataRow[FREQUENCY];

            if (premierFrequency != null)
            {
                switch (premierFrequency)
                {
                    case 0:
                        scheduleFrequency = (short)Frequency.Weekly;
                        break;
                    case 1:
                        scheduleFrequency = (short)Frequency.Fortnightly;
                        break;
                    case 2:
                        scheduleFrequency = (short)Frequency.Monthly;
                        break;
                    case 3:
                        scheduleFrequency = (short)Frequency.BiMonthly;
                        break;
                    case 4:
                        scheduleFrequency = (short)Frequency.Quarterly;
                        break;
                    case 5:
                        scheduleFrequency = (short)Frequency.BiAnnually;
                        break;
                    case 6:
                        scheduleFrequency = (short)Frequency.Annually;
                        break;
                    case 7:
                        scheduleFrequency = (short)Frequency.CustomDays;
                        break;

                    case 8:
                        scheduleFrequency = (short)Frequency.RepeatedDaysForMonths;
                        break;
                    case 9:
                        scheduleFrequency = (short)Frequency.RepeatedWeeklyForMonths;
                        break;
                    case 10:
                        scheduleFrequency = (short)Frequency.RepeatedFortnightlyForMonths;
                        break;
                    case 11:
                        scheduleFrequency = (short)Frequency.RepeatedQuarterlyForMonths;
                        break;
                    case 12:
                        scheduleFrequency = (short)Frequency.RepeatedBiAnnuallyForMonths;
                        break;
                }
            }

            return scheduleFrequency;
        }

        /// <summary>
        /// The source window is mapped to the destination template type by BusinessEventTypeMapper.
        /// </summary>
        private static int GetBusinessEventTemplateType(PrmDataRow dataRow)
        {
            return BusinessEventTypeMapper.GetHuxleyBusinessEventTemplateType((PremierWindowOwner)(short)dataRow[SOURCE_WINDOW]);
        }

        /// <summary>
        /// Like GetBusinessEventTemplateType, but it gives the line template type for the same
        /// window.
        /// </summary>
        private static int GetBusinessEventLineTemplateType(PrmDataRow dataRow)
        {
            return BusinessEventTypeMapper.GetHuxleyBusinessEventTemplateLineType((PremierWindowOwner)(short)dataRow[SOURCE_WINDOW]);
        }

        /// <summary>
        /// The schedule is sub-periodic only when flag bit 16 is set and alertType is 2. Every
        /// other combination is periodic.
        /// </summary>
        private static int GetScheduleType(PrmDataRow dataRow)
        {
            var type = ScheduleType.PeriodicSchedule;
            var alertType = (short)dataRow[ALERT_TYPE];
            if(((BitArray)dataRow[FLAGS])[16] && 2 == alertType)
            {
                type = ScheduleType.SubPeriodicSchedule;
            }

            return (int)type;
        }

        /// <summary>
        /// Chooses the action code from the window and flag bits 16 and 17. Because &amp;&amp;
        /// binds tighter than ||, each test reduces to "bit 16 set or bit 17 clear", which chooses
        /// the PromptUser code. The Create code is chosen only when bit 16 is clear and bit 17 is
        /// set. For example, 16 clear and 17 set on a receipt gives
        /// CreateCashReceiptEventFromTemplateAction. Windows not named in the switch keep the
        /// general accounting default.
        /// </summary>
        private static short GetActionType(PrmDataRow dataRow)
        {
            bool b_promptUser = ((BitArray)dataRow[FLAGS])[16];
            bool b_automaticProcess = ((BitArray)dataRow[FLAGS])[17];

            short returnValue = (short)(!b_promptUser && !b_automaticProcess || b_promptUser ? ActionType.PromptUserToCreateGeneralAccountingEventFromTemplateAction
                              : ActionType.CreateGeneralAccountingEventFromTemplateAction);

            switch ((short)dataRow[SOURCE_WINDOW])
            {
                case (short)PremierWindowOwner.GeneralJournalWindowSpecificType:
                    if (IsGeneralJournal(dataRow) == true)
                    {
                        returnValue = (short)(!b_promptUser && !b_automaticProcess || b_promptUser ? ActionType.PromptUserToCreateGeneralAccountingEventFromTemplateAction
                                       : ActionType.CreateGeneralAccountingEventFromTemplateAction);
                    }
                    else
                    {
                        returnValue = (short)(!b_promptUser && !b_automaticProcess || b_promptUser ? ActionType.PromptUserToCreateCashPaymentEventFromTemplateAction
                                       : ActionType.CreateCashPaymentEventFromTemplateAction);
                    }
                    break;

                case (short)PremierWindowOwner.GeneralPaymentsWindow:
                    returnValue = (short)(!b_promptUser && !b_automaticProcess || b_promptUser ? ActionType.PromptUserToCreateCashPaymentEventFromTemplateAction
                                   : ActionType.CreateCashPaymentEventFromTemplateAction);
                    break;

                case (short)PremierWindowOwner.GeneralReceiptsWindow:
                    returnValue = (short)(!b_promptUser && !b_automaticProcess || b_promptUser ? ActionType.PromptUserToCreateCashReceiptEventFromTemplateAction
                                   : ActionType.CreateCashReceiptEventFromTemplateAction);
                    break;

                case (short)PremierWindowOwner.TransfersWindow:
                    returnValue = (short)(!b_promptUser && !b_automaticProcess || b_promptUser ? ActionType.PromptUserToCreateMoneyTransferEventFromTemplateAction
                                   : ActionType.CreateTransferMoneyEventFromTemplateAction);
                    break;
            }

            return returnValue;
        }

        #endregion

        #region table insert methods
        /// <summary>
        /// Writes a payment detail row only when payment method ids are loaded and the row's
        /// paymentMethod is an int found among them. Otherwise the out id is null and nothing is
        /// written. Bank fields come from the header's memo, and a missing memo leaves them as
        /// empty strings while the row is still inserted.
        /// </summary>
        private void InsertPaymentDetails(PrmDataRow dataRow, out int? paymentDetailId)
        {
            // The `is int` pattern also assigns paymentMethodId. Because the whole test returns
            // early whenever it is true, the variable is certainly set at the insert below.
            if 
            (
                    UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Count <= 0 
                || !(dataRow[PAYMENT_METHOD] is int paymentMethodId) 
                || !UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Contains(paymentMethodId) 
            )
            {
                paymentDetailId = null;
                return;
            }

            var memoId = (int?)dataRow["memoPtr"];
            var number = string.Empty;
            var name = string.Empty;
            var address = string.Empty;
            var bsb = string.Empty;
            var account = string.Empty;
            var bank = string.Empty;
            var nameOnCard = string.Empty;
            var last4DigitsCardNo = string.Empty;
            if (memoId != null)
            {
                var memoData = _memoDataTableHandle.Target.FindByRecordID((int)memoId);
                if(memoData != null)
                {
                    number = memoData.MemoInfo6;
                    var encryptedCardNumber = memoData.MemoInfo3;
                    name = memoData.MemoInfo4;
                    bsb = memoData.MemoInfo10;
                    account = memoData.MemoInfo11;
                    bank = memoData.MemoInfo12;
                    nameOnCard = string.Empty;
                    address = memoData.MemoInfo5;


                    var decryption = new PremierDecryption();
                    // The card number memo field is decrypted and trimmed, and only its last four
                    // characters are kept. For example, a 16-character result such as
                    // "ABCDEFGHIJKLMNOP" becomes "MNOP". A result of four characters or fewer is
                    // kept whole.
                    last4DigitsCardNo = decryption.DecryptString(encryptedCardNumber);
                    last4DigitsCardNo = last4DigitsCardNo.Trim();
                    var length = last4DigitsCardNo.Length;
                    if (!string.IsNullOrEmpty(last4DigitsCardNo) && length > 4)
                    {
                        last4DigitsCardNo = last4DigitsCardNo.Substring(length - 4);
                    }

                    
                }
            }
             // The new detail's id goes back to Migrate, which passes it into the template insert.
             paymentDetailId =  _paymentDetailTableAdapter.InsertNewRow(paymentMethodId, number, name, bsb, account, bank, nameOnCard, address, last4DigitsCardNo);
        }

        // isTaxInclusive is an output parameter
        private void InsertBusinessEventTemplate(PrmDataRow dataRow, ref int? businessEventTemplateId, out bool isTaxInclusive, int? paymentDetailId, IEnumerable<int> acctList)
        {
            // The method builds one template row from a header row and returns its identity
            // through the ref parameter. Amount sign, currency conversion, memo text and range
            // clamps are all applied before the insert.
            int businessEventTemplateType = GetBusinessEventTemplateType(dataRow);

            DateTime? lastPosted = (DateTime?)dataRow[LAST_DUE];
            DateTime? dateCreated = (DateTime?)dataRow[ORIG_DATE];
            // Falls back from origDate to lastDoneDate to today. The warnings below record which
            // fallback was used.
            var eventDate = dateCreated ?? lastPosted ?? DateUtility.TodayForServices();
            if (dateCreated == null)
            {
                if(lastPosted == null)
                {
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate: " + businessEventTemplateId.ToString() + " - dateCreated is NULL. Set to Today date.");
                }
                else
                {
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate: " + businessEventTemplateId.ToString() + " - dateCreated is NULL. Set to Last Posted date.");
                }
            }
            if (!UpgradeLogging.ValidateDateTimeLimit(eventDate))
            {
                eventDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("BusinessEventTemplate:  dateCreated is out of range. Set to 1Jan1753.");
            }

            string payee = string.Empty; 

            var memoId = (int?)dataRow["memoPtr"];
            string description = string.Empty;

            int? categoryId = (int?)dataRow[CAT_REC_ID_FK];

            int? accountId = (int?)dataRow[ACCT_REC_ID_FK];
            // An account id missing from the destination Account list is replaced with null, and
            // the template is inserted without an account.
            if (accountId != null && !acctList.Contains((int)accountId))
            {
                UpgradeLogging.WarningList.Add("InsertBusinessEventTemplate: AccountId " + accountId.ToString() + " does not exist. Set to null.");
                accountId = null;
            }

            // The same bit decides whether the inclusive or the exclusive amount is read, for this
            // header and for every line of its set.
            isTaxInclusive = ((BitArray)dataRow[FLAGS])[7];
            // General journal templates get no header amount. Their amounts live only on the line
            // templates.
            decimal? amount = !IsGeneralJournal(dataRow) ? (isTaxInclusive ? (decimal)dataRow[INC_AMOUNT] : (decimal)dataRow[AMOUNT]) : (decimal?)null;

            int? cardNumberId = (int?)dataRow[CARD_REC_ID_FK];
            string reference = string.Empty;

            var isPaid = ((BitArray)dataRow[FLAGS])[20];
            int paidStatus = (short)dataRow[REMIT_STATUS]; 
            // Maps the source status by adding 1 to values below 3 and giving 0 otherwise. So 0
            // becomes 1, 1 becomes 2, 2 becomes 3, and 3 or more becomes 0.
            paidStatus = 3 > paidStatus ? paidStatus + 1 : 0;

            int? currencyId = (int?)dataRow[CUR_REC_ID_FK];
            int? invoiceId = null;
            var shouldExport = ((BitArray)dataRow[FLAGS])[3];
            string notes = string.Empty;
            int? actualToFollowPeriod = null;
            string fileName = string.Empty;
            int? linkedEventId = null;
            int? linkedTemplateId = null;
            string fileNo = string.Empty;
            string exportedTransactionID = string.Empty;
            string followingID = string.Empty;
            bool? taxCollected = GetIsTaxCollectedEvent(dataRow);

            var launchStatus = ((BitArray)dataRow[FLAGS])[21];

            if (!IsGeneralJournal(dataRow))
            {
                var isTransfer = ((BitArray)dataRow[FLAGS])[2];

                // Payments and transfers are stored negated. Bit 2 then flips the sign again. A
                // payment of 100 with bit 2 clear becomes -100. A transfer of 100 with bit 2 set
                // ends at 100. A receipt of 100 with bit 2 clear stays 100.
                amount = IsDefaultCredit(dataRow) ? -amount : amount;

                amount = isTransfer ? -amount : amount;

                // The tax-collected property is kept only for general journal templates.
                taxCollected = null;
            }

            // The local currency is stored as null, so conversion below happens only for other
            // currencies.
            if (currencyId == UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
            {
                currencyId = null;
            }

            // Stays 0 when there is no foreign currency or no amount.
            var amountForeign = new decimal(0.0);
            if (currencyId != null && amount != null)
            {
                var exchangeRateForeign = GetCurrencyExchangeRate((int)currencyId);
                if (0 == exchangeRateForeign)
                {
                    throw new HuxleyUpgraderException(ExceptionCodes.DivByZero, "Recurring Cash: " + ((int)dataRow[REC_ID]).ToString() + ". Exchange Rate must be greater than zero.");
                }

                // The source amount is treated as the foreign amount, and the stored amount is
                // that value times the rate. For example, 50 at rate 2 gives amountForeign 50 and
                // amount 100.
                amountForeign = (decimal)amount;
                amount = amountForeign * (decimal)exchangeRateForeign;

                // Validate foreign amount
                if (!UpgradeLogging.ValidateDecimalRange(string.Format("{0}-{1}", "BusinessEventTemplate", COL_AMT_FOREIGN), amountForeign))
                {
                    // Only the foreign value is zeroed here. The converted amount is checked on
                    // its own further down.
                    amountForeign = 0;
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate:  amountForeign is out of range. Set to 0.");
                }
            }
            

            if (memoId != null)
            {
                var memoData = _memoDataTableHandle.Target.FindByRecordID((int)memoId);
                if (memoData != null)
                {
                    description = memoData.MemoInfo1;
                    reference = memoData.MemoInfo2;

                    //if: Australia, else if: New Zealand
                    if (ComplianceRegion.Australia == _complianceRegion)
                    {
                        // The region decides which memo fields feed fileNo, and only New Zealand
                        // also fills exportedTransactionID and followingID.
                        fileNo = memoData.MemoInfo13;
                    }
                    else if (ComplianceRegion.NewZealand == _complianceRegion)
                    {
                        fileNo = memoData.MemoInfo14;
                        exportedTransactionID = memoData.MemoInfo15;
                        followingID = memoData.MemoInfo16;
                    }
                }
            }

            if (amount != null && !UpgradeLogging.ValidateDecimalRange(string.Format("{0}-{1}", "BusinessEventTemplate", COL_AMT), (decimal)amount))
            {
                amount = new decimal(0.0);
                UpgradeLogging.WarningList.Add("BusinessEventTemplate:  amount is out of range. Set to 0.");
            }

            // Runs before each insert, with a new adapter on the shared connection. SelectIdentity
            // then reads the id produced by this insert, which the action and property inserts
            // need.
            MigrateStepHelpers.UpdateIdentityForTable("BusinessEventTemplate", this.DestDbCeConnection);
            _businessEventTemplateTableAdapter = new BusinessEventTemplateTableAdapter { Connection = DestDbCeConnection };
            _businessEventTemplateTableAdapter.Insert(businessEventTemplateType, eventDate, payee, description, categoryId, accountId, amount,
                                                      amountForeign, cardNumberId, reference, isPaid, paidStatus, currencyId, invoiceId, shouldExport,
                                                      notes, actualToFollowPeriod, fileName, linkedEventId, linkedTemplateId, fileNo, exportedTransactionID, followingID, isTaxInclusive, null, taxCollected, paymentDetailId, launchStatus);
            businessEventTemplateId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Inserts one line template under the header's template id. It uses the header's
        /// tax-inclusive choice, the row's own account, amount, job, tax and units, and a line memo
        /// description. Lines go through the same currency conversion and range clamps as the
        /// header, but get the opposite base sign.
        /// </summary>
        private void InsertBusinessEventLineTemplate(PrmDataRow dataRow, int? businessEventTemplateId, bool isTaxInclusive, IEnumerable<int> acctList)
        {
            int businessEventLineTemplateType = GetBusinessEventLineTemplateType(dataRow);

            int? accountId = (int?)dataRow[ACCT_REC_ID_FK];
            if (accountId != null && !acctList.Contains((int)accountId))
            {
                UpgradeLogging.WarningList.Add("InsertBusinessEventLineTemplate: AccountId " + accountId.ToString() + " does not exist. Set to null.");
                accountId = null;
            }

            // For general journal lines this bit is stored as the debit flag with the amount left
            // unsigned. For other windows it only affects the sign and is then cleared.
            bool? isDebit = ((BitArray)dataRow[FLAGS])[2];
            // isTaxInclusive comes from the header of the set, not from this row's own bit 7.
            decimal amount = isTaxInclusive ? (decimal)dataRow[INC_AMOUNT] : (decimal)dataRow[AMOUNT];
            int? jobId = (int?)dataRow[JOB_REC_ID_FK];
            var lineMemoId = (int?)dataRow["lineMemoPtr"];
            string description = string.Empty;
            int? cardItemId = null;
            int? currencyId = (int?)dataRow[CUR_REC_ID_FK];
            decimal unitCount = (decimal)dataRow[UNIT];
            decimal? unitAmount = null;
            decimal? percentDiscount = null;
            int? quantityUnitId = null;
            int? taskId = null;

            DateTime? lastPosted = (DateTime?)dataRow[LAST_DUE];
            DateTime? dateCreated = (DateTime?)dataRow[ORIG_DATE];
            DateTime date = dateCreated ?? lastPosted ?? DateUtility.TodayForServices();
            if (dateCreated == null)
            {
                if (lastPosted == null)
                {
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate:  - date is NULL. Set to Today date.");
                }
                else
                {
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate:  - date is NULL. Set to Last Due date.");
                }
            }

            if (!UpgradeLogging.ValidateDateTimeLimit(date))
            {
                date = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("BusinessEventLineTemplate:  date is out of range. Set to 1Jan1753.");
            }

            int? taxId = (int?)dataRow[TAX_REC_ID_FK];
            int? taxBasedOnAmount = null;
            int lineId = (int)dataRow["lineNumber"];

            if (!IsGeneralJournal(dataRow))
            {
                // The sign is the reverse of the header's. A payment of 100 with bit 2 clear
                // becomes a line of 100 against a header of -100. A receipt of 100 becomes -100.
                amount = IsDefaultCredit(dataRow) ? amount : -amount;
                amount = isDebit.Value ? -amount : amount;

                isDebit = null;
            }

            MemoDataSet.MemoRow memo;
            if (lineMemoId != null)
            {
                // The description stays empty when there is no line memo or when its record is not
                // in the memo table.
                memo = _memoDataTableHandle.Target.FindByRecordID((int)lineMemoId);
                if (memo != null) description = memo.MemoInfo1;
            }

            // As in the header, the local currency is stored as null.
            if (currencyId == UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
            {
                currencyId = null;
            }

            var amountForeign = new decimal(0.0);
            decimal? unitAmountForeign = null;
            // Unlike the header, conversion depends only on the currency, because a line amount is
            // never null.
            if (currencyId != null)
            {
                var exchangeRateForeign = GetCurrencyExchangeRate((int)currencyId);
                if (0 == exchangeRateForeign)
                {
                    throw new HuxleyUpgraderException(ExceptionCodes.DivByZero, "Recurring Cash: " + ((int)dataRow[REC_ID]).ToString() + ". Exchange Rate must be greater than zero.");
                }

                amountForeign = amount;
                amount = amountForeign * (decimal)exchangeRateForeign;

                if (unitAmount != null)
                {
                    unitAmountForeign = unitAmount;
                    unitAmount = unitAmountForeign * (decimal)exchangeRateForeign;
                }

                // The keys refer to BusinessEventLineTemplate columns, which Migrate placed in
                // _tableColumnMap.
                if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_AMT_FOREIGN], amountForeign))
                {
                    // Amount is out of range for the BusinessEventTemplate Amount and AmountForeign columns
                    amountForeign = 0;
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate:  amountForeign is out of range. Set to 0.");
                }
            }

            // Out-of-range amounts are zeroed and a warning is logged rather than the step
            // failing.
            if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_AMT], amount))
            {
                amount = new decimal(0.0);
                UpgradeLogging.WarningList.Add("BusinessEventTemplate:  amount is out of range. Set to 0.");
            }

            if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_UNIT_COUNT], unitCount))
            {
                unitCount = 0;
                UpgradeLogging.WarningList.Add("BusinessEventLineTemplate:  unitCount is out of range. Set to 0.");
            }

            // No identity is read afterwards, because no later insert refers to line templates.
            _businessEventLineTemplateTableAdapter.Insert(businessEventLineTemplateType, accountId, isDebit, amount, amountForeign, jobId, description,
                                                          businessEventTemplateId, cardItemId, currencyId, unitCount, unitAmount, unitAmountForeign, percentDiscount, quantityUnitId, taskId, date, taxId, taxBasedOnAmount, lineId);
        }

        /// <summary>
        /// Builds the action that the schedule runs for this template, and returns its identity
        /// through actionId.
        /// </summary>
        private void InsertRecurAction(PrmDataRow dataRow, out int? actionId, int? businessEventTemplateId)
        {
            short type = GetActionType(dataRow);
            int? chequeNumber = null;
            int? checkDriveId = null;
            int? checkLaserTemplateId = null;
            int? printedChequePages = null;
            int? userId = (int?)dataRow[USER_REC_ID_FK];
            bool isSalesOrder = ((BitArray)dataRow[FLAGS])[18];
            // The fixed-size byte column is converted to a string for the action's following
            // payment id.
            string followingPaymentId = PrmDataUtility.ByteArrayToString((byte[])dataRow[CUSTOM_NUMBER]);
            string followingSpendMoneyReference = string.Empty;

            //Assume that all Scheduled Transactions will have Recurring Cash Transaction
            bool bRecurEnabled = ((BitArray)dataRow[FLAGS])[16];
            bool b_promptUser = ((BitArray)dataRow[FLAGS])[17];
            short alertType = (short)dataRow[ALERT_TYPE];
            // True when bit 17 is set, or when bit 16 is set and alertType is non-zero. This uses
            // the same bits as GetActionType, under different local names.
            bool isRecurEnabled = b_promptUser || (bRecurEnabled && (alertType != 0));


            if (userId == null)
            {
                // A row with no alert user falls back to the first user named "Administrator". If
                // there is none, the action is stored with no user.
                UsersDataSet.UserRow user = _userTableHandle.Target.FirstOrDefault(c => c.UserName == "Administrator");
                if (user != null)
                {
                    userId = user.RecordID;
                }
            }

            _actionTableAdapter.Insert(type, businessEventTemplateId, chequeNumber, checkDriveId, checkLaserTemplateId, printedChequePages, userId,
                                       isSalesOrder, followingPaymentId, followingSpendMoneyReference, isRecurEnabled);
            // The identity feeds InsertScheduleAction once the schedule exists.
            actionId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Builds the schedule row from the header's dates, frequency and recurrence flags, and
        /// returns its identity through scheduleId. Every date is checked against UpgradeLogging's
        /// limits and replaced with DateMin when out of range.
        /// </summary>
        private void InsertRecurSchedule(PrmDataRow dataRow, out int? scheduleId)
        {
            int type = GetScheduleType(dataRow);
            string name = PrmDataUtility.ByteArrayToString((byte[])dataRow[RECUR_NAME]);

            DateTime? lastDue = (DateTime?)dataRow[LAST_DUE];
            // lastDue is clamped before it is used as a fallback for dueDate and startDate.
            if (lastDue != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)lastDue))
            {
                lastDue = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID:  lastDue is out of range. Set to 1Jan1753.");
            }

            DateTime? scheduleNextDue = (DateTime?)dataRow[NEXT_DUE];
            // Falls back from nextDue to lastDoneDate to today. The branches below only log which
            // fallback was used.
            DateTime dueDate = scheduleNextDue ?? lastDue ?? DateUtility.TodayForServices();
            if (scheduleNextDue == null)
            {
                if (lastDue != null)
                {
                    UpgradeLogging.WarningList.Add("ScheduleID:  - nextDue is NULL. Set to Last Due date.");
                }
                else
                {
                    UpgradeLogging.WarningList.Add("ScheduleID:  - nextDue is NULL. Set to Today date.");
                }
            }

            if(!UpgradeLogging.ValidateDateTimeLimit( dueDate))
            {
                dueDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID:  nextDue is out of range. Set to 1Jan1753.");
            }
            
            short? schedulingFrequency = GetScheduleFrequency(dataRow);

            DateTime? startDate = (DateTime?)dataRow[ORIG_DATE];
            // Falls back from origDate to lastDue to dueDate. dueDate is never null, so startDate
            // always has a value and startDate.Value at the insert cannot throw.
            startDate = (startDate != null) ? startDate : lastDue ?? dueDate;
            if(startDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)startDate))
            {
                startDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID:  startDate is out of range. Set to 1Jan1753.");
            }
            DateTime? endDate = (DateTime?)dataRow[END_DATE];
            if(endDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)endDate))
            {
                endDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID:  endDate is out of range. Set to 1Jan1753.");
            }

            int recurrence = GetScheduleRecurrence(dataRow);
            // The short counts are widened to int. For schedules that are not date-bounded, zero
            // counts are turned into null below.
            int? occurrences = (int)(short)dataRow[PERFORM_TIMES];
            int? remainingOccurrences = (int)(short)dataRow[REMAINING_TIMES];
            // The interval and sub-period are set only for sub-periodic schedules. Both are null
            // otherwise.
            int? dateInterval = (GetScheduleType(dataRow) == (int)ScheduleType.SubPeriodicSchedule) ? 1 : (int?)null; // alertType = 2
            int? subPeriod = (GetScheduleType(dataRow) == (int)ScheduleType.SubPeriodicSchedule) ? (int)(short)dataRow[SUB_PERIOD] : (int?)null; // alertType = 2
            // Null unless the schedule is sub-periodic. The calculation is traced in
            // GetSubPeriodNextDue.
            DateTime? subPeriodicNextDueDate  = GetSubPeriodNextDue(dataRow);
            DateTime? nextDueDate = (DateTime?)dataRow[NEXT_DUE_2];
            if(nextDueDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)nextDueDate))
            {
                nextDueDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID:  nextDue2 is out of range. Set to 1Jan1753.");
            }
            DateTime? adjustedNextDueDate = null;

            // For any recurrence except RecurDate, an occurrences value of 0 becomes null, and the
            // remaining count of 0 becomes null only when occurrences has become null. For
            // example, 0 and 3 give null and 3, while 5 and 0 stay 5 and 0. Date-bounded schedules
            // keep both counts, with null turned into 0.
            if ((int)RecurrencePeriod.RecurDate != recurrence)
            {
                if (occurrences != null)
                {
                    occurrences = (occurrences != 0) ? occurrences : null;
                }
                if (remainingOccurrences != null && occurrences == null)
                {
                    remainingOccurrences = (remainingOccurrences != 0) ? remainingOccurrences : null;
                }
            }
            else
            {
                occurrences = (occurrences == null) ? 0 : occurrences;
                remainingOccurrences = (remainingOccurrences == null) ? 0 : remainingOccurrences;
            }

            _scheduleTableAdapter.Insert(type, name, dueDate, schedulingFrequency, lastDue, dueDate, endDate, recurrence,
                                         occurrences, remainingOccurrences, dateInterval, subPeriod, subPeriodicNextDueDate, nextDueDate, adjustedNextDueDate, startDate.Value);
            // The identity feeds InsertScheduleAction.
            scheduleId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Links the schedule to the action only when both ids exist. With either one null, no link
        /// is written.
        /// </summary>
        private void InsertScheduleAction(int? scheduleId, int? actionId)
        {
            if (scheduleId != null && actionId != null)
            {
                _scheduleActionTableAdapter.Insert((int)scheduleId, (int)actionId);
            }
        }

        /// <summary>
        /// Writes two properties for every template, and a third for payments or receipts.
        /// CreatedByScreen holds the source window as an int, and IsTaxInclusiveOnScreen holds flag
        /// bit 7. Payments also get GroupWithElectronicPayments and receipts get
        /// GroupWithUndepositedFunds, both from flag bit 9. Convert.ToInt16 on the enum yields its
        /// code, 1 or 4.
        /// </summary>
        private void MigrateEventTemplateProperty(PrmDataRow dataRow, int eventId)
        {
            string CREATED_BY_SCREEN = EventPropertyKeys.CreatedByScreen;

            var sourceWindow = (short)dataRow[SOURCE_WINDOW];

            //WindowOwnerId is an int
            _eventTemplatePropertyTableAdapter.Insert((int)Convert.ToInt16(EventPropertyType.PropertyInt), eventId,
                                                      CREATED_BY_SCREEN, null, (int)sourceWindow, null, null, null, null);

            bool isTaxInclusive = ((BitArray)dataRow[FLAGS])[7];
            //Tax inclusive is a bool
            _eventTemplatePropertyTableAdapter.Insert((int)Convert.ToInt16(EventPropertyType.PropertyBool), eventId,
                                                      EventPropertyKeys.IsTaxInclusiveOnScreen, null, null, null, isTaxInclusive, null, null);

            bool? reimbursementGrouping = ((BitArray)dataRow[FLAGS])[9];
            if (sourceWindow == (short)PremierWindowOwner.GeneralPaymentsWindow)
            {
                _eventTemplatePropertyTableAdapter.Insert((int)Convert.ToInt16(EventPropertyType.PropertyBool), eventId,
                                                          "GroupWithElectronicPayments", null, null, null, reimbursementGrouping, null, null);
            }

            if (sourceWindow == (short)PremierWindowOwner.GeneralReceiptsWindow)
            {
                _eventTemplatePropertyTableAdapter.Insert((int)Convert.ToInt16(EventPropertyType.PropertyBool), eventId,
                                                          "GroupWithUndepositedFunds", null, null, null, reimbursementGrouping, null, null);
            }
        }
        #endregion

        protected IEnumerable<IGrouping<int, PrmDataRow>> GroupBySetId()
        {
            return PrmTableAccessor.DataRows
                .OrderBy(transaction => (int)transaction["lineNumber"])
                .GroupBy(transaction => (int)transaction["setID"]);
        }

        private IEnumerable<int> GetAccountIdList()
        {
            // Reads every destination account id once, before any template or line insert.
            var data = HuxleySQLAccess.GetData(this.DestDbCeConnection, String.Format("Select RecordID from Account"));
            if ((data != null) && (data.Tables[0].Select().Any()))
            {
                // This is a deferred query over the selected rows, so each Contains call in the
                // insert methods walks those rows again.
                var result = from DataRow row in data.Tables[0].Select().OrderBy(accountRow => accountRow["RecordID"])
                             select Convert.ToInt32(row["RecordID"]);
                return result;
            }
            // Returned when the query yields no data or the Account table has no rows.
            return null;
        }
        /// <summary>
        /// The base class is disposed first. After that come the field adapters, and then the two
        /// data table handles attached in Migrate.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _memoTableAdapter.Dispose();
                _businessEventTemplateTableAdapter.Dispose();
                _businessEventLineTemplateTableAdapter.Dispose();
                _actionTableAdapter.Dispose();
                _scheduleTableAdapter.Dispose();
                _scheduleActionTableAdapter.Dispose();
                _paymentDetailTableAdapter.Dispose();
                _eventTemplatePropertyTableAdapter.Dispose();
                _userTableAdapter.Dispose();
                _memoDataTableHandle.Dispose();
                _userTableHandle.Dispose();
            }
        }
    }
}
