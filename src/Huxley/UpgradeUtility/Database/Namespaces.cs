// Namespaces of the larger program that the files import but take nothing from.
namespace VALNEVIK.Huxley.DataAccessLayer { }
namespace VALNEVIK.Huxley.DataAccessLayer.TaxDAL { }
namespace VALNEVIK.Huxley.DataAccess.SQLCE { }
