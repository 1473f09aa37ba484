// Only a using directive names this DataSet's adapters; nothing of it is called.
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomerPaymentDetailsDataSetTableAdapters
{
}
