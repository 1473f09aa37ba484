/*
 * Copies legacy NZGST return option rows into the NZGSTReturnOptions table. Each row's period
 * index becomes a month-end date from a 24-entry table built from the current fiscal year. Its
 * frequency and basis codes are mapped to enum values before the insert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class NZGSTReturnOptionMigrateStep : MigrateStep
    {
        private readonly DataSets.NZGSTReturnOptionsDataSetTableAdapters.NZGSTReturnOptionsTableAdapter _ta;
        public NZGSTReturnOptionMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _ta = new DataSets.NZGSTReturnOptionsDataSetTableAdapters.NZGSTReturnOptionsTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "GST Return Options Table";
        }


        protected override void Migrate()
        {
            var counter = 0;
            var periodReference = GetReportingPeriods();
            foreach (var row in PrmTableAccessor.DataRows)
            {
                short period = (short)row["period"];
                DateTime dateTime;
                // A period index outside 0–23 falls back to the date returned by
                // DateUtility.TodayForServices.
                if (!periodReference.TryGetValue(period, out dateTime))
                    dateTime = DateUtility.TodayForServices();

                // Only bit 0 of the rff bit array is stored.
                var rff = ((BitArray)row["rff"])[0];
                // Codes other than 0, 1 or 2 make the dictionary indexer throw
                // KeyNotFoundException, which stops the step.
                var repFreq = ReportingPeriodMapper[(short)row["repFreq"]];
                var acctBasis = AccountingBasisMapper[(short)row["acctBasis"]];
                // Both account pointers are unboxed as nullable ints and passed to the insert
                // unchanged.
                var incomeAcct = (int?)row["incomeAcct"];
                var expenseAcct = (int?)row["expenseAcct"];

                _ta.Insert(dateTime, rff, (int)repFreq, (int)acctBasis, incomeAcct, expenseAcct);
            }
            counter++;
            EventDetails.CurrentStepItemNumber = counter;
            UpgraderStatusChanged();
        }

        private static readonly Dictionary<int, NZGSTReportingPeriod> ReportingPeriodMapper = new Dictionary<int, NZGSTReportingPeriod>
        {
            {0, NZGSTReportingPeriod.MONTHLY},
            {1, NZGSTReportingPeriod.TWO_MONTHS},
            {2, NZGSTReportingPeriod.SIX_MONTHS}
        };
        private static readonly Dictionary<int, NZGSTAccountingBasis> AccountingBasisMapper = new Dictionary<int, NZGSTAccountingBasis>
        {
            {0, NZGSTAccountingBasis.INVOICE},
            {1, NZGSTAccountingBasis.PAYMENT},
            {2, NZGSTAccountingBasis.CASH}
        };

        protected Dictionary<int, DateTime> GetReportingPeriods()
        {
            var dateTimes = new Dictionary<int, DateTime>();
            var currYear = UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
            var lastMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;
            //Start from the first day of the last fiscal month of the previous year
            var lastYearDate = DateUtility.GetFirstDayOfThisMonth(DateUtility.GetEndOfFinancialYearDay(currYear, lastMonth).AddYears(-1));
            //Generate monthEnd list, last 24 months
            for (var i = 1; i <= 24; i++)
            {
                // Key i - 1 gets the month end i months after lastYearDate, so period 0 is the
                // month end one month after it and period 23 the month end 24 months after it.
                var nextMonthDate = lastYearDate.AddMonths(i);
                dateTimes.Add(i - 1, DateUtility.GetMonthEnd(nextMonthDate, false));
            }
            return dateTimes;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _ta.Dispose();
            }
        }
    }
}
