// Namespaces the migration files import; nothing they use from these is missing.
namespace VALNEVIK.Huxley.UpgradeUtility.LegacyConstants { }
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeEventReporting { }
namespace VALNEVIK.Huxley.UpgradeUtility.HuxleyCompatibleProcesses { }
namespace VALNEVIK.HuxleyApplication.DetailsTab { }
namespace VALNEVIK.Huxley.CL.Infrastructure { }
namespace VALNEVIK.Huxley.MigrationTool.Common { }
namespace VALNEVIK.Huxley.Upgrader.Constants { }
namespace PrmReader { }
