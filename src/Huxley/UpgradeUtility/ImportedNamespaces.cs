// Namespaces of the larger program that the files import but take nothing from, and the table
// adapter namespaces of DataSets that the first-commit files only import.
namespace VALNEVIK.Huxley.UpgradeUtility.LegacyConstants { }
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeEventReporting { }
namespace VALNEVIK.Huxley.UpgradeUtility.HuxleyCompatibleProcesses { }
namespace VALNEVIK.HuxleyApplication.DetailsTab { }
namespace VALNEVIK.Huxley.CL.Infrastructure { }
namespace VALNEVIK.Huxley.MigrationTool.Common { }
namespace VALNEVIK.Huxley.Upgrader.Constants { }
namespace PrmReader { }
namespace VALNEVIK.Huxley.DataAccessLayer { }
namespace VALNEVIK.Huxley.DataAccessLayer.TaxDAL { }
namespace VALNEVIK.Huxley.DataAccess.SQLCE { }
namespace VALNEVIK.Huxley.Utilities.Security { }
namespace VALNEVIK.Huxley.Utilities.Export { }
namespace VALNEVIK.Huxley.Utilities.Logging { }
namespace VALNEVIK.Huxley.VersionIndependent.Utilities.TimeHandler { }
namespace Huxley.Utilities.Upgrade { }
namespace VALNEVIK.Premier.Utilities.Data { }
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionLinesDataSetTableAdapters { }
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.DiscountDataSetTableAdapters { }
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseBalancesStoredProcDataSetTableAdapters { }
namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.VendorCardDataSetTableAdapters { }
