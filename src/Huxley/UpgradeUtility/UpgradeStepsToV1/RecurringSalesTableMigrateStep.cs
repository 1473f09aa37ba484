/*
 * Migrates recurring sales and purchase records from the source PRM table into the destination
 * database, one source row at a time. For each row whose currency is empty or local, Migrate
 * writes a template row keyed by the source record id into a table chosen by status and window
 * type. It then writes a schedule row and an action row, and finally a row linking the two by
 * their newly generated identities. Lookup tables for text, terms and users are loaded once into
 * disposable handles at the start of Migrate and shared by the per-row inserts. Null or
 * out-of-range dates are replaced by fallbacks or a minimum date, and each replacement is logged
 * as a warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Repositories.DataAccessLayer;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.API.Upgrader.Arguments;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EventTemplatePropertyDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleActionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UsersDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using ActionTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.ActionDataSetTableAdapters.ActionTableAdapter;
using ActionDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.ActionDataSet;
using ActionRow = global::VALNEVIK.Huxley.UpgradeUtility.DataSets.ActionDataSet.ActionRow;
using BusinessEventTemplateTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventTemplateDataSetTableAdapters.BusinessEventTemplateTableAdapter;
using BusinessEventTemplateDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventTemplateDataSet;
using ScheduleTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleDataSetTableAdapters.ScheduleTableAdapter;
using ScheduleDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleDataSet;
using PurchaseOrderTemplateTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderTemplateDataSetTableAdapters.PurchaseOrderTemplateTableAdapter;
using PurchaseOrderTemplateDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderTemplateDataSet;
using PurchaseQuoteTemplateTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteTemplateDataSetTableAdapters.PurchaseQuoteTemplateTableAdapter;
using PurchaseQuoteTemplateDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteTemplateDataSet;
using SaleOrderTemplateTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderTemplateDataSetTableAdapters.SaleOrderTemplateTableAdapter;
using SaleQuoteTemplateTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteTemplateDataSetTableAdapters.SaleQuoteTemplateTableAdapter;
using EventTemplatePropertyTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.EventTemplatePropertyDataSetTableAdapters.EventTemplatePropertyTableAdapter;
using SaleAndPurchaseTextTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSetTableAdapters.SaleAndPurchaseTextTableAdapter;
using SaleAndPurchaseTextDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSet;
using TermTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters.TermTableAdapter;
using UserTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.UsersDataSetTableAdapters.UserTableAdapter;
using UserDataSet = global::VALNEVIK.Huxley.UpgradeUtility.DataSets.UsersDataSet;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using ScheduleActionTableAdapter = VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleActionDataSetTableAdapters.ScheduleActionTableAdapter;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Upgrade step that turns each source row into template, schedule, action and schedule-action
    /// rows. The per-row helpers depend on the lookup tables and table names that Migrate loads
    /// first.
    /// </summary>
    internal class RecurringSalesTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Adapters for every destination table this step writes or reads. All are created in the
        /// constructor and released in Dispose.
        /// </summary>
        private readonly BusinessEventTemplateTableAdapter _bizEvtTmpTableAdapter;
        private readonly ScheduleTableAdapter _scheduleTableAdapter;
        private readonly ScheduleActionTableAdapter _scheduleActionTableAdapter;
        private readonly ActionTableAdapter _actionTableAdapter;
        private readonly PurchaseOrderTemplateTableAdapter _purchaseOrderTmplTableAdapter;
        private readonly PurchaseQuoteTemplateTableAdapter _purchaseQuoteTmplTableAdapter;
        private readonly SaleOrderTemplateTableAdapter _saleOrderTmplTableAdapter;
        private readonly SaleQuoteTemplateTableAdapter _saleQuoteTmplTableAdapter;
        private readonly EventTemplatePropertyTableAdapter _eventTemplatePropertyTableAdapter;
        private readonly SaleAndPurchaseTextTableAdapter _salesPurchaseTextTableAdapter;
        private readonly TermTableAdapter _termTableAdapter;
        private readonly UserTableAdapter _userTableAdapter;
        /// <summary>
        /// Source column holding a BitArray of flags; the Flags enum below gives the bit indexes
        /// read from it.
        /// </summary>
        private const string FLAGS = "rivf";
        private const string CUSTOMER = "customer";
        private const string SALESMAN = "salesman";
        private const string SHIPTO_ID = "shipToPtr";
        private const string SHIPVIA_ID = "shipViaPtr";
        private const string TERMS_ID = "termsPtr";
        private const string CURRENCY_ID = "CurrencyRecordID";
        private const string REFSRC_ID = "inqSourcePtr";
        /// <summary>
        /// The last done date is the schedule's last due date and also the fallback for the
        /// template's start date.
        /// </summary>
        private const string LASTDONE_DATE = "lastDoneDate";
        private const string NEXTDUE = "nextDue";
        private const string ORIG_DATE = "origDate";
        private const string SCR_WIN = "sourceWindow";
        private const string RECUR_PERIOD = "recurPeriod";
        private const string STATUS = "status";
        private const string RECUR_NAME = "recurName[32]";
        private const string CATEGORY_ID = "CategoryID";
        private const string STOP_DATE = "stopDate";
        private const string REPEAT_DATE = "repeatedOnDate";
        private const string ALERTUSER_ID = "alertUserID";
        private const string DELIVERY_TYPE = "invDelType";
        private const string PERFORM_TIMES = "performTimes";
        private const string REMAINGING_TIMES = "remainingTimes";
        private const string ALERT_TYPE = "alertType";
        /// <summary>
        /// ADVDAY_REMIND becomes the sub-periodic schedule's repeat-before days, while
        /// ADVDAY_REMIND_LEFT is subtracted from next due to give the second next due date.
        /// </summary>
        private const string ADVDAY_REMIND = "advDayRemind";
        private const string ADVDAY_REMIND_LEFT = "advDayRemindLeft";
        private const string FOLLOWING_ID = "followingID[10]";
        /// <summary>
        /// SCR_WIN and SOURCE_WINDOW name the same source column. GetBusinessEventTemplateType and
        /// MigrateEventTemplateProperty read it through SCR_WIN, and GetActionType reads it through
        /// SOURCE_WINDOW.
        /// </summary>
        private const string SOURCE_WINDOW = "sourceWindow";
        #region Fields

        /// <summary>
        /// Destination table names, filled in Migrate from each adapter's first table mapping and
        /// passed to AutoIdentityInsertEnabler so template rows can be written with the source
        /// record id as key. They stay null until Migrate runs.
        /// </summary>
        private string _businessEventTemplateTableName;
        private string _saleOrderTemplateTableName;
        private string _saleQuoteTemplateTableName;
        private string _purchaseOrderTemplateTableName;
        private string _purchaseQuoteTemplateTableName;
        /// <summary>
        /// Cached text table, looked up by the ship-to id to fill the bill-to and ship-to addresses
        /// and the memo.
        /// </summary>
        private readonly DisposableHandle<SaleAndPurchaseTextDataSet.SaleAndPurchaseTextDataTable> _sPTextTableHandle =
            new DisposableHandle<SaleAndPurchaseTextDataSet.SaleAndPurchaseTextDataTable>();
        /// <summary>
        /// Cached terms table. Each referenced terms row is copied into the destination, and its
        /// new id replaces the source id.
        /// </summary>
        private readonly DisposableHandle<TermsAutoInsertDataSet.TermDataTable> _termsTableHandle =
            new DisposableHandle<TermsAutoInsertDataSet.TermDataTable>();
        /// <summary>
        /// Cached user table, searched for the Administrator user when a row has no alert user.
        /// </summary>
        private readonly DisposableHandle<UserDataSet.UserDataTable> _userTableHandle =
            new DisposableHandle<UserDataSet.UserDataTable>();

        #endregion Fields


        #region Constructors
        /// <summary>
        /// Every adapter is bound to DestDbCeConnection, the same connection
        /// MigrateStepHelpers.SelectIdentity reads after each schedule and action insert. That
        /// shared connection is what ties each identity read to the insert just made.
        /// </summary>
        public RecurringSalesTableMigrateStep(PrmTableDataAccessor tableAccessor,
                                  IRepositoryDetails repositoryDetails,
                                  int stepNumber)
            : base(tableAccessor,repositoryDetails, stepNumber)
        {
            _bizEvtTmpTableAdapter = new BusinessEventTemplateTableAdapter { Connection = DestDbCeConnection };
            _scheduleTableAdapter = new ScheduleTableAdapter { Connection = DestDbCeConnection };
            _scheduleActionTableAdapter = new ScheduleActionTableAdapter { Connection = DestDbCeConnection };
            _actionTableAdapter = new ActionTableAdapter { Connection = DestDbCeConnection };
            _purchaseOrderTmplTableAdapter = new PurchaseOrderTemplateTableAdapter { Connection = DestDbCeConnection };
            _purchaseQuoteTmplTableAdapter = new PurchaseQuoteTemplateTableAdapter { Connection = DestDbCeConnection };
            _saleOrderTmplTableAdapter = new SaleOrderTemplateTableAdapter { Connection = DestDbCeConnection };
            _saleQuoteTmplTableAdapter = new SaleQuoteTemplateTableAdapter { Connection = DestDbCeConnection };
            _salesPurchaseTextTableAdapter = new SaleAndPurchaseTextTableAdapter { Connection = DestDbCeConnection };
            _eventTemplatePropertyTableAdapter = new EventTemplatePropertyTableAdapter { Connection = DestDbCeConnection };
            _termTableAdapter = new TermTableAdapter { Connection = DestDbCeConnection };
            _userTableAdapter = new UserTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Business Event Template Table";
        }



        #endregion Constructors

        #region Methods




        /// <summary>
        /// Loads the lookup tables and table names, then processes each source row. Schedule and
        /// action are inserted before InsertScheduleAction because the link needs both generated
        /// ids. The business event id passed along is the source REC_ID itself.
        /// </summary>
        protected override void Migrate()
        {
            int recordsWithCurrencyNotLocalRecordCount = 0;
            int currentProcessedRecordCount = 0;
            // These must be attached before the loop, because InsertBusEventTemplate, InsertAction
            // and GetTermsTableRowById read them through the handles' Target.
            _sPTextTableHandle.Attach(_salesPurchaseTextTableAdapter.GetData());
            _termsTableHandle.Attach(_termTableAdapter.GetData());
            _userTableHandle.Attach(_userTableAdapter.GetData());
            // The first table mapping's DataSet table name is what AutoIdentityInsertEnabler
            // receives when a template insert switches to explicit ids.
            _businessEventTemplateTableName = _bizEvtTmpTableAdapter.Adapter.TableMappings[0].DataSetTable;
            _saleOrderTemplateTableName = _saleOrderTmplTableAdapter.Adapter.TableMappings[0].DataSetTable;
            _saleQuoteTemplateTableName = _saleQuoteTmplTableAdapter.Adapter.TableMappings[0].DataSetTable;
            _purchaseOrderTemplateTableName = _purchaseOrderTmplTableAdapter.Adapter.TableMappings[0].DataSetTable;
            _purchaseQuoteTemplateTableName = _purchaseQuoteTmplTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Nothing in this loop catches exceptions, so a failed insert ends processing for all
            // remaining rows.
            foreach (PrmDataRow rowPrm in PrmTableAccessor.DataRows)
            {
                int? scheduleRecordId = null;
                int? actionRecordId = null;
                // The source record id becomes the template's key. InsertBusEventTemplate takes it
                // by ref but never assigns it, so the check below tests the source id.
                int businessEventId = (int)rowPrm[REC_ID];
                int? currency_id = (int?)rowPrm[CURRENCY_ID];
                // Rows in another currency are counted and skipped entirely, with no template,
                // schedule or action, and they do not advance the progress counter. A null
                // currency or the local currency id passes.
                if (currency_id != null && currency_id != UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
                {
                    recordsWithCurrencyNotLocalRecordCount++;
                    continue;
                }
                InsertBusEventTemplate(rowPrm, ref businessEventId);
                // Only a positive id gets a schedule, action and link, yet the progress count
                // below still includes rows that fail this check.
                if (businessEventId > 0)
                {
                    // Order matters: both ref ids stay null until their insert runs, and
                    // InsertScheduleAction writes nothing while either is null.
                    InsertSchedule(rowPrm, ref scheduleRecordId);
                    InsertAction(rowPrm, ref actionRecordId, businessEventId);
                    InsertScheduleAction(scheduleRecordId, actionRecordId);
                }
                currentProcessedRecordCount++;
                // Progress counts rows that reached this point, so skipped foreign-currency rows
                // never show in CurrentStepItemNumber.
                EventDetails.CurrentStepItemNumber = currentProcessedRecordCount;
                UpgraderStatusChanged();
            }
            // One summary warning carries the skip count instead of one warning per row. Nothing
            // is logged when no row was skipped.
            if (recordsWithCurrencyNotLocalRecordCount > 0)
            {
                UpgradeLogging.AddWarning("[MC] {0} Recurring sales/purchases transactions skipped",
                    recordsWithCurrencyNotLocalRecordCount);
            }
        }

        /// <summary>
        /// Writes two property rows for a saved or posted template: an integer property holding the
        /// source window number and a boolean holding the tax-inclusive flag. Only the Saved/Posted
        /// branch of InsertBusEventTemplate calls it, after the template row exists, so quote and
        /// order templates get no properties.
        /// </summary>
        private void MigrateEventTemplateProperty(PrmDataRow dataRow,int eventId)
        {
            short scrWin = (short)dataRow[SCR_WIN];

            // Flags.IsTaxInclusiveOnScreen and Flags.DoDiscountAfterTax both equal 2, so this
            // reads the same bit InsertBusEventTemplate reads for discount after tax.
            bool isTaxInclusiveOnScreen =
                        (dataRow[FLAGS] as BitArray)[(int)Flags.IsTaxInclusiveOnScreen];

            // The type code comes first and the value goes in its matching slot: the int value in
            // the fifth argument here and the bool in the seventh below. The remaining slots stay
            // null.
            _eventTemplatePropertyTableAdapter.Insert((int)Convert.ToInt16(EventPropertyType.PropertyInt),
                                                        eventId,
                                                        EventPropertyKeys.CreatedByScreen,
                                                        null,
                                                        scrWin,
                                                        null,
                                                        null,
                                                        null,
                                                        null
                                                        );

            _eventTemplatePropertyTableAdapter.Insert((int)Convert.ToInt16(EventPropertyType.PropertyBool),
                                                        eventId,
                                                        EventPropertyKeys.IsTaxInclusiveOnScreen,
                                                        null,
                                                        null,
                                                        null,
                                                        isTaxInclusiveOnScreen,
                                                        null,
                                                        null
                                                        );
        }

        /// <summary>
        /// Builds and inserts one schedule row from the source row's dates, counts and flags, then
        /// sets scheduleRecordId to the identity the insert generated. Each date that is null or
        /// fails ValidateDateTimeLimit is replaced and logged, so the insert always receives an
        /// in-range next due and original date.
        /// </summary>
        private void InsertSchedule(PrmDataRow dataRow,
            ref int? scheduleRecordId)
        {
            // The type is periodic or sub-periodic, decided by the notification-on-date flag and
            // the alert type; see GetScheduleType.
            int schedule_type = GetScheduleType(dataRow);
            DateTime? lastDueDate = (DateTime?)dataRow[LASTDONE_DATE];

            // Dates outside the range ValidateDateTimeLimit accepts are clamped to
            // UpgradeLogging.DateMin and the row still migrates.
            if (lastDueDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)lastDueDate))
            {
                lastDueDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - lastDue is out of range. Set to 1Jan1753.");
            }

            DateTime? nextDueDate = ((DateTime?)dataRow[NEXTDUE]);
            DateTime nextDue;

            // Next due falls back in order: the source next due, else the last done date, else
            // today's service date. For example, a null next due with a last done date yields that
            // last done date, and the warning below records which fallback was used.
            if (nextDueDate.HasValue)
                nextDue = nextDueDate.Value;
            else
                nextDue = lastDueDate ?? DateUtility.TodayForServices();
            if (nextDueDate == null)
            {
                if (lastDueDate != null)
                    UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - nextDue is NULL. Set to Last Due date.");
                else
                    UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - nextDue is NULL. Set to Today date.");
            }
            // The range check runs after the fallback, so a value taken from last done or from
            // today is validated too.
            if (!UpgradeLogging.ValidateDateTimeLimit(nextDue))
            {
                nextDue = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - nextDue is out of range. Set to 1Jan1753.");
            }
            DateTime? origDate = (DateTime?)dataRow[ORIG_DATE];
            // A null original date takes the already validated next due, so origDate is never null
            // from here on and the cast in the insert always has a value.
            origDate = !origDate.HasValue ? (DateTime?)nextDue : origDate;

            if (origDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)origDate))
            {
                origDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - origDate is out of range. Set to 1Jan1753.");
            }

            string name = PrmDataUtility.ByteArrayToString((byte[])dataRow[RECUR_NAME]);
            DateTime? stopDate = (DateTime?)dataRow[STOP_DATE];

            // Stop date may stay null; only a present but out-of-range value is clamped.
            if (stopDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)stopDate))
            {
                stopDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - stopDate is out of range. Set to 1Jan1753.");
            }

            // Counts arrive as short values widened to nullable int. The recurrence rules below
            // then decide whether zero means no limit.
            int? performTimes = (int?)(short)dataRow[PERFORM_TIMES];
            int? remainingTimes = (int?)(short)dataRow[REMAINGING_TIMES];
            short repeatNotified = (short)dataRow[ADVDAY_REMIND];

            // Frequency stays null for a period code outside 0 to 12.
            short? frequency = GetScheduleFrequency(dataRow);
            int recurrence = GetScheduleRecurrence(dataRow);

            // Sub-periodic schedules get a duration unit of 1 and repeat-before days equal to
            // advDayRemind; periodic schedules leave both null.
            int? durationQtyUnit = GetScheduleType(dataRow) == (int)ScheduleType.SubPeriodicSchedule ? 1 : (int?)null;
            int? repeatBeforeDays = GetScheduleType(dataRow) == (int)ScheduleType.SubPeriodicSchedule ? (int?)repeatNotified : null;
            // GetSubPeriodNextDue repeats the next due fallback on its own, so a row with a null
            // next due logs that warning twice, once from each method.
            DateTime? nextDueDate2 = GetSubPeriodNextDue(dataRow);

            DateTime? repeatDate = (DateTime?)dataRow[REPEAT_DATE];

            // The repeated-on date is clamped like the other dates, and its warning text calls it
            // nextDue2.
            if (repeatDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)repeatDate))
            {
                repeatDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("ScheduleID: " + scheduleRecordId + " - nextDue2 is out of range. Set to 1Jan1753.");
            }
            DateTime? savedDate = null;

            // For every recurrence except number-of-times, a zero count means no limit and is
            // stored as null. remainingTimes is nulled only when performTimes is null or has just
            // become null. For example, perform 0 and remaining 0 give null and null, while
            // perform 4 and remaining 0 keep 4 and 0. For number-of-times, null counts become 0.
            if (recurrence != (int)PeriodicScheduleRecurrence.NumberTimes)
            {
                if (performTimes != null)
                    performTimes = performTimes.Value == 0 ? (int?)null : performTimes;

                if (remainingTimes != null && performTimes == null)
                    remainingTimes = remainingTimes.Value == 0 ? (int?)null : remainingTimes;
            }
            else
            {
                performTimes = performTimes == null ? (int?)0 : performTimes;
                remainingTimes = remainingTimes == null ? (int?)0 : remainingTimes;
            }

            // nextDue fills two columns, the third and sixth arguments, and savedDate is always
            // null for migrated rows.
            _scheduleTableAdapter.Insert(schedule_type,
                                        name,
                                        nextDue,
                                        frequency,
                                        lastDueDate,
                                        nextDue,
                                        stopDate,
                                        recurrence,
                                        performTimes,
                                        remainingTimes,
                                        durationQtyUnit,
                                        repeatBeforeDays,
                                        nextDueDate2,
                                        repeatDate,
                                        savedDate,
                                        (DateTime)origDate);

            // This must follow the insert on the same connection to pick up this schedule's
            // identity for the link row.
            scheduleRecordId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);

        }

        /// <summary>
        /// Inserts one action row that points at the template written by InsertBusEventTemplate,
        /// then sets actionRecordId to the generated identity. At most one template column is
        /// filled, chosen by status and template type; when no case matches, all stay null.
        /// </summary>
        private void InsertAction(PrmDataRow dataRow,
            ref int? actionRecordId,
            int? busEventTemplId)
        {
            // The type is prompt or create, for an event, quote or order; see GetActionType.
            short actionType = GetActionType(dataRow);

            #region Action Properties

            int? userRecordId = ((int?)dataRow[ALERTUSER_ID]);
            // A missing alert user falls back to the cached user named Administrator. If no such
            // row exists, the user id stays null.
            if (userRecordId == null)
            {
                UserDataSet.UserRow userRow = _userTableHandle.Target.FirstOrDefault(c => c.UserName == "Administrator");
                if (userRow != null)
                {
                    userRecordId = userRow.RecordID;
                }
            }

            // The following id is read from a fixed-length byte field and stored as the action's
            // unique id string.
            string sUniqueId = PrmDataUtility.ByteArrayToString((byte[])dataRow[FOLLOWING_ID]);
            bool isNotifyScreenRecalc = (dataRow[FLAGS] as BitArray)[(int)Flags.IsNotifyScreenRecalc];
            bool notificationOnDate = (dataRow[FLAGS] as BitArray)[(int)Flags.NotificationOnDate];
            short alertType = (short)dataRow[ALERT_TYPE];
            bool doSecurityCheck = false;

            // Security checking is on only when the notification-on-date flag is set and the alert
            // type is anything other than No. With the flag clear it stays false, whatever the
            // alert type.
            if (notificationOnDate)
            {
                doSecurityCheck = alertType != (int)AlertCheckBoxType.No;
            }

            int events_id = GetBusinessEventTemplateType(dataRow);
            short status = (short)dataRow[STATUS];
            int? event_id = null;
            int? quote_id = null;
            int? order_id = null;
            int? purchaseOrder_id = null;
            int? purchaseQuote_id = null;

            // These branches mirror those in InsertBusEventTemplate, so the id lands in the column
            // for the table that row was written to. Saved or posted rows go to the event column,
            // memorised rows to the quote columns and recurring rows to the order columns.
            // Recurring rows are matched by the quote template types, as they are there.
            switch (status)
            {
                case (int)BusinessEventRecordStatus.Posted:
                case (int)BusinessEventRecordStatus.Saved:
                    event_id = busEventTemplId;
                    break;
                case (int)BusinessEventRecordStatus.Memorised:
                    if (events_id == (int)BusinessEventTemplateType.SaleQuoteTemplate)
                    {
                        quote_id = busEventTemplId;
                    }
                    else if (events_id == (int)BusinessEventTemplateType.PurchaseQuoteTemplate)
                    {
                        purchaseQuote_id = busEventTemplId;
                    }
                    break;
                case (int)BusinessEventRecordStatus.Recurring:
                    if (events_id == (int)BusinessEventTemplateType.SaleQuoteTemplate)
                    {
                        order_id = busEventTemplId;
                    }
                    else if (events_id == (int)BusinessEventTemplateType.PurchaseQuoteTemplate)
                    {
                        purchaseOrder_id = busEventTemplId;
                    }
                    break;
            }

            #endregion

            // The currency id is an empty string for every action.
            string currency_id = string.Empty;
            _actionTableAdapter.Insert(actionType,
                                       event_id,
                                       order_id,
                                       quote_id,
                                       purchaseOrder_id,
                                       purchaseQuote_id,
                                       userRecordId,
                                       isNotifyScreenRecalc,
                                       sUniqueId,
                                       currency_id,
                                       doSecurityCheck);

            // Read right after the insert so the link row gets this action's identity.
            actionRecordId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);

        }

        /// <summary>
        /// Writes the schedule-to-action link only when both inserts produced an id. Otherwise
        /// nothing is written and no error is raised.
        /// </summary>
        private void InsertScheduleAction(int? scheduleRecordId, int? actionRecordId)
        {
            if (scheduleRecordId != null && actionRecordId != null && scheduleRecordId.HasValue && actionRecordId.HasValue)
            {
                _scheduleActionTableAdapter.Insert(scheduleRecordId.Value, actionRecordId.Value);
            }
        }

        /// <summary>
        /// Writes the template for one source row, keyed by the source record id, into a table
        /// chosen by status: business event template for saved or posted, quote templates for
        /// memorised, order templates for recurring. Before the switch it resolves terms, dates,
        /// delivery method, flags and address text shared by every branch. A status or template
        /// type that matches no branch writes nothing, though Migrate still inserts a schedule and
        /// action for that row.
        /// </summary>
        private void InsertBusEventTemplate(PrmDataRow dataRow, ref int busEventTemplId)
        {

            #region Business Event Properties

            int events_id = GetBusinessEventTemplateType(dataRow);
            // Customer, salesman, ship-to, ship-via and referral source pointers are carried over
            // unchanged as ids.
            int? cust_id = ((int?)dataRow[CUSTOMER]);
            int? salesman_id = ((int?)dataRow[SALESMAN]);
            int? shipTo_id = ((int?)dataRow[SHIPTO_ID]);
            int? shipVia_id = ((int?)dataRow[SHIPVIA_ID]);
            int? terms_id = ((int?)dataRow[TERMS_ID]);
            // Terms are copied: the source terms row is found in the cached table and inserted
            // into the destination, and the returned new id replaces the source id.
            if (terms_id != null)
                terms_id = InsertTermsRow(GetTermsTableRowById((int)terms_id));
            int? currency_id = ((int?)dataRow[CURRENCY_ID]);
            int? refSrc_id = ((int?)dataRow[REFSRC_ID]);
            DateTime? lastPosted = (DateTime?)dataRow[LASTDONE_DATE];
            // The clamped last posted date is used here only as a fallback for the start date.
            if (lastPosted != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)lastPosted))
            {
                lastPosted = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("BusEventTemplateID: " + busEventTemplId + " - lastDoneDate is out of range. Set to 1Jan1753.");
            }
            DateTime? templateDate = (DateTime?)dataRow[ORIG_DATE];
            DateTime startDate;
            // The start date falls back in order: the original date, else the clamped last posted
            // date, else today. The result is then clamped to the minimum date if out of range.
            if (templateDate.HasValue)
                startDate = templateDate.Value;
            else
                startDate = lastPosted ?? DateUtility.TodayForServices();

            if (templateDate == null)
            {
                if (lastPosted == null)
                    UpgradeLogging.WarningList.Add("BusEventTemplateID: " + busEventTemplId + " - origDate is NULL. Set to Today date.");
                else
                    UpgradeLogging.WarningList.Add("BusEventTemplateID: " + busEventTemplId + " - origDate is NULL. Set to Last Posted date.");
            }
            if (!UpgradeLogging.ValidateDateTimeLimit(startDate))
            {
                startDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("BusEventTemplateID: " + busEventTemplId + " - origDate is out of range. Set to 1Jan1753.");
            }
            // recordNo is left empty for every template.
            short status = (short)dataRow[STATUS];
            string recordNo = string.Empty;
            int? category_id = (int?)dataRow[CATEGORY_ID];
            int? deliveryMethodVALNEVIK = ((int?)(short)dataRow[DELIVERY_TYPE]);
            // Delivery type mapping: source 0, 1 and 2 become 1, 2 and 3, while 3 or more and
            // negative values become 0. For example, 1 gives 2 and 5 gives 0.
            deliveryMethodVALNEVIK = 0 <= deliveryMethodVALNEVIK
                                     ? (3 <= deliveryMethodVALNEVIK ? 0 : deliveryMethodVALNEVIK + 1)
                                     : 0;

            // DoDiscountAfterTax reads bit 2 of the flags BitArray, createTaxTable bit 0 and
            // CardDetailFlag bit 10.
            bool doDiscountAfterTax = (dataRow[FLAGS] as BitArray)[(int)Flags.DoDiscountAfterTax];

            bool createTaxTable = (dataRow[FLAGS] as BitArray)[(int)Flags.createTaxTable];

            bool cardDetailFlag = (dataRow[FLAGS] as BitArray)[(int)Flags.CardDetailFlag];

            // Fields with no source value start empty or null and are written that way.
            string billToAddress = string.Empty;
            string shipToAddress = string.Empty;
            string memo = string.Empty;
            string deliveryStatus = string.Empty;
            string promisedDate = string.Empty;
            int? vendorBillNumber = null;
            bool? discountOff = null;
            int? vendor_id = null;
            // Migrate skips rows with a non-local currency before calling here, so on this path
            // the currency ends up null: the local id is stored as null.
            currency_id = currency_id == UpgradeVersionLegacyToV1Helper.LocalCurrencyId ? null : currency_id;
            decimal MinimumTotal = 0.0m;

            // Addresses and memo come from the text record whose id is the ship-to pointer:
            // AlphaInfo1 is ship-to, AlphaInfo2 bill-to and AlphaInfo3 memo. Without a pointer or
            // a matching record, all three stay empty.
            if (shipTo_id != null)
            {
                var salesAndPurchasesTextRow = _sPTextTableHandle.Target.FindByRecordID((int)shipTo_id);
                if (salesAndPurchasesTextRow != null)
                {
                    shipToAddress = salesAndPurchasesTextRow.AlphaInfo1;
                    billToAddress = salesAndPurchasesTextRow.AlphaInfo2;
                    memo = salesAndPurchasesTextRow.AlphaInfo3;

                    // the source db for memo is ntext, destination format is nvarchar(255) 
                    shipToAddress = StripToSize(busEventTemplId, shipToAddress);
                    billToAddress = StripToSize(busEventTemplId, billToAddress);
                    memo = StripToSize(busEventTemplId, memo);
                }
            }

            #endregion

            switch (status)
            {
                case (int)BusinessEventRecordStatus.Saved:
                case (int)BusinessEventRecordStatus.Posted:
                    // Identity insert is enabled only inside the using block, so the row keeps the
                    // source id as its key. The properties are written after the block, once the
                    // template row exists.
                    using (var enableAutoIdentityInsert = new AutoIdentityInsertEnabler(_businessEventTemplateTableName, DestDbCeConnection))
                    {
                        _bizEvtTmpTableAdapter.Insert(busEventTemplId,
                                                      events_id,
                                                      startDate,
                                                      recordNo,
                                                      billToAddress,
                                                      category_id,
                                                      vendorBillNumber,
                                                      0,
                                                      0.0m,
                                                      cust_id,
                                                      shipToAddress,
                                                      discountOff,
                                                      deliveryMethodVALNEVIK,
                                                      currency_id,
                                                      vendor_id,
                                                      createTaxTable,
                                                      deliveryStatus,
                                                      salesman_id,
                                                      memo,
                                                      shipVia_id,
                                                      refSrc_id,
                                                      promisedDate,
                                                      string.Empty,
                                                      string.Empty,
                                                      doDiscountAfterTax,
                                                      terms_id,
                                                      null,
                                                      null,
                                                      cardDetailFlag);
                    }
                    MigrateEventTemplateProperty(dataRow, busEventTemplId);
                    break;

                case (int)BusinessEventRecordStatus.Memorised:
                    {
                        // Memorised rows go to the sale or purchase quote template table by
                        // template type; any other type writes nothing here.
                        if (events_id == (int)BusinessEventTemplateType.SaleQuoteTemplate)
                        {
                            using (var enableAutoIdentityInsert = new AutoIdentityInsertEnabler(_saleQuoteTemplateTableName, DestDbCeConnection))
                            {
                                _saleQuoteTmplTableAdapter.Insert(busEventTemplId,
                                                              startDate,
                                                              recordNo,
                                                              billToAddress,
                                                              category_id,
                                                              0.0m,
                                                              MinimumTotal,
                                                              cust_id,
                                                              shipToAddress,
                                                              deliveryMethodVALNEVIK,
                                                              currency_id,
                                                              salesman_id,
                                                              memo,
                                                              shipVia_id,
                                                              refSrc_id,
                                                              terms_id,
                                                              doDiscountAfterTax,
                                                              cardDetailFlag);
                            }
                        }
                        else if (events_id == (int)BusinessEventTemplateType.PurchaseQuoteTemplate)
                        {
                            using (var enableAutoIdentityInsert = new AutoIdentityInsertEnabler(_purchaseQuoteTemplateTableName, DestDbCeConnection))
                            {
                                _purchaseQuoteTmplTableAdapter.Insert(busEventTemplId,
                                                                  startDate,
                                                                  recordNo,
                                                                  billToAddress,
                                                                  category_id,
                                                                  0.0m,
                                                                  MinimumTotal,
                                                                  cust_id,
                                                                  shipToAddress,
                                                                  vendor_id,
                                                                  currency_id,
                                                                  memo,
                                                                  shipVia_id,
                                                                  terms_id,
                                                                  deliveryMethodVALNEVIK,
                                                                  doDiscountAfterTax,
                                                                  cardDetailFlag);
                            }
                        }
                        break;
                    }
                case (int)BusinessEventRecordStatus.Recurring:
                    {
                        // Recurring rows go to the order template tables, selected by the quote
                        // template types that GetBusinessEventTemplateType returns.
                        if (events_id == (int)BusinessEventTemplateType.SaleQuoteTemplate)
                        {
                            using (var enableAutoIdentityInsert = new AutoIdentityInsertEnabler(_saleOrderTemplateTableName, DestDbCeConnection))
                            {
                                _saleOrderTmplTableAdapter.Insert(busEventTemplId,
                                                                  startDate,
                                                                  recordNo,
                                                                  billToAddress,
                                                                  category_id,
                                                                  0.0m,
                                                                  MinimumTotal,
                                                                  cust_id,
                                                                  shipToAddress,
                                                                  deliveryMethodVALNEVIK,
                                                                  currency_id,
                                                                  salesman_id,
                                                                  memo,
                                                                  shipVia_id,
                                                                  refSrc_id,
                                                                  terms_id,
                                                                  doDiscountAfterTax,
                                                                  cardDetailFlag);
                            }
                        }
                        else if (events_id == (int)BusinessEventTemplateType.PurchaseQuoteTemplate)
                        {
                            using (var enableAutoIdentityInsert = new AutoIdentityInsertEnabler(_purchaseOrderTemplateTableName, DestDbCeConnection))
                            {
                                _purchaseOrderTmplTableAdapter.Insert(busEventTemplId,
                                                                      startDate,
                                                                      recordNo,
                                                                      billToAddress,
                                                                      category_id,
                                                                      0.0m,
                                                                      MinimumTotal,
                                                                      cust_id,
                                                                      shipToAddress,
                                                                      vendor_id,
                                                                      currency_id,
                                                                      memo,
                                                                      shipVia_id,
                                                                      terms_id,
                                                                      deliveryMethodVALNEVIK,
                                                                      doDiscountAfterTax,
                                                                      cardDetailFlag);
                            }
                        }
                        break;
                    }
            }

        }
        /// <summary>
        /// Cuts a string to ClauseLengths.Length255 characters, keeping the start, and logs a
        /// warning with the record id. For example, a 300-character address keeps its first 255
        /// characters. It is used for the memo as well, though the warning names only the address.
        /// </summary>
        private string StripToSize(int busEventTemplId, string str)
        {
            if (str.Length > ClauseLengths.Length255)
            {
                str = TruncateString(str, ClauseLengths.Length255);
                UpgradeLogging.WarningList.Add("BusinessEventTemplate table: Address exceeded length 255 char at RecordId " + busEventTemplId);
            }
            return str;
        }

        /// <summary>
        /// Remove(limit) keeps characters 0 to limit minus 1. It throws when limit exceeds the
        /// length, which StripToSize avoids by calling it only for longer strings.
        /// </summary>
        protected string TruncateString(string str, int limit)
        {
            return str.Remove(limit);
        }

        /// <summary>
        /// Returns the destination id that replaces the source terms id in the template.
        /// </summary>
        protected int InsertTermsRow(TermsAutoInsertDataSet.TermRow termsRow)
        {
            return MigrateStepHelpers.InsertTermsRow(termsRow, DestDbCeConnection);
        }

        /// <summary>
        /// Releases every adapter and the cached lookup tables; base disposal runs first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _bizEvtTmpTableAdapter.Dispose();
                _scheduleTableAdapter.Dispose();
                _scheduleActionTableAdapter.Dispose();
                _actionTableAdapter.Dispose();
                _salesPurchaseTextTableAdapter.Dispose();
                _purchaseOrderTmplTableAdapter.Dispose();
                _purchaseQuoteTmplTableAdapter.Dispose();
                _saleOrderTmplTableAdapter.Dispose();
                _saleQuoteTmplTableAdapter.Dispose();
                _eventTemplatePropertyTableAdapter.Dispose();
                _termTableAdapter.Dispose();
                _userTableAdapter.Dispose();
                _sPTextTableHandle.Dispose();
                _termsTableHandle.Dispose();
                _userTableHandle.Dispose();
            }
        }

        #endregion Methods

        #region Enums
        /// <summary>
        /// A schedule is sub-periodic only when the notification-on-date bit is set and the alert
        /// type is AlertAndMemorised; every other combination is periodic. This is called several
        /// times per row and gives the same result each time for a given row.
        /// </summary>
        private static int GetScheduleType(PrmDataRow dataRow)
        {
            int scheduleType = (int)ScheduleType.PeriodicSchedule;
            short alertType = (short)dataRow[ALERT_TYPE];
            if ((dataRow[FLAGS] as BitArray)[(int)Flags.NotificationOnDate] && (int)AlertCheckBoxType.AlertAndMemorised == alertType)
            {
                scheduleType = (int)ScheduleType.SubPeriodicSchedule;
            }
            return scheduleType;
        }

        /// <summary>
        /// Maps source period codes 0 to 12 one by one onto destination frequencies. A null or any
        /// other code leaves the frequency null.
        /// </summary>
        private static short? GetScheduleFrequency(PrmDataRow dataRow)
        {
            short? frequency = null;
            switch ((short?)dataRow[RECUR_PERIOD])
            {
                case 0:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Weeks;
                    break;

                case 1:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Fornightly;
                    break;
                case 2:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Months;
                    break;
                case 3:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.TwoMonths;
                    break;
                case 4:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.ThreeMonths;
                    break;
                case 5:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.FourMonths;
                    break;
                case 6:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.SixMonths;
                    break;
                case 7:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.NineMonths;
                    break;
                case 8:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Half_Year;
                    break;
                case 9:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Years;
                    break;
                case 10:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Semi_Monthly;
                    break;
                case 11:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.Half_Month;
                    break;
                case 12:
                    frequency = (short)BusinessEventPeriodicScheduleFrequency.OnlyOnce;
                    break;
            }
            return frequency;
        }

        /// <summary>
        /// Bits are tested in order lastTime, untilSaved, untilDate. lastTime set gives
        /// UntilStopDate, else untilSaved gives SaveForSave, else untilDate gives NumberTimes, and
        /// none set gives UntilStopDate again. For example, only untilDate set yields NumberTimes.
        /// </summary>
        private static int GetScheduleRecurrence(PrmDataRow dataRow)
        {
            bool lastTime = (dataRow[FLAGS] as BitArray)[(int)Flags.lastTime];
            bool untilSaved = (dataRow[FLAGS] as BitArray)[(int)Flags.untilSaved];
            bool untilDate = (dataRow[FLAGS] as BitArray)[(int)Flags.untilDate];

            if (!lastTime)
            {
                if (!untilSaved)
                {
                    if (!untilDate)
                    {
                        return (int)PeriodicScheduleRecurrence.UntilStopDate;
                    }
                    return (int)PeriodicScheduleRecurrence.NumberTimes;
                }
                return (int)PeriodicScheduleRecurrence.SaveForSave;
            }
            return (int)PeriodicScheduleRecurrence.UntilStopDate;
        }
        /// <summary>
        /// The action defaults to a sale event action. Sale batch invoice and batch bill windows
        /// then refine it by status to event, quote or order actions, and other windows or statuses
        /// keep the default.
        /// </summary>
        private static short GetActionType(PrmDataRow dataRow)
        {
            bool notificationOnData = (dataRow[FLAGS] as BitArray)[(int)Flags.NotificationOnData];
            bool notificationOnDate = (dataRow[FLAGS] as BitArray)[(int)Flags.NotificationOnDate];
            // The condition reduces to: prompt unless notification-on-data is set and
            // notification-on-date is clear. For example, date clear and data set gives
            // CreateSaleEventFromTemplateAction, while both set gives the prompt.
            short actionType = (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                              ? ActionType.PromptUserToCreateSaleEventFromTemplateAction
                                              : ActionType.CreateSaleEventFromTemplateAction);
            short status = (short)dataRow[STATUS];
            short windowNo = (short)dataRow[SOURCE_WINDOW];

            switch (windowNo)
            {
                case (int)PremierWindowOwner.SaleBatchInvoice:

                    switch (status)
                    {
                        case (int)BusinessEventRecordStatus.Posted:
                        case (int)BusinessEventRecordStatus.Saved:
                            actionType =
                                (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                            ? ActionType.PromptUserToCreateSaleEventFromTemplateAction
                                            : ActionType.CreateSaleEventFromTemplateAction);
                            break;

                        case (int)BusinessEventRecordStatus.Memorised:
                            actionType =
                                (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                            ? ActionType.PromptUserToCreateSaleQuoteFromTemplateAction
                                            : ActionType.CreateSaleQuoteFromTemplateAction);
                            break;

                        case (int)BusinessEventRecordStatus.Recurring:
                            actionType =
                                (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                            ? ActionType.PromptUserToCreateSaleOrderFromTemplateAction
                                            : ActionType.CreateSaleOrderFromTemplateAction);
                            break;
                    }

                    break;

                case (int)PremierWindowOwner.SalePurchaseBatchBill:
                    switch (status)
                    {
                        case (int)BusinessEventRecordStatus.Posted:
                        case (int)BusinessEventRecordStatus.Saved:
                            actionType =
                                (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                            ? ActionType.PromptUserToCreatePurchaseEventFromTemplateAction
                                            : ActionType.CreatePurchaseEventFromTemplateAction);
                            break;

                        case (int)BusinessEventRecordStatus.Memorised:
                            actionType =
                                (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                            ? ActionType.PromptUserToCreatePurchaseQuoteFromTemplateAction
                                            : ActionType.CreatePurchaseQuoteFromTemplateAction);
                            break;

                        case (int)BusinessEventRecordStatus.Recurring:
                            actionType =
                                (short)((!notificationOnDate && !notificationOnData) || notificationOnDate
                                            ? ActionType.PromptUserToCreatePurchaseOrderFromTemplateAction
                                            : ActionType.CreatePurchaseOrderFromTemplateAction);
                            break;
                    }

                    break;
            }
            return actionType;
        }

        /// <summary>
        /// Maps the source window through BusinessEventTypeMapper. InsertBusEventTemplate and
        /// InsertAction both branch on the result.
        /// </summary>
        private static int GetBusinessEventTemplateType(PrmDataRow dataRow)
        {
            return BusinessEventTypeMapper.GetHuxleyBusinessEventTemplateType((PremierWindowOwner)(short)dataRow[SCR_WIN]);
        }

        /// <summary>
        /// Returns next due minus advDayRemindLeft days for sub-periodic schedules and null
        /// otherwise. Next due is resolved with the same fallback and clamp as InsertSchedule, with
        /// warnings logged under the source record id. For example, with advDayRemindLeft 3 the
        /// result is three days before next due.
        /// </summary>
        private static DateTime? GetSubPeriodNextDue(PrmDataRow dataRow)
        {
            DateTime? nextDueDate2 = null;
            DateTime? lastDueDate = (DateTime?)dataRow[LASTDONE_DATE];
            DateTime? nextDueDate = ((DateTime?)dataRow[NEXTDUE]);
            DateTime nextDue;

            if (nextDueDate.HasValue)
                nextDue = nextDueDate.Value;
            else
                nextDue = lastDueDate ?? DateUtility.TodayForServices();
            if (nextDueDate == null)
            {
                if (lastDueDate != null)
                    UpgradeLogging.WarningList.Add("GetSubPeriodNextDue: " + (int)dataRow[REC_ID] + " - nextDue is NULL. Set to Last Due date.");
                else
                    UpgradeLogging.WarningList.Add("GetSubPeriodNextDue: " + (int)dataRow[REC_ID] + " - nextDue is NULL. Set to Today date.");
            }
            if (!UpgradeLogging.ValidateDateTimeLimit(nextDue))
            {
                nextDue = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("GetSubPeriodNextDue: " + (int)dataRow[REC_ID] + " nextDueDate is out of range. Set to 1Jan1753.");
            }

            short repeatNotified = (short)dataRow[ADVDAY_REMIND_LEFT];

            if (GetScheduleType(dataRow) == (int)ScheduleType.SubPeriodicSchedule)
            {
                nextDueDate2 = nextDue.AddDays(-1 * repeatNotified);
            }

            return nextDueDate2;
        }

        /// <summary>
        /// Looks up a terms row in the cached table, so it works only after Migrate has attached
        /// that table.
        /// </summary>
        protected TermsAutoInsertDataSet.TermRow GetTermsTableRowById(int recordId)
        {
            return _termsTableHandle.Target.FindByRecordID(recordId);
        }

        /// <summary>
        /// Bit indexes into the FLAGS BitArray. IsTaxInclusiveOnScreen and DoDiscountAfterTax share
        /// index 2.
        /// </summary>
        private enum Flags
        {
            IsTaxInclusiveOnScreen = 2,
            DoDiscountAfterTax = 2,
            lastTime = 3,
            untilSaved = 4,
            untilDate = 5,
            NotificationOnDate = 6,
            NotificationOnData = 7,
            IsNotifyScreenRecalc = 8,
            createTaxTable = 0,
            CardDetailFlag = 10
        }

        /// <summary>
        /// Action type codes, stored as short in the action row. Odd values create the item
        /// directly and even values prompt the user first.
        /// </summary>
        private enum ActionType
        {
            CreateSaleOrderFromTemplateAction = 1,
            PromptUserToCreateSaleOrderFromTemplateAction = 2,
            CreateSaleQuoteFromTemplateAction = 3,
            PromptUserToCreateSaleQuoteFromTemplateAction = 4,
            CreatePurchaseOrderFromTemplateAction = 5,
            PromptUserToCreatePurchaseOrderFromTemplateAction = 6,
            CreatePurchaseQuoteFromTemplateAction = 7,
            PromptUserToCreatePurchaseQuoteFromTemplateAction = 8,
            CreateSaleEventFromTemplateAction = 9,
            PromptUserToCreateSaleEventFromTemplateAction = 10,
            CreatePurchaseEventFromTemplateAction = 11,
            PromptUserToCreatePurchaseEventFromTemplateAction = 12,
        }
        /// <summary>
        /// Type codes for event template property rows; each matches the value slot filled in
        /// MigrateEventTemplateProperty.
        /// </summary>
        private enum EventPropertyType
        {
            PropertyInt = 1,
            PropertyBool = 4,
        }
        /// <summary>
        /// Schedule type codes written to the schedule row. Sub-periodic also gets the reminder
        /// fields set in InsertSchedule.
        /// </summary>
        private enum ScheduleType
        {
            PeriodicSchedule = 2,
            SubPeriodicSchedule = 3,
        }

        #endregion Enums

    }
}
