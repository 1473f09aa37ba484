/*
 * Migrates job-file rows into three destination tables: rows of record type 20 become a Job row
 * plus a JobCache row with the same ID, rows of type 128 become a Category row, and every other
 * row is only counted. Before the loop it clears the shared UpgradeLogging precision/scale map,
 * reloads precision and scale for the money columns of Job and JobCache, and builds a dictionary
 * from column name to "Table-Column" key. Each row's money values are checked against those keys.
 * A value out of range adds a warning and throws HuxleyUpgraderException, which ends the step. An
 * out-of-range date is replaced with UpgradeLogging.DateMin and only warned about. Description
 * text comes from AlphaDataTable by the row's descPtr, and progress is reported after every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CategoryDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.JobCacheDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.JobDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class JobTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// All three adapters are bound to DestDbCeConnection in the constructor and disposed
        /// together in Dispose.
        /// </summary>
        private readonly JobTableAdapter _jobFileTableAdapter;
        private readonly JobCacheTableAdapter _jobCacheTableAdapter;
        private readonly CategoryTableAdapter _categoryTableAdapter;
        /// <summary>
        /// Compared against each row's REC_TYPE to choose the destination table.
        /// </summary>
        private const int JOB_JOB_TYPE = 20;
        private const int JOB_CATEGORY_TYPE = 128;

        public JobTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _jobFileTableAdapter = new JobTableAdapter
            {
                Connection = DestDbCeConnection
            };

            _jobCacheTableAdapter = new JobCacheTableAdapter
            {
                Connection = DestDbCeConnection
            };

            _categoryTableAdapter = new CategoryTableAdapter
            {
                Connection = DestDbCeConnection
            };

            EventDetails.StepDescription = "Job and Category Table";
        }

        protected override void Migrate()
        {
            var rowCount = 0;
            // The first mapped table name of each adapter, used to open the identity-insert scopes
            // per row.
            var jobTable = _jobFileTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var categoryTable = _categoryTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Looked up once per row with FindByRecordID using the job's descPtr.
            var alphaTable = AlphaDataTable;

            //Get Max Precision And Scale.
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
            const string jobSchemaTableName = "Job";
            var columnNamesJob = new string[] { "OpenIncome", "PreIncome", "PostIncome", "CurrentIncome", "OpenCosts", "PreCosts", "PostCosts", "CurrentCosts", "OpenExpenses", "PreExpenses", "PostExpenses", "CurrentExpenses", "CachedTotalBudget", "CachedBudgetedAmountCompleted" };
            // Keys are the bare column names from both lists, and Dictionary.Add throws
            // ArgumentException on a duplicate, so the Job and JobCache lists must not share a
            // column name.
            var columnPrefixDictionary = new Dictionary<string, string>();
            foreach (var columnName in columnNamesJob)
            {
                //Get Precision & Scale from XML Schema Information.
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, jobSchemaTableName, columnName);
                //Define mapping with appropriate name used in the logging.
                var mapping = string.Format("{0}-{1}", jobSchemaTableName, columnName);
                // For example, "OpenIncome" maps to "Job-OpenIncome", the key later passed to
                // ValidateDecimalRange.
                columnPrefixDictionary.Add(columnName, mapping);
            }

            const string jobCacheSchemaTableName = "JobCache";
            var columnNamesJobCache = new string[] { "Income", "Expenses", "Cost" };
            foreach (var columnName in columnNamesJobCache)
            {
                //Get Precision & Scale from XML Schema Information.
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, jobCacheSchemaTableName, columnName);
                //Define mapping with appropriate name used in the logging.
                var mapping = string.Format("{0}-{1}", jobCacheSchemaTableName, columnName);
                // For example, "Cost" maps to "JobCache-Cost".
                columnPrefixDictionary.Add(columnName, mapping);
            }

            foreach (var row in PrmTableAccessor.DataRows)
            {
                var recordId = (int)row[REC_ID];
                // Income values are negated before both validation and insert: a source value of
                // 1500.00 is checked and stored as -1500.00. Budget and adjBudget are negated the
                // same way; costs and expenses keep their sign.
                var openIncome = (decimal)row["openIncome"] * -1;
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["OpenIncome"],
                                                             openIncome))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " Open Income is out of range.");
                    // Throwing leaves Migrate at once, so later rows are not read; the warning
                    // added just before it names the job ID and the field.
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var currentIncome = (decimal)row["currentIncome"] * -1;
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["CurrentIncome"],
                                                             currentIncome))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " Current Income is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var openCosts = (decimal)row["openCosts"];
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["OpenCosts"],
                                                             openCosts))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " openCosts is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var currentCosts = (decimal)row["currentCosts"];
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["CurrentCosts"],
                                                             currentCosts))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " currentCosts is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var openExpenses = (decimal)row["openExpenses"];
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["OpenExpenses"],
                                                             openExpenses))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " openExpenses is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var currentExpenses = (decimal)row["currentExpenses"];
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["CurrentExpenses"],
                                                             currentExpenses))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " currentExpenses is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var cachedTotalBudget = (decimal)row["budget"] * -1;
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["CachedTotalBudget"],
                                                             cachedTotalBudget))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " budget is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                var cachedBudgetedAmountCompleted = (decimal)row["adjBudget"] * -1;
                if (!UpgradeLogging.ValidateDecimalRange(columnPrefixDictionary["CachedBudgetedAmountCompleted"],
                                                             cachedBudgetedAmountCompleted))
                {
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " cachedBudgetedAmountCompleted is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderDatabaseInsertFail);
                }

                // Converted from decimal to double and passed to the Job insert without a range
                // check.
                var percentageCompleted = (double)(decimal)row["percentCompleted"];

                // A null date passes through unchanged. A date that fails ValidateDateTimeLimit is
                // replaced by UpgradeLogging.DateMin and recorded as a warning rather than
                // stopping the step.
                var startDate = (DateTime?)row["startDate"];
                if (startDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(startDate.Value))
                {
                    startDate = UpgradeLogging.DateMin;
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " start date is out of range. Set to 1Jan1753.");
                }

                var endDate = (DateTime?)row["endDate"];
                if (endDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(endDate.Value))
                {
                    endDate = UpgradeLogging.DateMin;
                    UpgradeLogging.WarningList.Add("Job ID: " + recordId + " end date is out of range. Set to 1Jan1753.");
                }

                // Nullable casts accept a null cell value for these pointers; the other casts
                // require a non-null value of exactly the stated type.
                var parentId = (int?)row["upPtr"];
                var customerId = (int?)row["customerCardID"];
                var descriptionId = (int?)row["descPtr"];
                // Convert.ToBoolean maps any nonzero short to true, so both 1 and -1 mean set.
                var isHeader = Convert.ToBoolean((short)row["isHeader"]);
                // Job codes keep whatever ByteArrayToString returns; only category codes are
                // trimmed further down.
                var code = PrmDataUtility.ByteArrayToString((byte[])row["jobNumber[16]"]);
                var isInActive = Convert.ToBoolean((short)row["isInactive"]);

                var jf = (BitArray)row["jf"];
                // isTaxable is true when PrmDataUtility.IntFromBitArray, called on jf with
                // arguments 0 and 1, returns a nonzero value.
                var isTaxable = Convert.ToBoolean(PrmDataUtility.IntFromBitArray(jf, 0, 1));

                var recType = (short) row[REC_TYPE];

                // Totals read from the "(0)(12)" columns go to JobCache as the YTD figures without
                // a range check.
                var totalIncome = (decimal)row["totalIncome(0)(12)"];
                var totalCosts = (decimal)row["totalCosts(0)(12)"];
                var totalExpenses = (decimal)row["totalExpenses(0)(12)"];

                // Get the text from the alphafile.dat.
                var alphaInfo01 = string.Empty;
                var alphaInfo02 = string.Empty;
                var alphaInfo03 = string.Empty;
                var alphaInfo04 = string.Empty;

                if (descriptionId.HasValue)
                {
                    var alphaRow = alphaTable.FindByRecordID(descriptionId.Value);
                    if (alphaRow != null)
                    {
                        alphaInfo01 = alphaRow.AlphaInfo01;
                        alphaInfo02 = alphaRow.AlphaInfo02;
                        alphaInfo03 = alphaRow.AlphaInfo03;
                        alphaInfo04 = alphaRow.AlphaInfo04;
                    }
                }

                //Ensure that the job description (descPtr) value size does not exceed the allowable length as jobfile only supports
                //length of 255. 
                if (alphaInfo02.Length > 255)
                {
                    alphaInfo02 = alphaInfo02.Substring(0, 255);
                }

                //build up the actual basjob record
                if (JOB_JOB_TYPE == recType || JOB_CATEGORY_TYPE == recType)
                {
                    if (recType == JOB_JOB_TYPE)
                    {
                        // Each insert opens and disposes its own scope for that single row.
                        using (var ies = new AutoIdentityInsertEnabler(jobTable, DestDbCeConnection))
                        {
                            _jobFileTableAdapter.Insert(
                                recordId, //ID
                                openIncome, //openIncome
                                openCosts, //openCost
                                openExpenses, //openExpense
                                percentageCompleted, //percentCompleted
                                startDate, //startDate
                                endDate, //endDate
                                parentId, //parentJobID
                                customerId, //customerID
                                isTaxable, //isTaxable
                                isHeader, //isHeader
                                code, //code
                                !isInActive, //isActive
                                alphaInfo01, //description 1
                                alphaInfo02, //description 2
                                alphaInfo03, //description 3
                                alphaInfo04, //description 4
                                cachedTotalBudget, //cacheTotalBudget
                                cachedBudgetedAmountCompleted); //cacheBudgetCompleted
                        }

                        using (var ies = new AutoIdentityInsertEnabler(jobTable, DestDbCeConnection))
                        {
                            // Uses the same recordId as the Job row just inserted, pairing the two
                            // rows by ID.
                            _jobCacheTableAdapter.Insert(
                                recordId, //ID
                                currentIncome, //income
                                currentExpenses, //expenses
                                currentCosts, //cost
                                totalIncome, //YTDGrossIncome
                                totalExpenses, //YTDGrossExpenses
                                totalCosts); //YTDGrossCosts
                        }
                    }
                    else if (recType == JOB_CATEGORY_TYPE)
                    {
                        //Trim the trailing whitespace of the permit file row for category code.
                        code = code.Trim();

                        using (var ies = new AutoIdentityInsertEnabler(categoryTable, DestDbCeConnection))
                        {
                            // The Category row gets only the first two description strings, and it
                            // receives isInActive as read, whereas the Job insert passes
                            // !isInActive as its active flag.
                            _categoryTableAdapter.Insert(
                                recordId, //JobId
                                alphaInfo01, //description 1
                                alphaInfo02, //description 2
                                code, //code
                                isInActive); //isInactive
                        }
                    }
                }

                // Counts every source row, including rows of other types that were skipped, so the
                // item number tracks rows read rather than rows inserted.
                rowCount++;
                EventDetails.CurrentStepItemNumber = rowCount;
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// The base is disposed first; all three adapters are released only on an explicit Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _jobFileTableAdapter.Dispose();
                _jobCacheTableAdapter.Dispose();
                _categoryTableAdapter.Dispose();
            }
        }
    }
}
