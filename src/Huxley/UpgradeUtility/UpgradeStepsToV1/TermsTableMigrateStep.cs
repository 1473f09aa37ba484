/*
 * Copies each legacy terms record into the destination terms table, adjusting the day counts for
 * two finance types. Each record ID is then added to the shared
 * UpgradeVersionLegacyToV1Helper.TermsDataPremierIds list, and progress is reported once per row.
 */
using System.Data.Common;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	internal class TermsTableMigrateStep : MigrateStep
	{
		private readonly DataSets.TermsDatasetTableAdapters.TermTableAdapter _termsTableAdapter;
		private const string TERMS_PERCENT = "termsPercent";
		private const string FINANCE_PERCENT = "financePercent";
		private const string FINANCE_TYPE = "financeType";
		private const string TERMS_DAYS = "termsDays";
		private const string FINANCE_DAYS = "financeDays";
		public TermsTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber) : base(tableAccessor, repositoryDetails, stepNumber)
		{
			_termsTableAdapter = new DataSets.TermsDatasetTableAdapters.TermTableAdapter {Connection = this.DestDbCeConnection};
			EventDetails.StepDescription = "Terms Table";
		}
		protected override void Migrate()
		{
			string destTableName = _termsTableAdapter.Adapter.TableMappings[0].DataSetTable;
			int num = 0;
			using (new AutoIdentityInsertEnabler(destTableName, this.DestDbCeConnection))
			{
				foreach (PrmDataRow row in PrmTableAccessor.DataRows)
				{
					int id = (int)row[REC_ID];
					// Both percentages arrive as decimal and are stored as double.
					double termsPercent = (double)(decimal)row[TERMS_PERCENT];
					double financePercent = (double)(decimal)row[FINANCE_PERCENT];
					short financeType = (short)row[FINANCE_TYPE];
					short termsDays = (short)row[TERMS_DAYS];
					short financeDays = (short)row[FINANCE_DAYS];
                    // For finance types 3 and 5, both day counts go up by one before insertion, so
                    // 30 terms days and 10 finance days are written as 31 and 11. Other types are
                    // copied unchanged.
                    if (financeType == 5 || financeType == 3)
                    {
                        termsDays++;
                        financeDays++;
                    }
					_termsTableAdapter.Insert(id, financeType, termsDays, financeDays, termsPercent, financePercent);
					// An ID is added only after its insert returns, so the shared list holds just
					// the IDs written by this step.
					UpgradeVersionLegacyToV1Helper.TermsDataPremierIds.Add(id);
					num++;
					EventDetails.CurrentStepItemNumber = num;
					UpgraderStatusChanged();
				}
			}
		}
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing) return;
            _termsTableAdapter.Dispose();
        }
    }
}
