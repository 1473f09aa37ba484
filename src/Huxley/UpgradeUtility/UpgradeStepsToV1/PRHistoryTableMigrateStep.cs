/*
 * Copies the legacy payroll history table into the destination database, and does so only when the
 * upgrade helper reports payroll information. Each history row whose category matches its history
 * kind becomes two category-year rows. Each category-year row gets twelve monthly rows holding a
 * total and a balance, where the balance subtracts any matching cash amount found in a shared
 * month-year-employee-category map on the upgrade helper. Employee and category lookups read the
 * destination database over the same connection the three table adapters write to. Entitlement
 * accrual categories also get a carry-over row, progress is reported per source row, and the
 * shared cash map is emptied at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollCategoryRegisterDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollCategoryRegistersDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsEntitlementAccrualDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeEventReporting;
using VALNEVIK.Huxley.Utilities.Security;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Migrate Employee Payroll History file
    /// </summary>
    internal class PRHistoryTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Writes the twelve monthly total and balance rows, each linked to the identity of a
        /// category-year row.
        /// </summary>
        private readonly EmployeePayrollCategoryRegisterTableAdapter _empPrCatRegTableAdapter;
        /// <summary>
        /// Writes one row per employee, category and payroll year; its new identity is read back to
        /// link the monthly rows.
        /// </summary>
        private readonly EmployeePayrollCategoryRegistersTableAdapter _empPrCatRegsTableAdapter;
        /// <summary>
        /// Writes the carry-over row for entitlement accrual categories.
        /// </summary>
        private readonly EmployeePayrollDetailsEntitlementAccrualTableAdapter _empPrEntitleAccrTblAdapter;

        /// <summary>
        /// Only source rows whose record type equals this value are migrated; all other rows are
        /// just counted for progress.
        /// </summary>
        private const short PAYHISTTYPE = 42;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableAccessor">
        /// The prm table accessor.
        /// </param>
        /// <param name="repositoryDetails">
        /// respository details.
        /// </param>
        /// <param name="stepNumber">
        /// Step number.
        /// </param>
        public PRHistoryTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber) :
            base(tableAccessor, repositoryDetails, stepNumber)
        {
            // All three adapters share the destination connection, so SelectIdentity on that
            // connection returns the identity of the adapter insert made just before it.
            _empPrCatRegTableAdapter = new EmployeePayrollCategoryRegisterTableAdapter { Connection = DestDbCeConnection };
            _empPrCatRegsTableAdapter = new EmployeePayrollCategoryRegistersTableAdapter { Connection = DestDbCeConnection };
            _empPrEntitleAccrTblAdapter = new EmployeePayrollDetailsEntitlementAccrualTableAdapter { Connection = DestDbCeConnection };

            EventDetails.StepDescription = "Employee Payroll History Table";
        }

        /// <summary>
        /// Migrate
        /// </summary>
        /// <exception cref="Exception">
        /// If there's troubles writing to repository
        /// </exception>
        protected override void Migrate()
        {
            int itemCounter = 0;

            if (UpgradeVersionLegacyToV1Helper.PayrollInfo)
            {
                int currentPayrollYear = UpgradeVersionLegacyToV1Helper.PremierCurrentPayrolYear;
                // Maps each EmployeeId to its EmployeePayrollDetails RecordID; it is built once,
                // before the row loop.
                Dictionary<int, int> payrollData = GetAllEmployeePayrollDetailsId();
                Dictionary<int, int> payrollUncachedData = new Dictionary<int, int>(payrollData);

                foreach (PrmDataRow row in PrmTableAccessor.DataRows)
                {
                    short recType = (short)row[REC_TYPE];
                    int catRec = (int)row["catRec"];
                    int empRec = (int)row["empRec"];
                    short histType = (short)row["histType"];

                    // These buffers are recreated for every source row, so values never carry over
                    // from one row to the next.
                    decimal[] carryOvers = new decimal[2];
                    decimal[,] totals = new decimal[2, 12];
                    decimal[] w2Adjustments = new decimal[2];

                    // History record but not HISTORY_WEEK_RECORD_SUB_TYPE
                    if (PAYHISTTYPE == recType)
                    {
                        // Every employee referenced by a history row must have an
                        // EmployeePayrollDetails row, otherwise the dictionary indexer throws
                        // KeyNotFoundException and the step stops.
                        int employeePayrollDetailsId = payrollData[empRec];
                        payrollUncachedData.Remove(empRec);
                        // Yields 0, after logging a warning, when the category is not in the
                        // destination PayrollCategory table.
                        int payrollCategoryType = GetPayrollCategoryType(catRec);

                        // Entitlement accrual categories are taken from history kind 1 and all
                        // other categories from history kind 0, so each category is migrated from
                        // one history kind only.
                        if ((((short)PayrollCategoryType.EntitlementsAccrual == payrollCategoryType) && histType == 1) ||
                            (((short)PayrollCategoryType.EntitlementsAccrual != payrollCategoryType) && histType == 0))
                        {
                            PayrollCategoryType test = (PayrollCategoryType)payrollCategoryType;
                            // For these payment categories the cash amount is stored with the
                            // opposite sign, so it is negated before it is used.
                            bool bSignPayCat = PayrollCategoryType.TaxablePayment == test || PayrollCategoryType.NontaxablePayment == test
                                               || PayrollCategoryType.SuperannuationPayment == test || PayrollCategoryType.ReportablePaymentSummary == test;

                            for (int years = 0; years < 2; years++)
                            {
                                // Column index 0 is labelled the previous payroll year and index 1
                                // the current one; for example, with a current year of 2020, years
                                // 0 and 1 give 2019 and 2020.
                                int employypayrollcategoryyear = currentPayrollYear - (2 - 1) + years;                                

                                string fCarryOverStr = "carryOver(" + years + ")";
                                carryOvers[years] = (decimal)row[fCarryOverStr];
                                string fW2AdjustmentStr = "w2Adjustment(" + years + ")";
                                w2Adjustments[years] = (decimal)row[fW2AdjustmentStr];

                                _empPrCatRegsTableAdapter.Insert(employeePayrollDetailsId, catRec, payrollCategoryType, employypayrollcategoryyear);
                                // Must run straight after the year insert and before any other
                                // insert on the connection, so that the monthly rows link to this
                                // year row.
                                int employeePayrollCategoryId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);

                                for (int month = 0; month < 12; month++)
                                {
                                    string fTotalStr = "dollars(" + years + "," + month + ")";
                                    totals[years, month] = (decimal)row[fTotalStr];

                                    decimal actualTotal = totals[years, month];
                                    // Scale 1 makes this a zero written as 0.0; it is the balance
                                    // used if the branch below does not assign one.
                                    decimal balance = new decimal(0, 0, 0, false, 1);
                                    if (histType == 0 || histType == 1)
                                    {
                                        // Month index 0 to 11 runs July to June; with a current
                                        // year of 2020 and years 0, index 0 gives July 2018, and
                                        // index 6 gives 13, which wraps to January 2019.
                                        int nMonth = 7 + month;
                                        int nYear = UpgradeVersionLegacyToV1Helper.PremierCurrentPayrolYear - 2 + years;

                                        if (nMonth > 12)
                                        {
                                            nMonth -= 12;
                                            nYear += 1;
                                        }
                                        // The balance starts as the legacy monthly total; any
                                        // matching cash amount is then taken off it.
                                        balance = totals[years, month];

                                        // The key is month, year, employee and category joined
                                        // with commas, and it must match the format used for keys
                                        // in CashMonthYearCardPRCatMap.
                                        string strTemp = string.Format("{0},{1},{2},{3}", nMonth, nYear, empRec, catRec);

                                        // TryGetValue overwrites actualTotal. With a total of 100
                                        // and a cash amount of 30, a sign category gives an actual
                                        // of -30 and a balance of 130, and any other category
                                        // gives 30 and 70.
                                        if (UpgradeVersionLegacyToV1Helper.CashMonthYearCardPRCatMap.TryGetValue(strTemp, out actualTotal))
                                        {
                                            actualTotal = bSignPayCat ? -actualTotal : actualTotal;
                                            balance -= actualTotal;
                                        }
                                        else
                                        {
                                            // With no cash entry the actual is 0.0 and the balance
                                            // keeps the full legacy total.
                                            actualTotal = new decimal(0, 0, 0, false, 1);
                                        }
                                    }

                                    _empPrCatRegTableAdapter.Insert(employeePayrollCategoryId, actualTotal, balance,
                                                                                 month);
                                }
                            }
                        }

                        // carryOvers[1] was filled by the loop above, because this test implies
                        // the branch condition there; it is the carry-over of the current-year
                        // column.
                        if ((int)PayrollCategoryType.EntitlementsAccrual == payrollCategoryType && histType == 1)
                        {
                            _empPrEntitleAccrTblAdapter.Insert(employeePayrollDetailsId, catRec, carryOvers[1], currentPayrollYear);
                        }
                    }

                    // The counter advances for every source row, including skipped ones, so
                    // progress tracks rows read rather than rows written.
                    itemCounter++;
                    EventDetails.CurrentStepItemNumber = itemCounter;
                    UpgraderStatusChanged();
                }
            }

            // The shared cash map is cleared even when no payroll data was migrated, so nothing
            // later in the upgrade can read it.
            UpgradeVersionLegacyToV1Helper.CashMonthYearCardPRCatMap.Clear();
        }

        /// <summary>
        /// Dispose objects
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; the adapters are disposed only on explicit
            // disposal, not from a finalizer.
            base.Dispose(disposing);
            if (disposing)
            {
                _empPrCatRegTableAdapter.Dispose();
                _empPrCatRegsTableAdapter.Dispose();
                _empPrEntitleAccrTblAdapter.Dispose();
            }
        }

        /// <summary>
        /// Reads every EmployeePayrollDetails row; map.Add throws if two rows share an EmployeeId.
        /// </summary>
        private Dictionary<int, int> GetAllEmployeePayrollDetailsId()
        {
            Dictionary<int, int> map = new Dictionary<int, int>();
            EmployeePayrollDetailsDataSet.EmployeePayrollDetailsDataTable table = new EmployeePayrollDetailsDataSet.EmployeePayrollDetailsDataTable();
            HuxleySQLAccess.GetData2(table, DestDbCeConnection, string.Format("SELECT * FROM EmployeePayrollDetails"));

            if (0 < table.Count)
            {
                foreach (DataRow row in table.Select())
                {
                    map.Add((int)row["EmployeeId"], (int)row["RecordID"]);
                }
            }
            else
            {
                // An empty table only logs a warning and returns an empty map, so the first
                // history row then fails at the dictionary lookup.
                UpgradeLogging.WarningList.Add("PRHist: Could not located EmployeePayrollDetails for EmployeeId");
            }

            return map;
        }

        private int GetPayrollCategoryType(int catId)
        {
            int type = 0;
            // ExecuteScalar returns null when no category has this RecordID, and that case is
            // handled below.
            object scalar = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, string.Format("SELECT Type FROM PayrollCategory WHERE RecordID = {0}", catId));
            if (scalar != null)
            {
                type = Convert.ToInt32(scalar);
            }
            else
            {
                UpgradeLogging.WarningList.Add("PRHist: Could not located Type for PayrollCategoryId :" + catId);
            }
            // A return of 0 means the type was not found.
            return type;
        }
    }
}
