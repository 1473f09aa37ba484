namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Globalization;
    using System.Linq;
    using API.Upgrader;

    /// <summary>
    /// Upgrade step for populating ItemRegister table
    /// </summary>
    internal class ItemRegisterPostMigrateStep : UpgradeStep
    {
        private DataRow[] dataRows;

        /// <summary>
        /// Creates a new instance of ItemRegisterPostMigrateStep
        /// </summary>
        public ItemRegisterPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Item Register Future transactions";
        }
        #region Overrides
        /// <summary>
        /// Reads the future sale, purchase and cost totals per item and month.
        /// </summary>
        public override int InitialiseStep()
        {
            // The cutoff is the first day of the month after the last fiscal month of the
            // following year, for year 2023 and month 6 that is 2024/07/01.
            var fiscalEnd = new DateTime(
                UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear + 1,
                UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth, 1, 0, 0, 0, DateTimeKind.Unspecified).AddMonths(1);

            // Record type 24 counts as a sale, any other line as a purchase; cost adjustments from
            // cash rows use flag bit 256 to pick the sign.
            string query = string.Format(
                "Select ItemId,Year,Month,Sum(PurchaseUnits)[PurchaseUnits],Sum(PurchaseAmount)[PurchaseAmount],Sum(SoldUnits)[SoldUnits],Sum(SoldAmount)[SoldAmount],Sum(CostOfSales)[CostOfSales] " +
                "from (Select DATEPART(YYYY,E.Date)[Year],DATEPART(MM,E.Date)[Month],ItemRecordId[ItemId],CASE WHEN EL.RecordType = 24 THEN Quantity ELSE 0 END[SoldUnits],CASE WHEN EL.RecordType = 24 THEN TotalAmount ELSE 0 END[SoldAmount],CogsAmount[CostOfSales],CASE WHEN EL.RecordType = 24 THEN 0 ELSE Quantity END[PurchaseUnits],CASE WHEN EL.RecordType = 24 THEN 0 ELSE TotalAmount END[PurchaseAmount] " +
                "from SaleAndPurchase E Join SaleAndPurchaseLine EL on E.RecordId = EL.SaleAndPurchaseRecordId Where EL.ItemRecordId > 0 and E.Status > 1  and E.Date >='{0}' " +
                "Union ALL " +
                "Select DATEPART(YYYY,TransDate)[Year],DATEPART(MM,TransDate)[Month],ItemRecordId[ItemId],0[SoldUnits], 0[SoldAmount],CASE WHEN (C.CF & 256)/256=1 THEN C.Amount ELSE -C.Amount End [CostOfSales],0[PurchaseUnits],0[PurchaseAmount] " +
                "from CashTransaction C Where C.SourceJournal=5 and C.ItemRecordId > 0 and C.NegInvoiceRecordId > 0 and C.TransDate >='{0}') SP Group by SP.ItemId, SP.Year, SP.Month",
                fiscalEnd.ToString(@"yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));

            DataSet ds = this.GetData(this.DestDbCeConnection, query);

            // Grouped rows are kept so ProcessStep can insert exactly what was counted.
            this.dataRows = ds.Tables[0].Select();

            return this.dataRows.Count();
        }

        /// <summary>
        /// Inserts the item register rows.
        /// </summary>
        protected override void ProcessStep()
        {
            this.EventDetails.CurrentStepItemNumber = 0;
            using (SqlCeCommand command = new SqlCeCommand())
            {
                command.Connection = this.DestDbCeConnection;

                foreach (DataRow row in this.dataRows)
                {
                    command.CommandText =
                        "Insert Into ItemRegister (ItemId,Year,Month,PurchaseUnits,PurchaseAmount,SoldUnits,SoldAmount,CostOfSales) Values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                    // Positions follow the SELECT: item, year, month, then the five totals.
                    SetParameters(command, row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7]);
                    command.ExecuteNonQuery();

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

            if (!disposing) { return; }
            this.dataRows = null;
        }

        #endregion Overrides

        /// <summary>
        /// Replaces the command parameters with @p0, @p1, ... holding the given values.
        /// </summary>
        private static void SetParameters(SqlCeCommand command, params object[] values)
        {
            command.Parameters.Clear();
            for (int index = 0; index < values.Length; index++)
            {
                command.Parameters.AddWithValue("@p" + index, values[index]);
            }
        }
    }
}
