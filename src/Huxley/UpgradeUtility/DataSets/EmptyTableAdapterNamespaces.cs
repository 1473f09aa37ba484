// DataSets of which the first-commit files only import the table adapter namespace.
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionLinesDataSetTableAdapters
{
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.DiscountDataSetTableAdapters
{
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseBalancesStoredProcDataSetTableAdapters
{
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.VendorCardDataSetTableAdapters
{
}
