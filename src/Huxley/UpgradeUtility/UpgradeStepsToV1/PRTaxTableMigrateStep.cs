/*
 * Copies the legacy payroll tax tables into the destination TaxTable and TaxTableLine tables.
 * Migrate first inserts one TaxTable header per legacy tax table id, all with one effective date.
 * It then reads the legacy-to-new id mapping for that date and inserts each legacy bracket row as
 * a line under its mapped table. The headers must be inserted before the mapping is read, because
 * the mapping is looked up by that same effective date.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	#region

	using System;
	using VALNEVIK.Huxley.API.Upgrader;
	using VALNEVIK.Huxley.MigrationTool.PrmReader;
	using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTableDataSetTableAdapters;
	using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTableLineDataSetTableAdapters;
	using VALNEVIK.Huxley.Utilities;

	#endregion

	/// <summary>
	/// Implementation of <see cref="MigrateStep"/> for Payroll Tax Table
	/// </summary>
	internal class PRTaxTableMigrateStep : MigrateStep
	{
		private readonly ISuperFile _superFile;

		private readonly
			TaxTableTableAdapter _taxTableAdapter;

		private readonly
			TaxTableLineTableAdapter _taxTableLineAdapter;

		public PRTaxTableMigrateStep(
			PrmTableDataAccessor tableAccessor, ISuperFile superFile, IRepositoryDetails repositoryDetails, int stepNumber)
			: base(tableAccessor, repositoryDetails, stepNumber)
		{
			this._superFile = superFile;
			// Both adapters share the step's destination connection and are disposed together in
			// Dispose.
			this._taxTableAdapter = new TaxTableTableAdapter { Connection = this.DestDbCeConnection };
			this._taxTableLineAdapter = new TaxTableLineTableAdapter { Connection = this.DestDbCeConnection };
			EventDetails.StepDescription = ("Payroll Tax Table");
		}

		protected override void Migrate()
		{
			if (UpgradeVersionLegacyToV1Helper.PayrollTaxTable.Equals(false))
				return;

			var count = 0;
			// Falls back to today's date when no revision date was recorded; the headers and the
			// mapping both use this value.
			var effectiveDate = UpgradeVersionLegacyToV1Helper.PayrollTaxRevDate ?? DateUtility.TodayForServices();

			using (var migrationUtility = new TaxTableMigrationUtility(this._superFile, this.DestDbCeConnection))
			{
				foreach (var id in migrationUtility.PremierTaxTableIds)
				{
					var huxleyDescription = migrationUtility.GetHuxleyDescriptionForPremierId(effectiveDate, id);
					this._taxTableAdapter.Insert(huxleyDescription, effectiveDate);
				}

				var premierIdToHuxleyIdMapping = migrationUtility.GetPremierIdToHuxleyIdMapping(effectiveDate);

				foreach (var row in PrmTableAccessor.DataRows)
				{
					var premierId = (short)row["maritalStatus"];
					// The maritalStatus column holds the legacy tax table id used as the mapping
					// key.
					var huxleyId = premierIdToHuxleyIdMapping[premierId];
					var lowEnd = (decimal)row["lowEnd"];
					var highEnd = (decimal)row["highEnd"];
					// A negative upper bound is stored as 0.
					if (highEnd < 0)
					{
						highEnd = 0;
					}
					var taxAmount = (decimal)row["taxAmount"];
					var taxPercent = (decimal)row["taxPercent"];

					this._taxTableLineAdapter.Insert(huxleyId, lowEnd, highEnd, taxAmount, taxPercent);

					count++;
					EventDetails.CurrentStepItemNumber = count;
					UpgraderStatusChanged();
				}
			}
		}

		/// <summary>
		/// Base disposal runs first; the adapters are disposed only on explicit disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				this._taxTableAdapter.Dispose();
				this._taxTableLineAdapter.Dispose();
			}
		}
	}
}
