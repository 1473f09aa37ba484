/*
 * Scans job-cash source rows and fills four lookup maps supplied by the caller, without writing
 * any rows itself. Category cash rows record the first job pointer seen for each parent cash
 * account. Job cash rows record a reimbursed flag per account-job key and per line-job key, plus a
 * list of jobs with their signed amounts for each account. The maps are filled in place, so any
 * code holding the same dictionaries sees the results. Progress advances for every row, including
 * rows that change no map.
 */
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Prepare data to migrate to Job Cash Category table
    /// </summary>
    internal class JCashCategoryMigrateStep : MigrateStep
    {
        readonly Dictionary<int, int?> _cashCategoryMap;
        private static Dictionary<string, bool> _jobReimbursedMap;
        private static Dictionary<string, bool> _jobReimbursedSPMap;
        private static Dictionary<int, List<JCashRecordMap>> _cashJobMap;
        #region Constants
        /// <summary>
        /// Record types checked in Migrate: 12 marks job cash rows and 130 marks category cash
        /// rows. Rows of any other type only count toward progress.
        /// </summary>
        private const int JCASHTYPE = 12;
        private const int CATEGORYCASHTYPE = 130;

        #endregion
        public JCashCategoryMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber,
            Dictionary<int, int?> cashCategoryMap, Dictionary<string, bool> jobReimbursedMap, Dictionary<string, bool> jobReimbursedSPMap, Dictionary<int, List<JCashRecordMap>> cashJobMap)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "JCash Category Table";
            _cashCategoryMap = cashCategoryMap;
            _jobReimbursedMap = jobReimbursedMap;
            _jobReimbursedSPMap = jobReimbursedSPMap;
            _cashJobMap = cashJobMap;
        }

        protected override void Migrate()
        {
          
            int numCopied = 0;
            foreach (PrmDataRow fileRow in this.PrmTableAccessor.DataRows)
            {
                int? currentAccountId = (int?)fileRow["parentCash"];
                int? jobptr = (int?)fileRow["jobPtr"];
                int? line = (int?)fileRow["itemLine"];
                short recType = (short)fileRow[REC_TYPE];
                bool isReimbursed = ((short)fileRow["isReimbursed"] != 0);
                decimal jmAmount = (decimal)fileRow["amount"];
                BitArray jcf = (BitArray)fileRow["jcf"];
                // Only the first bit of the jcf flags affects the sign of the amount.
                bool isJcfSet = jcf[0];
                bool isBalanceSheet = ((short)fileRow["isBalanceSheet"] != 0);
                short sourceJournal = (short)fileRow["sourceJournal"];                
               
                // Sign rule: off the balance sheet, a set jcf bit negates the amount, so 50
                // becomes -50. On the balance sheet, only cash disbursement rows change, and they
                // are negated when the bit is clear. All other balance sheet amounts keep their
                // sign.
                if (!isBalanceSheet)
                {
                    jmAmount = isJcfSet ? -1 * jmAmount : jmAmount;
                }
                else if (isBalanceSheet)
                {
                    if (sourceJournal == (short)JCashSourceJournal.CashDispursements)
                        jmAmount = isJcfSet ?  jmAmount :  -1 * jmAmount;
                }

                // Only the first category row per parent cash account is kept, and its job pointer
                // may be null. A repeat category row matches neither branch, since the second
                // branch requires type 12.
                if (currentAccountId.HasValue && (recType == CATEGORYCASHTYPE) && !_cashCategoryMap.ContainsKey(currentAccountId.Value))
                {
                    _cashCategoryMap.Add(currentAccountId.Value, jobptr);
                }
                else if (currentAccountId.HasValue && jobptr.HasValue && (recType == JCASHTYPE))
                {
                    // The key joins the two ids with a hyphen; for example, account 7 and job 3
                    // give "7-3".
                    var accountJobPtr = currentAccountId.Value + "-" + jobptr.Value;

                    // Only the first row for an account-job pair records its reimbursed flag and
                    // its amount. Later rows for the same pair change neither map.
                    if (!_jobReimbursedMap.ContainsKey(accountJobPtr))
                    {
                        _jobReimbursedMap.Add(accountJobPtr, isReimbursed);

                        if (!_cashJobMap.ContainsKey(currentAccountId.Value))
                        {
                            List<JCashRecordMap> jobCashValues = new List<JCashRecordMap>();
                            var jobCashValue = new JCashRecordMap
                                {JobId = jobptr.Value, Amount = jmAmount};
                            jobCashValues.Add(jobCashValue);
                            _cashJobMap.Add(currentAccountId.Value, jobCashValues);
                        }
                        else 
                        {
                            bool exists = false;
                            List<JCashRecordMap> jCashRecordMap = _cashJobMap[currentAccountId.Value];
                            foreach (var element in jCashRecordMap)
                            {
                                if (jobptr.Value == element.JobId)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                            if (!exists)
                            {
                                var jobCashValue = new JCashRecordMap
                                    {JobId = jobptr.Value, Amount = jmAmount};
                                jCashRecordMap.Add(jobCashValue);
                                _cashJobMap[currentAccountId.Value] = jCashRecordMap;
                            }
                        }
                    }

                    if (line.HasValue)
                    {
                        var accountJobLine = line.Value + "-" + jobptr.Value;
                        if (!_jobReimbursedSPMap.ContainsKey(accountJobLine))
                        {
                            _jobReimbursedSPMap.Add(accountJobLine, isReimbursed);
                        }
                    }
                }
                ++numCopied;
                EventDetails.CurrentStepItemNumber = numCopied;
                UpgraderStatusChanged();
            }
            
        }
        /// <summary>
        /// Only the cash disbursements journal value, 3, is named, because it is the one source
        /// journal the sign rule tests.
        /// </summary>
        private enum JCashSourceJournal
        {
            CashDispursements = 3
        }

    }
}
