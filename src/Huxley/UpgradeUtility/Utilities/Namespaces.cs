// Namespaces of the larger program that the files import but take nothing from.
namespace VALNEVIK.Huxley.Utilities.Security { }
namespace VALNEVIK.Huxley.Utilities.Export { }
namespace VALNEVIK.Huxley.Utilities.Logging { }
namespace VALNEVIK.Huxley.VersionIndependent.Utilities.TimeHandler { }
namespace Huxley.Utilities.Upgrade { }
namespace VALNEVIK.Premier.Utilities.Data { }
