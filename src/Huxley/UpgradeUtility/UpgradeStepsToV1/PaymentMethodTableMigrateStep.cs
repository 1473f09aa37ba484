using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentMethodDataSetTableAdapters;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Payment Method table migration step
    /// </summary>
    internal class PaymentMethodTableMigrateStep : MigrateStep
    {
        #region Constants and Readonlies

        private readonly PaymentMethodTableAdapter _paymentMethodTableAdapter;
        
        //PRM Column Names
        private const string PAY_TYPE = "paymentType";
        private const string DESC = "textInfo[V]";

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the PaymentMethodTableMigrateStep class.
        /// </summary>
        /// <param name="tableAccessor"></param>
        /// <param name="repositoryDetails"></param>
        /// <param name="stepNumber"></param>
        public PaymentMethodTableMigrateStep(PrmTableDataAccessor tableAccessor,
                                           IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _paymentMethodTableAdapter = new PaymentMethodTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            // Sets the step description for the UI
            EventDetails.StepDescription = "Payment Method Table";
        }

        #endregion

        #region Methods

        protected override void Migrate()
        {
            int count = 0;

            //Get the table name from adapter 
            string dataTable = _paymentMethodTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Identity insert keeps the old record id as the payment method id, so references to
            // it stay valid.
            using (new AutoIdentityInsertEnabler(dataTable, DestDbCeConnection))
            {
                foreach (PrmDataRow row in PrmTableAccessor.DataRows)
                {
                    //get reocrd id
                    int recId = (int)row[REC_ID];

                    //get payment type
                    short type = (short)row[PAY_TYPE];

                    //trim description
                    string descStr = (string)row[DESC];

                    // Insert data into destination database
                    _paymentMethodTableAdapter.Insert(recId, type, descStr.TrimEnd('\0'));
                    // Progress counts every source row, because all rows are inserted.
                    count++;
                    EventDetails.CurrentStepItemNumber = count;
                    UpgraderStatusChanged();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _paymentMethodTableAdapter.Dispose();
            }
        }

        #endregion
    }
}
