namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System.Data.SqlServerCe;
    using API.Upgrader;
    using DataSets;
    using DataSets.CompanySettingsDataSetTableAdapters;
    using DataSets.CurrencyDataSetTableAdapters;
    using DataSets.TermsDatasetTableAdapters;
    using Utilities.General;

    /// <summary>
    /// Upgrader step for removing items that are unused in V1
    /// </summary>
    internal class CleanUpDataPostMigrateStep : UpgradeStep
    {
        /// <summary>
        /// Table adapter to be used to get terms row from the migrated data file.
        /// </summary>
        private readonly TermTableAdapter _termsTableAdapter;

        /// <summary>
        /// Table adapter to be used to get currency row from the migrated data file.
        /// </summary>
        private readonly CurrencyTableAdapter _currencyTableAdapter;

        /// <summary>
        /// Table adapter to be used to get company settings row from the migrated data file.
        /// </summary>
        private readonly CompanySettingsTableAdapter _companySettingsTableAdapter;

        /// <summary>
        ///  Holder of TermsDataSet
        /// </summary>
        private readonly DisposableHandle<TermsDataset.TermDataTable> _termsTableHandle = new DisposableHandle<TermsDataset.TermDataTable>();

        /// <summary>
        ///  Holder of CurrencyDataSet
        /// </summary>
        private readonly DisposableHandle<CurrencyDataSet.CurrencyDataTable> _currencyTableHandle = new DisposableHandle<CurrencyDataSet.CurrencyDataTable>();

        /// <summary>
        ///  Holder of CompanySettingsDataSet
        /// </summary>
        private readonly DisposableHandle<CompanySettingsDataSet.CompanySettingsDataTable> _companySettingsTableHandle = new DisposableHandle<CompanySettingsDataSet.CompanySettingsDataTable>();

        /// <summary>
        ///  Creates a new instace of CleanUpDataPostMigrateStep
        /// </summary>
        public CleanUpDataPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Clean up unwanted data from database";

            this._termsTableAdapter = new TermTableAdapter();
            this._currencyTableAdapter = new CurrencyTableAdapter();
            this._companySettingsTableAdapter = new CompanySettingsTableAdapter();
        }

        /// <summary>
        /// Executed during startup of UpgradeStep
        /// </summary>
        public override int InitialiseStep()
        {
            // Each adapter must get the destination connection before GetData, or it has nothing
            // to read from.
            this._termsTableAdapter.Connection = this.DestDbCeConnection;
            this._termsTableHandle.Attach(this._termsTableAdapter.GetData());

            this._currencyTableAdapter.Connection = this.DestDbCeConnection;
            this._currencyTableHandle.Attach(this._currencyTableAdapter.GetData());

            this._companySettingsTableAdapter.Connection = this.DestDbCeConnection;
            this._companySettingsTableHandle.Attach(this._companySettingsTableAdapter.GetData());

            // The total counts rows of three tables, but ProcessStep advances once per listed term
            // id, so progress can stop short of it.
            return
                this._termsTableHandle.Target.Count +
                this._currencyTableHandle.Target.Count +
                this._companySettingsTableHandle.Target.Count;
        }

        /// <summary>
        /// Executes the upgrade step.
        /// </summary>
        protected override void ProcessStep()
        {
            EventDetails.CurrentStepItemNumber = 0;

            // Only terms listed by the helper are removed; other terms stay.
            foreach (int termsRowId in UpgradeVersionLegacyToV1Helper.TermsDataPremierIds)
            {
                TermsDataset.TermRow termsRow = GetTermsTableRowById(termsRowId);
                // Ids not present in the loaded table are skipped, so missing or already removed
                // terms do not fail the step.
                if (termsRow != null)
                {
                    // The change counter is passed with the id; if the stored counter differs the
                    // delete may affect no row.
                    this._termsTableAdapter.Delete(termsRowId, termsRow.ChangeCtr);
                }

                // Progress moves for every listed id, found or not.
                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// Gets a <see cref="TermsDataset.TermRow"/> by <paramref name="recordId"/> from
        /// the migrated data file.
        /// </summary>
        /// <param name="recordId">
        /// The identifier used to get the <see cref="TermsDataset.TermRow"/>.
        /// </param>
        /// <returns>
        /// <see cref="TermsDataset.TermRow"/> or null if not found.
        /// </returns>
        protected TermsDataset.TermRow GetTermsTableRowById(int recordId)
        {
            return this._termsTableHandle.Target.FindByRecordID(recordId);
        }

        /// <summary>
        /// Gets a <see cref="CurrencyDataSet.CurrencyRow"/> by <paramref name="recordId"/> from
        /// the migrated data file.
        /// </summary>
        /// <param name="recordId">
        /// The identifier used to get the <see cref="CurrencyDataSet.CurrencyRow"/>.
        /// </param>
        /// <returns>
        /// <see cref="CurrencyDataSet.CurrencyRow"/> or null if not found.
        /// </returns>
        protected CurrencyDataSet.CurrencyRow GetCurrencyTableRowById(int recordId)
        {
            return this._currencyTableHandle.Target.FindByRecordID(recordId);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Adapters and handles are released only when disposing is true.
            if (!disposing) { return; }

            this._termsTableAdapter.Dispose();
            this._currencyTableAdapter.Dispose();
            this._companySettingsTableAdapter.Dispose();

            this._termsTableHandle.Dispose();
            this._currencyTableHandle.Dispose();
            this._companySettingsTableHandle.Dispose();
        }
    }
}
