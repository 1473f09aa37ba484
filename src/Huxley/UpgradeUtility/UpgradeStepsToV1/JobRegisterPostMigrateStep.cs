/*
 * Builds the JobRegister table from future journal lines, with income, cost and expense totalled
 * per job, account, year and month, then rolls each total up through every ancestor job.
 * InitialiseStep runs one aggregate query and keeps its rows, returning their count for progress.
 * ProcessStep inserts each row for its own job and then walks the parent chain from
 * GetJobIdParentList. It inserts a parent row the first time a key appears and adds to that row
 * afterwards.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Linq;
    using API.Upgrader;

    /// <summary>
    /// Upgrade step for populating JobRegister table
    /// </summary>
    internal class JobRegisterPostMigrateStep : UpgradeStep
    {
        private DataRow[] dataRows;

        /// <summary>
        /// Creates a new instance of JobRegisterPostMigrateStep
        /// </summary>
        public JobRegisterPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Job Register Future transactions";
        }
        #region Overrides
        /// <summary>
        /// Reads the future journal totals per job, account and month.
        /// </summary>
        public override int InitialiseStep()
        {
            // Only lines that have a job, on accounts with a type above 3, dated on or after the
            // first day of the month following LastFiscalMonth of CurrentFiscalYear, are included.
            // Credits are negated, and Is13Period=0 and =1 are summed apart. The outer query
            // places each sum by account type and negates income, so a credit of 100 on a type 4
            // account gives Amount -100 and Income 100.
            string query =
                "SELECT JobId,AccountId,Year,Month, " +
                "(CASE WHEN AcctType IN(4,8) THEN -Amount ELSE 0 END)[Income], " +
                "(CASE WHEN AcctType=5 THEN Amount ELSE 0 END)[Cost], " +
                "(CASE WHEN AcctType IN(6,9) THEN Amount ELSE 0 END)[Expense], " +
                "(CASE WHEN AcctType IN(4,8) THEN -Amount13Period ELSE 0 END)[Income13Period], " +
                "(CASE WHEN AcctType=5 THEN Amount13Period ELSE 0 END)[Cost13Period], " +
                "(CASE WHEN AcctType IN(6,9) THEN Amount13Period ELSE 0 END)[Expense13Period] " +
                "FROM ( SELECT AcctType, Year,Month,JobId,AccountId,SUM(CASE WHEN Is13Period=0 THEN Amount ELSE 0 END)[Amount],SUM(CASE WHEN Is13Period=1 THEN Amount ELSE 0 END)[Amount13Period] " +
                "FROM (  SELECT Acct.AcctType, DATEPART(YYYY,JT.DateOccurred)[Year],DATEPART(MM,JT.DateOccurred)[Month],JL.JobId,JL.AccountRecordId[AccountId],JT.Is13Period, (CASE WHEN JL.IsCredit=1 THEN -JL.Amount ELSE Amount END)[Amount] " +
                "From JournalLine JL INNER JOIN JournalTransaction JT ON JL.JournalTransactionRecordId = JT.RecordId AND JL.JobId IS NOT NULL " +
                "INNER JOIN Account Acct ON JL.AccountRecordId = Acct.RecordId AND Acct.AcctType > 3 " +
                "INNER JOIN (SELECT TOP(1) DATEADD(mm,1,CONVERT(datetime, CAST(CurrentFiscalYear as nvarchar(4))+'/'+CAST(LastFiscalMonth as nvarchar(2))+'/01', 111))[StartDate] FROM AccountingProperties) Start ON JT.DateOccurred >= Start.StartDate " +
                ") A GROUP BY A.JobId,A.AccountId,A.Year,A.Month,A.AcctType " +
                ") B ORDER BY B.JobId,B.AccountId,B.Year,B.Month ";

            DataSet ds = this.GetData(this.DestDbCeConnection, query);

            this.dataRows = ds.Tables[0].Select();

            return this.dataRows.Count();
        }

        /// <summary>
        /// Inserts the job register rows and rolls each amount up into the parent jobs.
        /// </summary>
        protected override void ProcessStep()
        {
            // With no rows there is nothing to insert or roll up, so the job table is never read.
            if (!this.dataRows.Any())
            {
                return;
            }

            // Maps each child job id to its parent; jobs without a parent are absent, and that
            // absence is what ends the walk up the chain.
            Dictionary<int, int> jobParentList = this.GetJobIdParentList();
            // Maps a key made of parent job, account, year and month joined by hyphens to the
            // RecordID of that parent's row, so repeated keys are updated rather than inserted
            // again.
            Dictionary<string, int> parentRegisterIds = new Dictionary<string, int>();

            this.EventDetails.CurrentStepItemNumber = 0;
            using (SqlCeCommand command = new SqlCeCommand())
            {
                command.Connection = this.DestDbCeConnection;

                foreach (DataRow row in this.dataRows)
                {
                    command.CommandText =
                        "Insert Into JobRegister (JobId, AccountId, Year, Month, Income, Cost, Expense, Income13Period, Cost13Period, Expense13Period) Values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)";
                    // Query columns 0 to 9 map in order to the ten insert parameters.
                    SetParameters(command, row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9]);
                    command.ExecuteNonQuery();

                    int jobId = (int)row[0];
                    int accountId = (int)row[1];
                    int year = (int)row[2];
                    int month = (int)row[3];
                    int parentJobId;

                    // Each pass moves up one level. A row for job 3, whose parent is 2 and whose
                    // grandparent is 1, is added to rows for job 2 and then job 1, and the walk
                    // stops at a job with no parent entry.
                    while (jobParentList.TryGetValue(jobId, out parentJobId))
                    {
                        int registerId;
                        string key = parentJobId.ToString() + "-" + accountId.ToString() + "-" + year.ToString() + "-" + month.ToString();

                        // A row for this parent and period already exists from an earlier query
                        // row, so the amounts are added to it by RecordID.
                        if (parentRegisterIds.TryGetValue(key, out registerId))
                        {
                            command.CommandText =
                                "UPDATE JobRegister SET Income=Income+@p1, Cost=Cost+@p2, Expense=Expense+@p3, Income13Period=Income13Period+@p4, Cost13Period=Cost13Period+@p5, Expense13Period=Expense13Period+@p6 WHERE RecordID=@p0";
                            SetParameters(command, registerId, row[4], row[5], row[6], row[7], row[8], row[9]);
                            command.ExecuteNonQuery();
                        }
                        else
                        {
                            command.CommandText =
                                "Insert Into JobRegister (JobId, AccountId, Year, Month, Income, Cost, Expense, Income13Period, Cost13Period, Expense13Period) Values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)";
                            // The new parent row copies the child's account, period and amounts,
                            // but takes the parent's job id.
                            SetParameters(command, parentJobId, row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9]);
                            command.ExecuteScalar();

                            // The new row's identity is read on the same connection straight after
                            // the insert; the parameters are cleared because this SELECT takes
                            // none.
                            command.Parameters.Clear();
                            command.CommandText = "SELECT @@identity";
                            parentRegisterIds.Add(key, Convert.ToInt32(command.ExecuteScalar()));
                        }

                        // Continuing from the parent lets the same amounts also reach the
                        // grandparents.
                        jobId = parentJobId;
                    }

                    this.EventDetails.CurrentStepItemNumber++;
                    this.UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Only a managed dispose drops the row array; the base is disposed in both cases.
            if (!disposing) { return; }
            this.dataRows = null;
        }

        #endregion Overrides

        /// <summary>
        /// Reads the parent of every job that has one.
        /// </summary>
        private Dictionary<int, int> GetJobIdParentList()
        {
            Dictionary<int, int> jobParentList = new Dictionary<int, int>();

            string query = "SELECT RecordID, ParentPtr FROM Job";

            DataSet result = this.GetData(this.DestDbCeConnection, query);
            if (result.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in result.Tables[0].Select())
                {
                    int jobId = (int)row[0];
                    object parentPtr = row[1];

                    // Jobs with a null ParentPtr are skipped; Dictionary.Add would throw on a
                    // repeated RecordID.
                    if (!Convert.IsDBNull(parentPtr))
                    {
                        jobParentList.Add(jobId, Convert.ToInt32(parentPtr));
                    }
                }
            }

            return (jobParentList.Count > 0) ? jobParentList : new Dictionary<int, int>();
        }

        /// <summary>
        /// Replaces the command parameters with @p0, @p1, ... holding the given values.
        /// </summary>
        private static void SetParameters(SqlCeCommand command, params object[] values)
        {
            // Clearing first means @p0 upward are bound only to this call's values, in the order
            // they are given.
            command.Parameters.Clear();
            for (int index = 0; index < values.Length; index++)
            {
                command.Parameters.AddWithValue("@p" + index, values[index]);
            }
        }
    }
}
