/*
 * Migrates a legacy company data file, or checks an existing database, into a list of upgrade
 * steps and then runs those steps in order. The call order is: construct, call one of the
 * initialise methods, call Upgrade, then Dispose. Initialising finds the source version and
 * validates the source. A legacy file below major version 13 is first converted into a temporary
 * copy by an external upgrader executable, and that copy is then checked by an external verifier
 * executable. Progress reaches callers through the OnStatusChanged event. Other public methods
 * open the legacy file directly to read users, passwords, product code, serial number and company
 * name.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Upgrader;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Cryptography;
using VALNEVIK.Huxley.Utilities.FileSystem;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.Utilities.Win32;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.UpgradeUtility
{
	/// <summary>
	/// Holds the step list and legacy helper in disposable handles, so the same instance must carry
	/// the initialise call, the Upgrade call and Dispose.
	/// </summary>
	public sealed class UpgradeUtility: IUpgradeUtility, IDisposable
	{

		#region Fields


		/// <summary>
		/// Table selector passed to PrmTableDataAccessor to read the company record rows.
		/// </summary>
		const short Company_Rec_Type = 2;

		/// <summary>
		/// Column keys into legacy user rows; the bracket suffix is part of the key text that rows
		/// are indexed by.
		/// </summary>
		const string Field_User_Name = "userName[26]";
		const string Field_Record_Id = "recordID";

		/// <summary>
		/// Legacy files whose major version is below this value go through the external upgrader
		/// before migration.
		/// </summary>
		const short VALID_PREM_VER = 13;
		/// <summary>
		/// Matched exactly against IRepositoryDetails.MajorVersion for non-legacy sources; any
		/// other text makes GetVersionAndValidateLicense throw FailedToUpgrade.
		/// </summary>
		const string HUXLEY_VERSION_1 = "V1.0";
		const string HUXLEY_VERSION_2 = "V2.0";

		/// <summary>
		/// Win32 native error codes read from a Win32Exception when launching an external
		/// executable fails; each gets its own message.
		/// </summary>
		const int ERROR_FILE_NOT_FOUND = 2;
		const int ERROR_ACCESS_DENIED = 5;

		IRepositoryDetails _sourceRepository;
		IRepositoryDetails _destRepository;
		/// <summary>
		/// Set only by InitialiseForParallelExecution; it moves the external tools' logs and
		/// outputs beside the source file and hides their console windows.
		/// </summary>
		bool _parallelExecutionModeEnabled = false;
		private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Product version and feature mask are passed unchanged to the legacy helper that builds
		/// the step list.
		/// </summary>
		readonly Version _productVersion;
		readonly int _featureSetMask;
		readonly bool _allowMulticurrencyMigration;

		#endregion //Fields


		#region Properties

		/// <summary>
		/// Counts only the steps that Upgrade actually runs, so skipped steps do not advance it;
		/// UpgraderOnStatusUpdateEvent stamps this value on every progress event.
		/// </summary>
		int CurrentStepNumber { get; set; }
		/// <summary>
		/// These properties are static, so every instance in the process shares one value and the
		/// last initialise call sets it.
		/// </summary>
		public static string OriginalFilePath { get; set; }
		public static int? VersionMajor { get; set; }
		public static int? VersionMinor { get; set; }
		public static bool PromptMessageBox { get; set; }
		public static bool ExportCreditCardDetail { get; set; }

		#endregion //Properties


		#region Events

		public event UpgraderStatusChangedEventHandler OnStatusChanged;
		public event DatabaseIsOpenedHandler OnDatabaseIsOpened;

		#endregion //Events

		#region Public Methods

		/// <summary>
		/// Type names of steps, matched against step.Step.GetType().Name in Upgrade; null or empty
		/// disables each filter.
		/// </summary>
		public string RunToStep { get; set; }
		public string RunFromStep { get; set; }

		/// <summary>
		/// Both handles are filled during InitiliaseA and emptied in CleanUp.
		/// </summary>
		readonly DisposableHandle<UpgradeVersionHelper> _upgradeHelperHandle = new DisposableHandle<UpgradeVersionHelper>();
		readonly DisposableHandle<UpgradeStepList> _stepListHandle = new DisposableHandle<UpgradeStepList>();

		/// <summary>
		/// Resets the legacy helper's static state first, so state left by an earlier instance does
		/// not carry into this one.
		/// </summary>
		public UpgradeUtility(Version productVersion, int featureSetMask = 0, bool allowMulticurrencyMigration = false)
		{
			_productVersion = productVersion;
			_featureSetMask = featureSetMask;
			_allowMulticurrencyMigration = allowMulticurrencyMigration;
			UpgradeVersionLegacyToV1Helper.ResetState();
		}

		/// <summary>
		/// Stores version and prompt settings in the shared static properties, then always runs the
		/// verifier path by passing performVerifier as true.
		/// </summary>
		public int Initiliase(IRepositoryDetails sourceRepository, IRepositoryDetails destRepository,
			ComplianceRegion licensedRegion, bool overwriteExistingDb, bool exportCreditCardDetail, int versionMajor, int versionMinor, bool promptMessageBox = false)
		{
			VersionMajor = versionMajor;
			VersionMinor = versionMinor;
			PromptMessageBox = promptMessageBox;
			return InitiliaseA(sourceRepository, destRepository, licensedRegion, overwriteExistingDb, true, exportCreditCardDetail);
		}
		/// <summary>
		/// Sets the parallel flag before delegating, and the flag stays set for any later
		/// initialise call on this instance.
		/// </summary>
		public int InitialiseForParallelExecution(IRepositoryDetails sourceRepository, IRepositoryDetails destRepository,
			ComplianceRegion licensedRegion, bool overwriteExistingDb, bool exportCreditCardDetail, int versionMajor, int versionMinor, bool promptMessageBox = false)
		{
			_parallelExecutionModeEnabled = true;
			return this.Initiliase(sourceRepository, destRepository, licensedRegion, overwriteExistingDb, exportCreditCardDetail, versionMajor, versionMinor, promptMessageBox);
		}
		/// <summary>
		/// Returns the number of steps built. Only a legacy source that reaches PremV13 and passes
		/// validation gets steps, so Huxley V1 or V2 sources return the count of an empty list.
		/// </summary>
		public int InitiliaseA(IRepositoryDetails sourceRepository, IRepositoryDetails destRepository,
			ComplianceRegion licensedRegion, bool overwriteExistingDb, bool performVerifier,
			bool exportCreditCardDetail)
		{
			_logger.Debug("New datafile migration: {0}", sourceRepository.Name);
			ExportCreditCardDetail = exportCreditCardDetail;
			// This flag runs backwards: the verifier receives its negation. With performVerifier
			// true the verifier receives false and runs. With false it receives true and is
			// skipped, unless GetVersionAndValidateLicense ran the upgrader and set the flag to
			// true.
			var skipVerifier = performVerifier;
			_sourceRepository = sourceRepository;
			// The destination name is normalised before it is stored, so later steps see the
			// adjusted name instead of the caller's text.
			destRepository.Name = DbCeManager.GetValidDbName(destRepository.Name);
			_destRepository = destRepository;
			// Taken before GetVersionAndValidateLicense, which may repoint _sourceRepository to a
			// temporary upgraded copy.
			OriginalFilePath = GetFullPath(sourceRepository);

			try
			{
				// A fresh list is attached on each call; its count sets the first step number
				// handed to the legacy helper.
				_stepListHandle.Attach(new UpgradeStepList());
				// Passed by ref because the upgrader branch replaces the source location and name
				// with those of the generated copy.
				var version = GetVersionAndValidateLicense(ref _sourceRepository, licensedRegion, ref skipVerifier, _parallelExecutionModeEnabled);
				if (version == SourceRepositoryVersion.PremV13)
				{
					var newfullPath = GetFullPath(_sourceRepository);
					// When the path changed, the source is a temporary upgraded copy and the
					// verifier deletes it on failure; when the path is unchanged the user's
					// original file is never deleted.
					var valid = ValidatePremierDataFile(_sourceRepository, !OriginalFilePath.Equals(newfullPath), !skipVerifier, _parallelExecutionModeEnabled);
					if (valid)
					{
						// The step numbering starts at the current count plus one, so the helper's
						// steps continue after any already in the list.
						_upgradeHelperHandle.Attach(new UpgradeVersionLegacyToV1Helper(_sourceRepository, _stepListHandle.Target.Count + 1, _productVersion, _featureSetMask));
						_upgradeHelperHandle.Target.RunCheck(_sourceRepository);
						_stepListHandle.Target.AddSteps(_upgradeHelperHandle.Target.CreateStepList(_destRepository, overwriteExistingDb));
					}
				}

				// Reset so that a later Upgrade call counts from one.
				CurrentStepNumber = 0;
			}
			catch (HuxleyUpgraderException ex)
			{
				// The legacy helper may hold the source file open, so it is closed before the
				// exception propagates.
				if (_upgradeHelperHandle.Target != null)
				{
					_upgradeHelperHandle.Target.ClosePrmFile();
				}

				throw;
			}
			catch (Exception ex)
			{
				if (_upgradeHelperHandle.Target != null)
				{
					_upgradeHelperHandle.Target.ClosePrmFile();
				}

				// Non-upgrader exceptions are wrapped with the unknown code, keeping the original
				// as inner exception.
				throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderUnknown, ex);
			}

			// Reached only when no exception was thrown.
			return _stepListHandle.Target.Count;
		}

		/// <summary>
		/// Builds a throwaway manager with an empty version and zero mask, used only to delete the
		/// named database.
		/// </summary>
		public static void DeleteDatabase(IRepositoryDetails destRepository)
		{
			var dbCeManager = new DbCeManager(destRepository, true, new Version(), 0);
			dbCeManager.DeleteDatabase();
		}

		/// <summary>
		/// Runs each step in list order: initialise, report, process, close the destination
		/// connection, release. The first failure stops the run, logs a warning and rethrows.
		/// </summary>
		public void Upgrade()
		{
			// A short run stops before the step named RunToStep, so that step itself is not run.
			bool isShortRun = !string.IsNullOrEmpty(RunToStep);
			bool isBeginFromValid = !string.IsNullOrEmpty(RunFromStep);

			// Returns silently when no legacy helper was attached, as happens for non-legacy
			// sources or when validation did not attach one.
			if (_stepListHandle == null || _upgradeHelperHandle.Target == null)
			{
				return;
			}

			UpgraderEventDetails upgraderEventDetails = new UpgraderEventDetails();
			UpgraderStatusChangedEventArgs upgraderStatusChangedEventArgs = new UpgraderStatusChangedEventArgs();

			foreach (UpgradeStepList.UpgradeStepHandle step in _stepListHandle.Target)
			{
				// The RunToStep check comes before the RunFromStep filter, so the stop point
				// applies even to steps that the filter would skip.
				if (isShortRun && step.Step.GetType().Name == RunToStep)
				{
					break;
				}
				// With RunFromStep set, a step runs only when its type name is
				// CompanyTableMigrateStep or equals RunFromStep; all other steps are skipped one
				// by one.
				if (isBeginFromValid)
				{
					if (step.Step.GetType().Name != "CompanyTableMigrateStep" && step.Step.GetType().Name != RunFromStep)
					{
						continue;
					}
				}
				// Example: with RunFromStep set and only CompanyTableMigrateStep and one named
				// step run, the second one reports as step 2, whatever its list position.
				CurrentStepNumber++;

				string stepDescription = step.Step.EventDetails.StepDescription;

				_logger.Debug("Starting: '{0}' ", stepDescription);

				// One details object is reused for every step; only these fields change between
				// steps.
				upgraderEventDetails.CurrentStepNumber = CurrentStepNumber;
				upgraderEventDetails.UpgradeStepType = step.EventDetails.UpgradeStepType;
				upgraderEventDetails.StepDescription = step.EventDetails.StepDescription;
				upgraderEventDetails.IsNewStep = true;

				try
				{
					// InitialiseStep supplies the item total used by progress reporting for this
					// step.
					upgraderEventDetails.TotalStepItems = step.InitialiseStep();

					if (OnStatusChanged != null)
					{
						upgraderStatusChangedEventArgs.UpgraderEventDetails = upgraderEventDetails;
						OnStatusChanged(this, upgraderStatusChangedEventArgs);
						// The per-step progress handler is hooked only when OnStatusChanged
						// already has a subscriber at this point.
						step.OnStatusUpdateEvent += UpgraderOnStatusUpdateEvent;
					}

					_logger.Debug("Initialized: {0}", stepDescription);
					// The destination connection is closed before Release, and also in both catch
					// blocks, so no step leaves it open.
					step.Process();
					step.CloseDestDbCeConnection();
					step.Release();
					_logger.Debug("Completed: '{0}'", stepDescription);
				}
				catch (HuxleyUpgraderException huxEx)
				{
					// Closing the legacy source file and this step's destination connection comes
					// before logging and rethrowing.
					_upgradeHelperHandle.Target.ClosePrmFile();
					step.CloseDestDbCeConnection();
					var msg = huxEx.Message;
					// For the SourceFileIsInUse code only, the warning shows a fixed file-in-use
					// message in place of the exception text.
					if ((int) ExceptionCodes.SourceFileIsInUse == (int) huxEx.ExceptionCode)
					{
						msg =
							"The process cannot access the destination file because it is being used by another process.";
					}
					UpgradeLogging.WarningList.Add(upgraderEventDetails.StepDescription + ": " + msg);
					_logger.Error("Failed: '{0}': {1}", stepDescription, huxEx);
					// Static migration state is cleared on both the failure paths and after a full
					// run.
					MigrateStep.CleanUpStatic();
					throw;
				}
				catch (Exception ex)
				{
					_upgradeHelperHandle.Target.ClosePrmFile();
					step.CloseDestDbCeConnection();
					UpgradeLogging.WarningList.Add(upgraderEventDetails.StepDescription + ": " + ex.Message);
					_logger.Error("Failed: '{0}': {1}", stepDescription, ex);
					MigrateStep.CleanUpStatic();
					throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderUnknown, ex);
				}
			}
			// Also reached when RunToStep ends the loop early.
			MigrateStep.CleanUpStatic();
		}

		/// <summary>
		/// Relays a step's progress to OnStatusChanged, overwriting the step number with the
		/// running count; each call sends a new event args object.
		/// </summary>
		internal void UpgraderOnStatusUpdateEvent(UpgraderEventDetails upgraderEventDetails)
		{
			if (OnStatusChanged != null)
			{
				upgraderEventDetails.CurrentStepNumber = CurrentStepNumber;
				var epGUIUpgraderStatusChangedEventArgs = new UpgraderStatusChangedEventArgs { UpgraderEventDetails = upgraderEventDetails };
				OnStatusChanged(this, epGUIUpgraderStatusChangedEventArgs);
			}
		}

		/// <summary>
		/// Deletes the given file and, when present, the sibling file with the same base name and a
		/// .box extension. Nothing happens for an empty path or a missing file.
		/// </summary>
		public static void DeletePremierTempDataFile(string fullPath)
		{
			if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
			{
				File.Delete(fullPath);

				// The path is built by hand so that a directory already ending in a backslash does
				// not gain a second separator.
				var xdotransFolder = Path.GetDirectoryName(fullPath);
				if (!string.IsNullOrEmpty(xdotransFolder))
				{
					xdotransFolder = !xdotransFolder.EndsWith("\\")
						? xdotransFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fullPath) + ".box"
						: xdotransFolder + Path.GetFileNameWithoutExtension(fullPath) + ".box";
				}
				else
				{
					// With no directory part, the .box file is looked for in the user's Personal
					// folder.
					xdotransFolder = string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
						Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fullPath) + ".box");
				}
				// Deletion of the .box file is skipped when it is absent, so a missing sidecar is
				// not an error.
				if (!string.IsNullOrEmpty(xdotransFolder) && File.Exists(xdotransFolder))
				{
					File.Delete(xdotransFolder);
				}
			}
		}

		#endregion //Public Methods


		#region Public Validation

		/// <summary>
		/// Runs the external verifier on the source file and returns true when its log contains
		/// VERIFY_SUCCESSED. Any failure throws a HuxleyUpgraderException, and when isUpgraded is
		/// set the temporary upgraded copy is deleted first.
		/// </summary>
		static bool ValidatePremierDataFile(IRepositoryDetails sourceRepository, bool isUpgraded, bool skipVerifier, bool parallelExecutionModeEnabled)
		{
			// The parameter arrives already negated by InitiliaseA; true here means no
			// verification.
			if (skipVerifier) return true;

			var fullPath = GetFullPath(sourceRepository);

			if (!File.Exists(fullPath))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			string targetDir = null;
			try
			{
				// The verifier log goes in the temp folder, or in the Personal folder when no temp
				// path is returned.
				var xdotransFolder = Path.GetTempPath();

				var verifyLog = !string.IsNullOrEmpty(xdotransFolder)
					? xdotransFolder.EndsWith("\\")
					  ? xdotransFolder + "VerifyData.log"
					  : xdotransFolder + Path.DirectorySeparatorChar + "VerifyData.log"
					: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
						Path.DirectorySeparatorChar + "VerifyData.log");
				// An old log is removed first so that a stale success line cannot pass a new run.
				if (File.Exists(verifyLog))
				{
					DeletePremierTempDataFile(verifyLog);
				}

				// The tools are located relative to this assembly's folder, under Upgrader and a
				// subfolder named after the file's compliance region.
				var currentFolder = Path.GetDirectoryName(DirectoryUtils.GetPathFromUri(Assembly.GetExecutingAssembly().CodeBase));
				currentFolder = !string.IsNullOrEmpty(currentFolder)
					? currentFolder.EndsWith("\\") ? currentFolder : currentFolder + Path.DirectorySeparatorChar
					: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
						Path.DirectorySeparatorChar);

				var region = GetComplianceRegion(fullPath);

				// Example: an assembly folder of C:\App\ and a region value named R give a working
				// directory of C:\App\Upgrader\R.
				targetDir = $"{currentFolder}Upgrader\\{region}";

				// The whole argument string, path and log directory together, is wrapped in one
				// pair of quotes below.
				var arguments = $"{fullPath} /logdir[{xdotransFolder}]";
				var processstartinfo = new ProcessStartInfo
				{
					WorkingDirectory = targetDir,
					FileName = "Verify.exe",
					Arguments = "\"" + arguments + "\"",
					CreateNoWindow = false
				};
				// Parallel mode writes the log beside the data file, so the log read after the run
				// is the one for this file and not a shared temp log.
				if (parallelExecutionModeEnabled)
				{
					xdotransFolder = Path.GetDirectoryName(fullPath);
					arguments = $"{fullPath} /logdir[{xdotransFolder}]";
					verifyLog = Path.Combine(xdotransFolder, "VerifyData.log");
					if (File.Exists(verifyLog))
					{
						File.Delete(verifyLog);
					}

					processstartinfo = new ProcessStartInfo
					{
						WorkingDirectory = targetDir,
						FileName = "Verify.exe",
						Arguments = "\"" + arguments + "\"",
						CreateNoWindow = true
					};
				}

				// Blocks until the verifier exits; the log is read only after that.
				using (var newProcess = Win32Wrapper.LaunchExecutable(processstartinfo))
				{
					newProcess.WaitForExit();
				}
				// A missing log counts as empty content, which becomes a launch-failure message.
				var content = File.Exists(verifyLog) ? File.ReadAllText(verifyLog) : string.Empty;
				if (!content.Contains("VERIFY_SUCCESSED") || string.IsNullOrEmpty(content))
				{
					// Only a generated copy is deleted; with isUpgraded false the user's file
					// stays untouched.
					if (isUpgraded)
					{
						DeletePremierTempDataFile(fullPath);
					}
					if (string.IsNullOrEmpty(content))
					{
						content = "Unable to launch Verify.exe, the file is either corrupted or some of the necessary linked library are missing.";
					}
					throw new HuxleyUpgraderException(ExceptionCodes.FailedVerify, content);
				}
			}
			catch (Win32Exception w32Ex)
			{
				if (isUpgraded)
				{
					DeletePremierTempDataFile(fullPath);
				}
				// File-not-found includes the working directory in the message, or NULL if the
				// failure happened before it was set.
				switch (w32Ex.NativeErrorCode)
				{
					case ERROR_FILE_NOT_FOUND:
						throw new HuxleyUpgraderException(ExceptionCodes.FailedLaunchUpgradeUtility,
							$"{w32Ex.Message}. Check the path to Verify.exe. [targetDir = {targetDir ?? "NULL"}]");

					case ERROR_ACCESS_DENIED:
						throw new HuxleyUpgraderException(ExceptionCodes.FailedLaunchUpgradeUtility, w32Ex.Message + ". You do not have permission to access Verify.exe.");

					default:
						throw new HuxleyUpgraderException(ExceptionCodes.FailedLaunchUpgradeUtility, w32Ex.Message);
				}
			}
			catch (HuxleyUpgraderException ex)
			{
				// The verification failure thrown in the try block lands here, deletes the copy
				// and propagates unchanged.
				if (isUpgraded)
				{
					DeletePremierTempDataFile(fullPath);
				}

				throw;
			}
			catch (Exception ex)
			{
				if (isUpgraded)
				{
					DeletePremierTempDataFile(fullPath);
				}

				// Other exceptions become FailedVerify carrying only the message text.
				throw new HuxleyUpgraderException(ExceptionCodes.FailedVerify, ex.Message);
			}

			return true;
		}

		/// <summary>
		/// Opens the file only to read the compliance region from its version header, which chooses
		/// the tool subfolder.
		/// </summary>
		static ComplianceRegion GetComplianceRegion(string absolutePath)
		{
			ComplianceRegion region = 0;
			using (var srcFile = OpenSuperFile(absolutePath))
			{
				region = (ComplianceRegion)srcFile.FileVersion.ComplianceRegion;
				srcFile.Close();
			}

			return region;
		}

		/// <summary>
		/// Classifies the source. A legacy file must exist and be writable, and below major version
		/// 13 it is first converted to a temporary copy and the repository is repointed to it. A
		/// non-legacy source must be an existing database with a known version string.
		/// </summary>
		static SourceRepositoryVersion GetVersionAndValidateLicense(ref IRepositoryDetails sourceRepository,
			ComplianceRegion licensedRegion, ref bool allowVerifier, bool parallelExecutionModeEnabled)
		{
			SourceRepositoryVersion version;

			// Every legacy source that passes these checks, upgraded or not, ends as PremV13.
			if (sourceRepository.IsLegacyRepository)
			{
				var fullPath = GetFullPath(sourceRepository);

				if (!File.Exists(fullPath))
				{
					throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
				}
				// Read-only files are refused before any opening.
				if ((File.GetAttributes(fullPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate,
						"File selected is READONLY and cannot be migrated.");
				}

				using (var srcFile = OpenSuperFile(fullPath))
				{
					// The source is closed before the external upgrader runs, since that tool
					// reads the same file.
					if (srcFile.FileVersion.MajorVersion < VALID_PREM_VER)
					{
						srcFile.Close();

						//need to upgrade first

						var sourceData = string.Empty;

						try
						{
							#region Run Premier Upgrader

							var currentFolder = Path.GetDirectoryName(DirectoryUtils.GetPathFromUri(Assembly.GetExecutingAssembly().CodeBase));
							currentFolder = !string.IsNullOrEmpty(currentFolder)
								? currentFolder.EndsWith("\\") ? currentFolder : currentFolder + Path.DirectorySeparatorChar
								: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
									Path.DirectorySeparatorChar);

							var xdotransFolder = Path.GetTempPath();

							// A random base name with a .myo extension gives a fresh temporary
							// output path for each run.
							var random = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
							var assistedDataPath = !string.IsNullOrEmpty(xdotransFolder)
								? xdotransFolder.EndsWith("\\")
								  ? xdotransFolder + random + ".myo"
								  : xdotransFolder + Path.DirectorySeparatorChar + random + ".myo"
								: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
									Path.DirectorySeparatorChar + random + ".myo");

							// Deletes any file already at that path, together with its .box
							// sidecar.
							if (File.Exists(assistedDataPath))
							{
								DeletePremierTempDataFile(assistedDataPath);
							}
							xdotransFolder = Path.GetTempPath();

							xdotransFolder = !string.IsNullOrEmpty(xdotransFolder)
								? xdotransFolder.EndsWith("\\") ? xdotransFolder : xdotransFolder + Path.DirectorySeparatorChar
								: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
									Path.DirectorySeparatorChar);

							// The upgrader log gets the same delete-before-run treatment as the
							// verifier log.
							var UpgraderLog = xdotransFolder + "UpgraderData.log";

							if (File.Exists(UpgraderLog))
							{
								DeletePremierTempDataFile(UpgraderLog);
							}

							// Parallel mode puts the output copy beside the source, keeping the
							// random file name.
							if (parallelExecutionModeEnabled)
							{
								assistedDataPath = Path.Combine(Path.GetDirectoryName(fullPath), Path.GetFileName(assistedDataPath));
							}

							sourceData = $"{assistedDataPath}";

							var sourceFolder = Path.GetDirectoryName(fullPath);
							// When the source has a .box sidecar it is copied to match the new
							// output name, so the sidecar follows the upgraded copy.
							var sourceBoxFile = !string.IsNullOrEmpty(sourceFolder)
								? sourceFolder.EndsWith("\\")
								  ? sourceFolder + Path.GetFileNameWithoutExtension(fullPath) + ".box"
								  : sourceFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fullPath) + ".box"
								: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
									Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fullPath) + ".box");

							if (File.Exists(sourceBoxFile))
							{
								var destFolder = Path.GetDirectoryName(sourceData);
								var destBoxFile = !string.IsNullOrEmpty(destFolder)
									? destFolder.EndsWith("\\")
									  ? destFolder + Path.GetFileNameWithoutExtension(sourceData) + ".box"
									  : destFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(sourceData) + ".box"
									: string.Format(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
										Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(sourceData) + ".box");

								// File.Copy without overwrite throws if the target exists; the
								// general catch turns that into FailedToUpgrade and removes the
								// output.
								File.Copy(sourceBoxFile, destBoxFile);//Copy the .BOX as well
							}

							var region = GetComplianceRegion(fullPath);

							// Same tool location rule as the verifier: the assembly folder,
							// Upgrader, then the region name.
							var targetDir = $"{currentFolder}Upgrader\\{region}";

							// Unlike the verifier call, these arguments are not wrapped in quotes.
							var arguments = $"{fullPath} /output {assistedDataPath} /logdir[{xdotransFolder}]";

							var processstartinfo = new ProcessStartInfo
							{
								WorkingDirectory = targetDir,
								FileName = "MYOBPUpg.exe",
								Arguments = arguments,
								CreateNoWindow = false
							};

							if (parallelExecutionModeEnabled)
							{
								xdotransFolder = Path.GetDirectoryName(fullPath);
								arguments = $"{fullPath} /output {assistedDataPath} /logdir[{xdotransFolder}]";
								UpgraderLog = Path.Combine(xdotransFolder, "UpgraderData.log");
								if (File.Exists(UpgraderLog))
								{
									File.Delete(UpgraderLog);
								}

								processstartinfo = new ProcessStartInfo
								{
									WorkingDirectory = targetDir,
									FileName = "MYOBPUpg.exe",
									Arguments = arguments,
									CreateNoWindow = true
								};
							}
							using (var newProcess = Win32Wrapper.LaunchExecutable(processstartinfo))
							{
								newProcess.WaitForExit();
							}

							// Success needs UPGRADE_SUCCESSED in the log; an absent log is treated
							// as a failure to launch.
							var content = File.Exists(UpgraderLog) ? File.ReadAllText(UpgraderLog) : string.Empty;
							if (!content.Contains("UPGRADE_SUCCESSED") || string.IsNullOrEmpty(content))
							{
								// The comparison keeps the original file from being deleted should
								// the output path ever equal it.
								if (!fullPath.Equals(sourceData))
								{
									DeletePremierTempDataFile(sourceData);
								}
								if (string.IsNullOrEmpty(content))
								{
									content = "Unable to launch MYOBPUpg.exe, the file is either corrupted or some of the necessary linked library are missing.";
								}
								throw new HuxleyUpgraderException(ExceptionCodes.FailedToUpgrade, content);
							}

							// Repoints the caller's repository to the upgraded copy, which changes
							// the full path InitiliaseA compares against OriginalFilePath.
							sourceRepository.Location = Path.GetDirectoryName(assistedDataPath);
							sourceRepository.Name = Path.GetFileName(assistedDataPath);
							// Forces the verifier to run on the converted copy even when the
							// caller turned verification off.
							allowVerifier = true;
							#endregion //Run Premier Upgrader
						}
						#region Exception Handling

						catch (Win32Exception w32Ex)
						{
							// Each failure path removes the partial output and its .box sidecar
							// before rethrowing.
							if (!fullPath.Equals(sourceData))
							{
								DeletePremierTempDataFile(sourceData);
							}
							switch (w32Ex.NativeErrorCode)
							{
								case ERROR_FILE_NOT_FOUND:
									throw new HuxleyUpgraderException(ExceptionCodes.FailedLaunchUpgradeUtility, w32Ex.Message + $". Check the path to MYOBPUpg.exe.");

								case ERROR_ACCESS_DENIED:
									throw new HuxleyUpgraderException(ExceptionCodes.FailedLaunchUpgradeUtility, w32Ex.Message + ". You do not have permission to access MYOBPUpg.exe.");

								default:
									throw new HuxleyUpgraderException(ExceptionCodes.FailedLaunchUpgradeUtility, w32Ex.Message);
							}
						}
						catch (HuxleyUpgraderException ex)
						{
							if (!fullPath.Equals(sourceData))
							{
								DeletePremierTempDataFile(sourceData);
							}

							throw;
						}
						catch (Exception ex)
						{
							if (!fullPath.Equals(sourceData))
							{
								DeletePremierTempDataFile(sourceData);
							}

							throw new HuxleyUpgraderException(ExceptionCodes.FailedToUpgrade, ex.Message);
						}

						#endregion //Exception Handling
					}
					else
					{
						srcFile.Close();
					}
					// Both branches end here, so the caller cannot tell from the result whether an
					// upgrade happened; it compares paths.
					version = SourceRepositoryVersion.PremV13;
				}
			}
			else
			{
				// Databases are located by combining Location and Name with Path.Combine, unlike
				// GetFullPath.
				if (DbCeManager.DatabaseExists(Path.Combine(sourceRepository.Location, sourceRepository.Name)))
				{
					// The match is exact and case-sensitive text, so V1.0 and V2.0 are the only
					// versions accepted.
					switch (sourceRepository.MajorVersion)
					{
						case HUXLEY_VERSION_1:
							version = SourceRepositoryVersion.HuxleyV1;
							break;

						case HUXLEY_VERSION_2:
							version = SourceRepositoryVersion.HuxleyV2;
							break;

						default:
							throw new HuxleyUpgraderException(ExceptionCodes.FailedToUpgrade);
					}
				}
				else
				{
					throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
				}
			}
			return version;
		}

		#endregion //Private Validation


		#region Public Premier Methods

		/// <summary>
		/// Checks a user's password against the legacy file at the repository's path; the
		/// repository must not be null.
		/// </summary>
		public bool MYOLoginVerifier(IRepositoryDetails sourceRepository, string userId, SecureString enteredPassword)
		{
			if (sourceRepository == null)
			{
				throw new ArgumentNullException(nameof(sourceRepository));
			}

			return VerifyPremierPassword(GetFullPath(sourceRepository), userId, enteredPassword);
		}

		#endregion //Public Premier Methods


		#region Private Utility Methods

		/// <summary>
		/// Example: major 7 and minor 5 give 705, the lowest value that counts, so those files use
		/// the per-user hash check.
		/// </summary>
		static bool IsAlmond(ISuperFile superFile)
		{
			return GetPrmMajorMinorVersion(superFile) >= 705;
		}

		/// <summary>
		/// Packs versions as major times 100 plus minor; major 1 minor 95 gives 195.
		/// </summary>
		static int GetPrmMajorMinorVersion(ISuperFile superFile)
		{
			return superFile.FileVersion.MajorVersion * 100 + superFile.FileVersion.MinorVersion;
		}

		/// <summary>
		/// Opens the writable legacy file and picks one user from its user table. If no user
		/// qualifies, both outputs come back null.
		/// </summary>
		public void GetCurrentUserDetails(IRepositoryDetails sourceRepository, out string userName, out int? userId)
		{
			var fullPath = GetFullPath(sourceRepository);

			if (!File.Exists(fullPath))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			if ((File.GetAttributes(fullPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate,
					"File selected is READONLY and cannot be migrated.");
			}

			using (var srcFile = OpenSuperFile(fullPath))
			{
				using (var userPrm = new PrmTableDataAccessor(eFileID.DummyFile, srcFile, DataFileTable.User))
				{
					GetCurrentUserDetails(userPrm, out userName, out userId);
				}

				srcFile.Close();
			}
		}

		/// <summary>
		/// Chooses a user in order: a row named Administrator, else a row named User Name, else the
		/// first row with record id above zero. Names are compared exactly after byte-to-string
		/// conversion.
		/// </summary>
		void GetCurrentUserDetails(PrmTableDataAccessor userPrm, out string userName, out int? userId)
		{
			userName = null;
			userId = null;

			// The helper returns a lazy query, and only ids above zero count, so a matching name
			// with id zero is ignored.
			Func<string, IEnumerable<int>> GetUserId = (_userName) =>
			{
				return userPrm.DataRows
					.Where((_user) => PrmDataUtility.ByteArrayToString((byte[])_user[Field_User_Name]) == _userName)
					.Select((_user) => (int)_user[Field_Record_Id])
					.Where((_userId) => _userId > 0);
			};

			//Here we try to get real user as Administrator
			var administratorPrmIds = GetUserId("Administrator");

			// Any() and First() each run the query over DataRows; the id is the first match in row
			// order.
			if (administratorPrmIds.Any())
			{
				userName = "Administrator";
				userId = administratorPrmIds.First();
			}
			else
			{
				//1st try, to get the default user name
				var defaultPrmIds = GetUserId("User Name");
				if (defaultPrmIds.Any())
				{
					userName = "User Name";
					userId = defaultPrmIds.First();
				}
				else
				{
					//2nd try, to get the first user that has user ID > 0
					var firstUser = userPrm.DataRows.FirstOrDefault((_user) => (int)_user[Field_Record_Id] > 0);

					// An empty table, or one with only non-positive ids, leaves both outputs null.
					if (firstUser == null)
					{
						return;
					}

					userName = PrmDataUtility.ByteArrayToString((byte[])firstUser[Field_User_Name]);
					userId = (int)firstUser[Field_Record_Id];
				}
			}
		}

		/// <summary>
		/// Joins with the platform separator and nothing more, so a Location ending in a separator
		/// gets a doubled one.
		/// </summary>
		static string GetFullPath(IRepositoryDetails sourceRepository)
		{
			return sourceRepository.Location + Path.DirectorySeparatorChar + sourceRepository.Name;
		}

		/// <summary>
		/// Returns whether the password unlocks the file; the check differs between newer files and
		/// older files. Wrong passwords give false, while missing, read-only or unreadable files
		/// throw.
		/// </summary>
		static bool VerifyPremierPassword(string fullPath, string userName, SecureString password)
		{
			try
			{
				if (!File.Exists(fullPath))
				{
					throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
				}

				if ((File.GetAttributes(fullPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate, "File selected is READONLY and cannot be migrated.");
				}

				using (var srcFile = OpenSuperFile(fullPath))
				{
					var canLogin = true;

					// Newer files store a hash per user; older files hold one password in the
					// system information record.
					if (IsAlmond(srcFile))
					{
						using (var userPrm = new PrmTableDataAccessor(eFileID.DummyFile, srcFile, DataFileTable.User))
						{
							// True when any row with the given name has a stored hash matching the
							// built password text; with no row of that name the result is false.
							canLogin = userPrm.DataRows
								.Where((user) => PrmDataUtility.ByteArrayToString((byte[])user[Field_User_Name]) == userName)
								.Select((user) => new
								{
									RecordId = (int)user[Field_Record_Id],
									UserSince = (DateTime?)user["userSince"],
									PasswordInfo = (byte[])user["passInfo[16]"]
								})
								.Any((x) => CryptographyHelper.VerifyMd5Hash(GetPasswordText(x.RecordId, password, x.UserSince), x.PasswordInfo));
						}
					}
					else
					{
						// The older layout reads the password from a system table record instead
						// of the user table.
						using (var sysPrm = new PrmTableDataAccessor(eFileID.DummyFile, srcFile, DataFileTable.SystemInformation))
						{
							var user = sysPrm.DataRows.FirstOrDefault();
							// With no system record there is nothing to check against, so login is
							// allowed.
							if (user == null)
							{
								canLogin = true;
							}
							else
							{
								var passInfo = (byte[])user["customInfo[600]"];
								var length = passInfo.Length;
								var newArray = new byte[length];
								// The password bytes start at index 4 for packed versions below
								// 200 and at index 56 otherwise; example: version 195 starts at 4.
								int offset = 200 > GetPrmMajorMinorVersion(srcFile) ? 4 : 56;
								int j = 0;
								// Copies bytes until the first zero byte or the end of the array;
								// j ends up as the copied length.
								while (offset < length)
								{
									if (((char)passInfo[offset]).Equals('\0'))
									{
										break;
									}

									newArray[j] = passInfo[offset];
									offset++;
									j++;
								}

								var key = new int[] { 0, 0, 0, 0 };

								// Each copied byte is adjusted by the key entry at its position
								// modulo 4.
								for (int i = 0; i < j; i++)
								{
									var t = newArray[i];
									t -= (byte)key[i % 4];
									newArray[i] = (byte)t;
								}

								// The rest of newArray is still zero, which the string conversion
								// receives along with the copied bytes.
								var sysPass = PrmDataUtility.ByteArrayToString(newArray);
								var enterPass = ConvertToUnsecureString(password);
								// The entered password is upper-cased before the exact comparison,
								// while the stored text is used as read.
								enterPass = enterPass.ToUpper();
								canLogin = sysPass.Equals(enterPass);
							}
						}
					}

					srcFile.Close();

					return canLogin;
				}
			}
			catch (HuxleyUpgraderException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderUnknown, ex);
			}
		}

		/// <summary>
		/// Creates and opens the legacy file, turning an ApplicationException from the reader into
		/// PRMReaderOpenSuperFileFailed. Callers dispose the result through using.
		/// </summary>
		static ISuperFile OpenSuperFile(string fullPath)
		{
			try
			{
				var superFile = CSuperFile.CreateSuperFile(fullPath);
				superFile.Open();
				return superFile;
			}
			catch (ApplicationException aEx)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.PRMReaderOpenSuperFileFailed, aEx);
			}
		}

		/// <summary>
		/// Builds the text that is hashed: upper-cased password, then record id, then the Julian
		/// form of the user-since date or of today when it has none. Example: password abc with id
		/// 3 starts as ABC3.
		/// </summary>
		static string GetPasswordText(int recordId, SecureString password, DateTime? userSince)
		{
			var setDate = userSince.HasValue ? userSince.Value : DateUtility.TodayForServices();
			return ConvertToUnsecureString(password).ToUpper() + recordId + JulianDateConverter.ToJulian(setDate);
		}

		/// <summary>
		/// Copies the secure string into unmanaged memory, reads it back as a managed string, and
		/// zeroes and frees the buffer in finally, even when reading fails. A null input throws.
		/// </summary>
		static string ConvertToUnsecureString(SecureString securePassword)
		{
			if (securePassword == null)
			{
				throw new HuxleyApplicationException(ExceptionCodes.NoParamCode);
			}

			IntPtr unmanagedString = IntPtr.Zero;

			try
			{
				unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
				return Marshal.PtrToStringUni(unmanagedString);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
			}
		}

  #endregion //Private Utility Methods
  /// <summary>
  /// Convenience overload that discards the file feature result.
  /// </summary>
  public VALNEVIK.Huxley.API.Configuration.ProductCode GetProductCode(string fullFileName, out bool highLevelFeaturesUsed)
  {
   VALNEVIK.Huxley.API.Enums.UpgradeFileFeatures filefeature;
   return GetProductCode(fullFileName, out highLevelFeaturesUsed, out filefeature);
  }

  /// <summary>
  /// Reports the product code from the company record, or Advanced with highLevelFeaturesUsed true
  /// when enterprise or (unless allowed) multi-currency features are found. Missing, read-only or
  /// record-less files throw.
  /// </summary>
  public ProductCode GetProductCode(string fullFileName, out bool highLevelFeaturesUsed, out VALNEVIK.Huxley.API.Enums.UpgradeFileFeatures filefeature)
		{
			var productCode = default(ProductCode);

			highLevelFeaturesUsed = false;

			if (!File.Exists(fullFileName))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			if ((File.GetAttributes(fullFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate, "File selected is READONLY and cannot be migrated.");
			}

			using (var srcFile = OpenSuperFile(fullFileName))
			{
				using (var coyPrm =
					new PrmTableDataAccessor(eFileID.DummyFile, srcFile, Company_Rec_Type))
				{
					var company = coyPrm.DataRows.FirstOrDefault();
					if (company == null)
					{
						throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
					}

					//Currently VALNEVIK Advanced and Accountants can't be migrated to v13, so they must be blocked - even in GetProductCode mode
					if (IsEnterpriseProduct(srcFile, company))
					{
						// Enterprise is tested first, so a file with both features reports
						// Enterprise.
						highLevelFeaturesUsed = true;
						filefeature = UpgradeFileFeatures.Enterprise;
						return ProductCode.Advanced;
					}

					//Currently VALNEVIK Accountants (multi-currency) can't be migrated to v13, so they must be blocked - even in GetProductCode mode
					if (!_allowMulticurrencyMigration && IsMultiCurrencyProduct(srcFile))
					{
						// Skipped entirely when the constructor allowed multi-currency migration,
						// so such files fall through to the normal path.
						highLevelFeaturesUsed = true;
						filefeature = UpgradeFileFeatures.MultiCurrency;
						return ProductCode.Advanced;
					}

					//Don't want this to error while getting the product code
					//This function will get used if complete validation fails
					try
					{
						// An empty serial number leaves productCode at its default value.
						var serialNumber = PrmDataUtility.ByteArrayToString((byte[])company["serialNumber[14]"]);
						if (!string.IsNullOrEmpty(serialNumber))
						{
							// Only RegInfoInvalidSN is absorbed, leaving the default code; other
							// upgrader exceptions propagate.
							productCode = (ProductCode)RegInfo.GetProductCode((byte[])company["regInfo[14]"], serialNumber);
						}
					}
					catch (HuxleyUpgraderException huEx)
					{
						//Can't get product code as data is corrupt
						if ((int)huEx.ExceptionCode == (int)ExceptionCodes.RegInfoInvalidSN)
						{
							//Nothing really special here, just want to handle this feature as not an exception
						}
						else
						{
							throw;
						}
					}
				}

				srcFile.Close();
			}
			//All normal files can be collapsed onto proper single databases (file type 0)
			filefeature = UpgradeFileFeatures.Normal;
			// Files that are neither enterprise nor blocked multi-currency report Normal.
			return productCode;
		}

		/// <summary>
		/// Returns the company serial number as text. Unlike GetProductCode, a missing company
		/// record throws PRMReaderMissingCompanyRecord.
		/// </summary>
		public string GetSerialNumber(string fullFileName)
		{
			if (!File.Exists(fullFileName))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			if ((File.GetAttributes(fullFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate, "File selected is READONLY and cannot read Serial Number.");
			}

			var serialNumber = string.Empty;

			using (var srcFile = OpenSuperFile(fullFileName))
			{
				using (var coyPrm =
					new PrmTableDataAccessor(eFileID.DummyFile, srcFile, Company_Rec_Type))
				{
					var company = coyPrm.DataRows.FirstOrDefault();
					if (company == null)
					{
						throw new HuxleyUpgraderException(ExceptionCodes.PRMReaderMissingCompanyRecord, "Missing Company record");
					}

					serialNumber = PrmDataUtility.ByteArrayToString((byte[])company["serialNumber[14]"]);
				}
			}

			return serialNumber;
		}

		/// <summary>
		/// Reads the company name field from the first company record, under the same file checks
		/// as GetSerialNumber.
		/// </summary>
		public string GetCompanyName(string fullFileName)
		{
			if (!File.Exists(fullFileName))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			if ((File.GetAttributes(fullFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate, "File selected is READONLY and cannot read Serial Number.");
			}

			var companyName = string.Empty;

			using (var srcFile = OpenSuperFile(fullFileName))
			{
				using (var coyPrm =
					new PrmTableDataAccessor(eFileID.DummyFile, srcFile, Company_Rec_Type))
				{
					var company = coyPrm.DataRows.FirstOrDefault();
					if (company == null)
					{
						throw new HuxleyUpgraderException(ExceptionCodes.PRMReaderMissingCompanyRecord, "Missing Company record");
					}

					companyName = PrmDataUtility.ByteArrayToString((byte[])company["compName[42]"]);
				}
			}

			return companyName;
		}

		/// <summary>
		/// Returns the data file id derived from registration info, or 0 when the serial is empty,
		/// the info is not 14 bytes long, or the serial is reported invalid.
		/// </summary>
		public int GetCdfid(string fullFileName)
		{
			byte cdfid = 0;

			if (!File.Exists(fullFileName))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			if ((File.GetAttributes(fullFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate, "File selected is READONLY and cannot be migrated.");
			}

			using (var srcFile = OpenSuperFile(fullFileName))
			{
				using (var coyPrm =
					new PrmTableDataAccessor(eFileID.DummyFile, srcFile, Company_Rec_Type))
				{
					var company = coyPrm.DataRows.FirstOrDefault();
					if (company == null)
					{
						throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
					}

					//don't want this to error while getting the product code
					//this function will get used if complete validation fails
					try
					{
						var serialNumber = PrmDataUtility.ByteArrayToString((byte[])company["serialNumber[14]"]);
						if (!string.IsNullOrEmpty(serialNumber))
						{
							var regInfo = (byte[])company["regInfo[14]"];
							// The 14-byte length matches the field's declared size; shorter or
							// longer values are skipped and 0 is returned.
							if (!string.IsNullOrEmpty(serialNumber) && regInfo.Length == 14)
							{
								cdfid = RegInfo.GetDataFileId(regInfo, serialNumber);
							}
						}
					}
					catch (HuxleyUpgraderException huEx)
					{
						//can't get product code as data is corrupt
						if ((int)huEx.ExceptionCode == (int)ExceptionCodes.RegInfoInvalidSN)
						{
							//nothing really special here, just want to handle this feature as not an exception
						}
						else
						{
							throw;
						}
					}
				}

				srcFile.Close();
			}

			return cdfid;
		}

		#region Private Checks

		/// <summary>
		/// Reads bit index 2 of the CoPref5 bit set on the company row; the superFile parameter is
		/// not used.
		/// </summary>
		static bool IsEnterpriseProduct(ISuperFile superFile, PrmDataRow companyDataRow)
		{
			return ((BitArray)companyDataRow["CoPref5"])[2];
		}

		/// <summary>
		/// More than one location record counts as true; any exception while reading gives false.
		/// </summary>
		static bool IsMultiLocationProduct(ISuperFile superFile)
		{
			try
			{
				using (var locationPrm = new PrmTableDataAccessor(eFileID.Location, superFile))
				{
					return locationPrm.GetRecordCount() > 1;
				}
			}
			catch (Exception)
			{
				//doesn't really matter if it fails, means we are on Accounants
			}

			return false;
		}

		/// <summary>
		/// Any currency record counts as true; if the table cannot be read the exception is
		/// swallowed and the result is false.
		/// </summary>
		static bool IsMultiCurrencyProduct(ISuperFile superFile)
		{
			try
			{
				using (var currencyPrm = new PrmTableDataAccessor(eFileID.Currency, superFile))
				{
					return currencyPrm.GetRecordCount() > 0;
				}
			}
			catch (Exception)
			{
				//doesn't really matter if it fails, means we are on Accounants
			}

			return false;
		}

		/// <summary>
		/// Public form of the check that opens the file itself, after the same exists and read-only
		/// checks as the other readers.
		/// </summary>
		public bool IsMultiCurrencyProduct(string fullFileName)
		{
			if (!File.Exists(fullFileName))
			{
				throw new HuxleyUpgraderException(ExceptionCodes.InvalidSourcePremierFile);
			}

			if ((File.GetAttributes(fullFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.ReadOnlyFileNoMigrate, "File selected is READONLY and cannot be migrated.");
			}

			using (var srcFile = OpenSuperFile(fullFileName))
			{
				return IsMultiCurrencyProduct(srcFile);
			}
		}

		#endregion //Private Checks

  #region IDisposable Members

  /// <summary>
  /// Resets the legacy helper's static state before disposing the handles, mirroring the
  /// constructor reset.
  /// </summary>
  public void Dispose()
		{
			UpgradeVersionLegacyToV1Helper.ResetState();
			CleanUp();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the step list before the helper, passing upgrader exceptions through and
		/// wrapping any others as unknown.
		/// </summary>
		private void CleanUp()
		{
			try
			{
                _stepListHandle.Dispose();
                _upgradeHelperHandle.Dispose();
			}
			catch (HuxleyUpgraderException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.HuxleyUpgraderUnknown, ex);
			}
		}

		#endregion //IDisposable Members
	}
}
