// TaxTransactionMigrationTask imports this adapter namespace but names nothing from it.
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.GSTAmountDataSetTableAdapters
{
}
