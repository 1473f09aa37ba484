/*
 * Extends the migration task contract for sale and purchase rows: CanMigrate tests a row, and
 * MigrateEvent returns a nullable int.
 */
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public interface ISalePurchaseOrderQuoteMigrationTask : UpgradeStepsToV1.IMigrationTask
    {
        bool CanMigrate(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow);
        int? MigrateEvent(SaleAndPurchaseDataSet.SaleAndPurchaseRow purchaseOrderRow);
    }
}
