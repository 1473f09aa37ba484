using System;
using System.Security;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>Migrates a Premier company file into a new company database.</summary>
    public interface IUpgradeUtility
    {
        event UpgraderStatusChangedEventHandler OnStatusChanged;
        event DatabaseIsOpenedHandler OnDatabaseIsOpened;

        /// <summary>Name of the step type to stop before.</summary>
        string RunToStep { get; set; }
        /// <summary>Name of the step type to start from.</summary>
        string RunFromStep { get; set; }

        /// <summary>Checks the source file and builds the step list; returns the number of steps.</summary>
        int Initiliase(IRepositoryDetails sourceRepository, IRepositoryDetails destRepository, ComplianceRegion licensedRegion,
            bool overwriteExistingDb, bool exportCreditCardDetail, int versionMajor, int versionMinor, bool promptMessageBox = false);
        int InitialiseForParallelExecution(IRepositoryDetails sourceRepository, IRepositoryDetails destRepository, ComplianceRegion licensedRegion,
            bool overwriteExistingDb, bool exportCreditCardDetail, int versionMajor, int versionMinor, bool promptMessageBox = false);
        int InitiliaseA(IRepositoryDetails sourceRepository, IRepositoryDetails destRepository, ComplianceRegion licensedRegion,
            bool overwriteExistingDb, bool performVerifier, bool exportCreditCardDetail);
        /// <summary>Runs the steps, reporting progress through OnStatusChanged.</summary>
        void Upgrade();

        bool MYOLoginVerifier(IRepositoryDetails sourceRepository, string userId, SecureString enteredPassword);
        void GetCurrentUserDetails(IRepositoryDetails sourceRepository, out string userName, out int? userId);
        ProductCode GetProductCode(string fullFileName, out bool highLevelFeaturesUsed);
        ProductCode GetProductCode(string fullFileName, out bool highLevelFeaturesUsed, out UpgradeFileFeatures filefeature);
        string GetSerialNumber(string fullFileName);
        string GetCompanyName(string fullFileName);
        int GetCdfid(string fullFileName);
        bool IsMultiCurrencyProduct(string fullFileName);
    }
}
