using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    /// <summary>
    /// Class for writing out the upgrade log and credit card files
    /// </summary>
    public class UpgradeLogging : HuxleyUpgraderException
    {
        /// <summary>
        /// Fixed name of the shared migration log; every upgrade run appends to this one file in
        /// the log directory.
        /// </summary>
        const string LOG_FILE_NAME = "MigrationLog.txt";
        const string CREDIT_CARD_FILE_NAME = "CrdtCrdDetails.txt";

        /// <summary>
        /// Empty means no path yet; the Log* methods resolve it lazily, and GetLogFilePath also
        /// returns empty when the file cannot be created.
        /// </summary>
        private static string _logFile = string.Empty;
        private static string _ccFile = string.Empty;
        /// <summary>
        /// Set only by the error, warning and verification writers, so LogEnabled stays false after
        /// a clean success run.
        /// </summary>
        private static bool _bLog = false;
        /// <summary>
        /// Shared by every writer; each write opens a new appending stream and closes it before
        /// returning true.
        /// </summary>
        private static StreamWriter _sw;

        /// <summary>
        /// Static and shared across instances; the constructor and ResetLog clear both lists, so
        /// warnings from one file do not leak into the next file's log entry.
        /// </summary>
        public static List<string> WarningList = new List<string>();
        public static List<string> CreditCardList = new List<string>();
        public static System.DateTime DateMax = DateTime.MaxValue;
        /// <summary>
        /// Lower bound matching the SQL Server datetime minimum; earlier dates fail
        /// ValidateDateTimeLimit.
        /// </summary>
        public static System.DateTime DateMin = new System.DateTime(1753, 1, 1);

        /// <summary>
        /// Keyed by "precision-scale", e.g. "5-2", so columns sharing a precision and scale share
        /// one computed range.
        /// </summary>
        public static Dictionary<string, DecimalMaxMin> DecimalMaxMinMap;
        /// <summary>
        /// Keyed by "table-column" and holding a "precision-scale" key into DecimalMaxMinMap.
        /// </summary>
        public static Dictionary<string, string> DecimalColumnPrecScaleMap;

        private static string _logDirectory;
        private static string _dataFileDirectory;

        /// <summary>
        /// Initialises logging
        /// </summary>
        /// <param name="logDirectory">Directory to use for log files</param>
        /// <param name="datafileDirectory">data file to use to check for Cc impacted files</param>
        public UpgradeLogging(string logDirectory, string datafileDirectory)
        {
            // Creating new maps here discards ranges cached for an earlier database, because
            // column precision can differ between runs.
            DecimalMaxMinMap = new Dictionary<string, DecimalMaxMin>();
            DecimalColumnPrecScaleMap = new Dictionary<string, string>();
            _logDirectory = logDirectory;
            _dataFileDirectory = datafileDirectory;
             // This creates or truncates MigrationLog.txt immediately, so each new instance starts
             // an empty log.
             _logFile = GetLogFilePath(LOG_FILE_NAME, false);
            _ccFile = string.Empty;            
            _bLog = false;
            WarningList.Clear();
            CreditCardList.Clear();
        }


        /// <summary>
        /// Adds a message to the warning log
        /// </summary>
        /// <param name="format">The string format</param>
        /// <param name="args">The message arguments</param>
        public static void AddWarning(string format, params object[] args)
        {
            // Format errors from String.Format are not caught here and reach the caller.
            WarningList.Add(String.Format(format, args));
        }

        public static void AddDebug(string format, params object[] args)
        {

        }

        /// <summary>
        /// Determine if warning exist
        /// </summary>
        public bool HasWarning
        {
            get { return WarningList.Count > 0; }
        }

        /// <summary>
        /// Returns the number of warnings
        /// </summary>
        public int WarningCount
        {
            get
            {
                return WarningList.Count;
            }
        }

        /// <summary>
        /// Displays warning or warnings depending on number of warning in list
        /// </summary>
        public string WarningString
        {
            get
            {
                // Zero and one both give the singular form.
                if (WarningList.Count < 2)
                    return "warning";
                else
                    return "warnings";
            }
        }

        /// <summary>
        /// Sets /gets the log file path
        /// </summary>
        public string LogFilePath
        {
            get { return _logFile; }
            set { _logFile = value; }
        }

        /// <summary>
        /// Sets /gets the credit card file path
        /// </summary>
        public string CreditCardFilePath
        {
            get
            {
                // With no path set, each read of the property creates or truncates the default
                // card file through GetLogFilePath.
                if (string.IsNullOrEmpty(_ccFile))
                    return GetLogFilePath(CREDIT_CARD_FILE_NAME, true);
                else
                    return _ccFile;
            }
            set { _ccFile = value; }
        }

        /// <summary>
        /// Returns true if logging has been done
        /// </summary>
        public bool LogEnabled 
        {
            get { return _bLog; }
        }

        /// <summary>
        /// This method is called to set the name for the always changing credit card file
        /// </summary>
        /// <param name="dataFileName"></param>
        public void SetCreditCardFilePath(string dataFileName)
        {
            // Prefixing the data file name gives each company its own card file, e.g.
            // "Acme_CrdtCrdDetails.txt".
            string fileName = dataFileName + "_" + CREDIT_CARD_FILE_NAME;
            // GetLogFilePath creates or truncates this file, so any earlier details for the same
            // company are replaced.
            CreditCardFilePath = GetLogFilePath(fileName, true);
        }
        public void SetDataFileDirectory(string dataFileDir)
        {
            _dataFileDirectory = dataFileDir;
        }
        /// <summary>
        /// Clears the array lists for the log and cc files
        /// </summary>
        public void ResetLog()
        {
            _bLog = false;
            WarningList.Clear();
            CreditCardList.Clear();
        }

        /// <summary>
        /// Checks that the log file exsts and if not creats it
        /// Then writes out the details of the exception
        /// </summary> 
        /// <param name="bLogError">Warnings occurred</param>
        /// <param name="scrName">The file we are trying to upgrade</param>
        /// <param name="objException">The exception files</param>
        /// <param name="startTime">the time when the upgrade started</param>
        /// <exception cref="">Nothing</exception>
        /// <returns>Returns true if log write is successful, else false</returns>
        public static bool LogUpgradeError(bool bLogError, string scrName, Exception objException, string startTime)
        {
            // The first write resolves the path, which also truncates the log; after that, only
            // the directory is recreated if the file has gone.
            if (_logFile.Equals(String.Empty))
            {
                // If this fails the path stays empty, and WriteToLog's StreamWriter throws, which
                // its catch turns into false.
                _logFile = GetLogFilePath(LOG_FILE_NAME, false);
            }
            else if (!File.Exists(_logFile) && !ValidateDirectory(_logFile))
            {
                return false;
            }

            bool bval = true;
            // When bLogError is false nothing is written and the call still returns true.
            if (bLogError)
                bval = WriteToLog(scrName, objException, startTime);

            return bval;
        }

        /// <summary>
        /// Checks that the log file exsits and if not creats it
        /// Then writes out the details of the warning (eg no upgreat actions)
        /// </summary> 
        /// <param name="bLogWarn">Warnings occurred</param>
        /// <param name="warnFile">The file we are trying to upgrade</param>
        /// <param name="startTime">the time when the upgrade started</param>
        /// <exception cref="">Nothing</exception>
        /// <returns>Returns true if log write is successful, else false</returns>
        public static bool LogUpgradeWarning(bool bLogWarn, string warnFile, string startTime)
        {
            // Same path resolution as LogUpgradeError; see the notes there.
            if (_logFile.Equals(String.Empty))
            {
                _logFile = GetLogFilePath(LOG_FILE_NAME, false);
            }
            else if (!File.Exists(_logFile) && !ValidateDirectory(_logFile))
            {
                return false;
            }
            
            bool bval = true;
            if (bLogWarn)
                bval = WarningToLog(warnFile, startTime);

            return bval;
        }

        /// <summary>
        /// Checks that the log file exsits and if not creats it
        /// Then writes out the details of the upgrade (eg warnings if present and times taken to upgrade)
        /// </summary> 
        /// <param name="bLogSuccess">Tells whether to log operation</param>
        /// <param name="srcFileName">File which we are trying to upgrade</param>
        /// <param name="startTime">The time we started the upgrade</param>
        /// <exception cref="">Nothing</exception>
        /// <returns>Returns true if log write is successful, else false</returns>
        public bool LogUpgradeSuccess(bool bLogSuccess, string srcFileName, string startTime)
        {
            // Same path resolution as LogUpgradeError; see the notes there.
            if (_logFile.Equals(String.Empty))
            {
                _logFile = GetLogFilePath(LOG_FILE_NAME, false);
            }
            else if (!File.Exists(_logFile) && !ValidateDirectory(_logFile))
            {
                return false;
            }

            bool bval = true;
            if (bLogSuccess)
                bval = LogPass(srcFileName, startTime);
           
            return bval;
        }

        /// <summary>
        /// Checks that the log file exsits and if not creats it
        /// Then writes out the details of the exception
        /// </summary> 
        /// <param name="bLogError">Warnings occurred</param>
        /// <param name="objException">The exception files</param>
        /// <param name="startTime">the time when the verification started</param>
        /// <exception cref="">Nothing</exception>
        /// <returns>Returns true if log write is successful, else false</returns>
        public static bool LogVerificationError(bool bLogError, Exception objException, string startTime)
        {
            // Same path resolution as LogUpgradeError; see the notes there.
            if (_logFile.Equals(String.Empty))
            {
                _logFile = GetLogFilePath(LOG_FILE_NAME, false);
            }
            else if (!File.Exists(_logFile) && !ValidateDirectory(_logFile))
            {
                return false;
            }

            bool bval = true;
            if (bLogError)
                bval = VerifyLog(_logFile, objException, startTime);

            return bval;
        }
        /// <summary>
        /// Checks that the credit card file exsits and if not creats it, writes out the header
        /// </summary> 
        /// <exception cref="">Nothing</exception>
        /// <returns>Returns true if log write is successful, else false</returns>
        public bool WriteCreditCardDetail()
        {
            // Reading the property can create the file, so the File.Exists check below usually
            // passes.
            string ccFile = CreditCardFilePath;            
            if (!File.Exists(ccFile) && !ValidateDirectory(ccFile))
            {
                return false;
            }
           
            try
            {
                // Appends, so each call adds another header line ahead of its rows.
                _sw = new StreamWriter(ccFile, true);
                // The header columns must stay in step with the comma-separated fields of each
                // CreditCardList entry.
                _sw.WriteLine("Card Name,Card ID,Payment Method,Debit/Credit Card Number,Expiry Date,Name On Card");
                if (CreditCardList.Count > 0)
                {
                    foreach (string ccLogLine in CreditCardList)
                    {
                        _sw.WriteLine(ccLogLine);
                    }
                }
                _sw.Flush();
                _sw.Close();

                return true;
            }
            catch(Exception)
            {
                // Any I/O failure is reported as false and the exception is dropped.
                return false;
            }
        }

        #region All of the private methods
        /// <summary>
        /// Writes one failure block: header, times, any collected warnings, exception details, then
        /// a separator.
        /// </summary>
        private static bool WriteToLog(string scrName, Exception objException, string startTime)
        {
            // Set before the write, so LogEnabled reads true even when the write fails.
            _bLog = true;

            try
            {
                _sw = new StreamWriter(_logFile, true);
                _sw.WriteLine("Unsuccessful: Migration failure");
                _sw.WriteLine();
                _sw.WriteLine("  Company File Name : " + scrName);
                _sw.WriteLine("  Start Time        : " + startTime);
                _sw.WriteLine("  End Time          : " + DateUtility.NowForClient.Invoke());

                if (WarningList.Count > 0)
                {
                    _sw.WriteLine();
                    _sw.WriteLine("      Migration Warnings:");
                    int i = 0;
                    foreach (string warn in WarningList)
                    {
                        i++;
                        // PadRight(3) keeps the colon aligned up to 999 warnings, e.g. "Warning1
                        // :" and "Warning12 :".
                        _sw.WriteLine("      - Warning" + i.ToString().PadRight(3) + ": " + warn);
                    }
                }

                _sw.WriteLine();
                _sw.WriteLine("      Migration errors:");                // errors during upgrade
                // Source and TargetSite can be null on an exception that was never thrown; the
                // resulting exception makes this method return false.
                _sw.WriteLine("          Source        : " + objException.Source.Trim());
                _sw.WriteLine("          Method        : " + objException.TargetSite.Name);
                _sw.WriteLine("          Error         : " + objException.Message.Trim());                

                if(objException.InnerException != null)
                { 
                    // Inner exceptions are written in full, stack trace included, because the
                    // outer message alone often hides the cause.
                    _sw.WriteLine("          Extra info    : " + objException.InnerException.ToString().Trim());
                }

                _sw.WriteLine();
                _sw.WriteLine("  Unsuccessful upgrade!");
                _sw.WriteLine();
                _sw.WriteLine("##--------------------------------------------------------------------------------------##");
                _sw.WriteLine();
                _sw.Flush();
                _sw.Close();
                              
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one success-with-warnings block; the first parameter is the company file name.
        /// </summary>
        private static bool WarningToLog(string scrName, string startTime)
        {
            _bLog = true;

            try
            {
                _sw = new StreamWriter(_logFile, true);
                _sw.WriteLine("Successful: Migration passed with warnings");
                _sw.WriteLine();
                _sw.WriteLine("  Company File Name : " + scrName);
                _sw.WriteLine("  Start Time        : " + startTime);
                _sw.WriteLine("  End Time          : " + DateUtility.NowForClient.Invoke());
                _sw.WriteLine();

                if (WarningList.Count > 0)
                {
                    _sw.WriteLine();
                    _sw.WriteLine("      Migration Warnings:");
                    int i = 0;
                    foreach (string warn in WarningList)
                    {
                        i++;
                        _sw.WriteLine("      - Warning" + i.ToString().PadRight(3) + ": " + warn);
                    }
                }
                _sw.WriteLine("##--------------------------------------------------------------------------------------##");
                _sw.WriteLine();
                _sw.Flush();
                _sw.Close();
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Unlike the other writers this leaves _bLog unchanged, so a clean pass does not mark
        /// logging as done.
        /// </summary>
        private static bool LogPass(string scrName, string startTime) 
        {
            string sCond;
            bool warn = WarningList.Count > 0;
            if (warn)
                sCond = "Success: with warning messages";
            else
                sCond = "Success: "; 

            try
            {
                _sw = new StreamWriter(_logFile, true);
                _sw.WriteLine(sCond);
                _sw.WriteLine();
                _sw.WriteLine("  Company File Name : " + scrName);
                _sw.WriteLine("  Start Time        : " + startTime);
                _sw.WriteLine("  End Time          : " + DateUtility.NowForClient.Invoke());

                if (warn)
                {
                    _sw.WriteLine();
                    _sw.WriteLine("      Migration Warnings:");
                    int i = 0;
                    foreach (string warn2 in WarningList)
                    {
                        i++;
                        _sw.WriteLine("      - Warning" + i.ToString().PadRight(3) + ": " + warn2);
                    }
                }

                _sw.WriteLine();
                _sw.WriteLine("  Successfully upgraded!");
                _sw.WriteLine();
                _sw.WriteLine("##--------------------------------------------------------------------------------------##");
                _sw.WriteLine();
                _sw.Flush();
                _sw.Close();
                
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
      
        private static bool VerifyLog(string scrName, Exception objException, string startTime) 
        {
            _bLog = true;

            try
            {
                _sw = new StreamWriter(_logFile, true);
                _sw.WriteLine("Unsuccessful: Verification failure");
                _sw.WriteLine();
                _sw.WriteLine("  Company File Name : " + scrName);
                _sw.WriteLine("  Start Time        : " + startTime);
                // The null-conditional leaves the End Time blank when no clock delegate is set,
                // instead of throwing.
                _sw.WriteLine("  End Time          : " + DateUtility.NowForClient?.Invoke());
                _sw.WriteLine();

                _sw.WriteLine("      Verification errors:");                // errors during upgrade
                _sw.WriteLine("          Source        : " + objException.Source.Trim());
                _sw.WriteLine("          Method        : " + objException.TargetSite.Name);
                _sw.WriteLine("          Error         : " + objException.Message.Trim());
                _sw.WriteLine("  Unsuccessful upgrade!");
                _sw.WriteLine();
                _sw.WriteLine("##--------------------------------------------------------------------------------------##");
                _sw.WriteLine();
                _sw.Flush();
                _sw.Close();
                
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the file path for the log and cc files
        /// This is the directory of the exe file that the program
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="useDataFilePath">use datafile directory</param>
        /// <returns></returns>
        private static string GetLogFilePath(string fileName, bool useDataFilePath)
        {
            try
            {
                string sPath;
                if (useDataFilePath)
                {
                    if (string.IsNullOrEmpty(_dataFileDirectory))
                    {
                        // With no data directory, the file goes in the log directory, and that
                        // directory then becomes the data directory for later calls.
                        string newFileName = GetLogFilePath(fileName, false);
                        _dataFileDirectory = _logDirectory;
                        return newFileName;
                    }
                    else
                    {
                        // A trailing separator is added so plain string concatenation below gives
                        // a valid path.
                        _dataFileDirectory = (_dataFileDirectory.EndsWith("\\")) ? _dataFileDirectory : _dataFileDirectory + Path.DirectorySeparatorChar;
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(_logDirectory))
                        _logDirectory = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;

                    _logDirectory = (_logDirectory.EndsWith("\\")) ? _logDirectory : _logDirectory + Path.DirectorySeparatorChar;
                }

                sPath = (useDataFilePath) ? _dataFileDirectory + fileName : _logDirectory + fileName;

                // FileMode.Create truncates an existing file, so each call to this method clears
                // earlier content.
                FileStream fs = new FileStream(sPath, FileMode.Create, FileAccess.ReadWrite);
                fs.Close();

                return sPath;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks to see if the the log / CC files directory exists, if not creates it
        /// </summary>
        /// <param name="strPath">Directory to check</param>
        /// <returns></returns>
        private static bool ValidateDirectory(string strPath)
        {
            try
            {
                // A path with no folder part makes GetDirectoryName return an empty name, and
                // CreateDirectory then throws, so the method returns false.
                string sDir = Path.GetDirectoryName(strPath.Trim());
                if (!Directory.Exists(sDir))
                {
                    // CreateDirectory also creates any missing parent directories.
                    Directory.CreateDirectory(sDir);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected static object ExecuteScalar(SqlCeConnection connection, string query)
        {
            using (var command = new SqlCeCommand())
            {
                command.CommandText = query;
                command.Connection = connection;
                return command.ExecuteScalar();
            }
        }

        private static object ExecuteScalar(SqlCeConnection connection, string query, string tableName, string columnName)
        {
            using (var command = new SqlCeCommand())
            {
                command.CommandText = query;
                command.Connection = connection;
                // Null names are sent as empty strings, so the lookup matches no row instead of
                // failing to bind.
                command.Parameters.AddWithValue("@tableName", (object)tableName ?? string.Empty);
                command.Parameters.AddWithValue("@columnName", (object)columnName ?? string.Empty);
                return command.ExecuteScalar();
            }
        }

        protected static object ExecuteScalar(SqlConnection connection, string query)
        {
            using (var command = new SqlCommand())
            {
                command.CommandText = query;
                command.Connection = connection;
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Caches the precision and scale of a decimal column so ValidateDecimalRange can check
        /// values before they are inserted.
        /// </summary>
        public static void GetDecimalColumnPrecScale(SqlCeConnection sqlConnection, string tableName, string columnName)
        {
            string queryPrecisionCommand = "SELECT numeric_precision FROM INFORMATION_SCHEMA.columns where table_name = @tableName and column_name = @columnName";
            string queryScaleScommand = "SELECT numeric_scale  FROM INFORMATION_SCHEMA.columns where table_name = @tableName and column_name = @columnName";

            object precObject = UpgradeLogging.ExecuteScalar(sqlConnection, queryPrecisionCommand, tableName, columnName);
            object scaleObject = UpgradeLogging.ExecuteScalar(sqlConnection, queryScaleScommand, tableName, columnName);

            string tableColumn = string.Format("{0}-{1}", tableName, columnName);

            // A non-numeric column has null precision and scale and is not cached; later range
            // checks then pass by default.
            if (System.DBNull.Value != precObject && System.DBNull.Value != scaleObject)
            {
                int prec = System.Convert.ToInt32(precObject);
                int scale = System.Convert.ToInt32(scaleObject);
                // Validating prec and scale to be within range to perform decimal calculation
                //	- if (prec is greater than 0) and (scale is integer) and (prec is greater than scale)
                if (0 < prec && 0 <= scale && prec > scale)
                {
                    string precScaleKey = string.Format("{0}-{1}", prec, scale);
                    if (!UpgradeLogging.DecimalMaxMinMap.ContainsKey(precScaleKey))
                    {
                        // calculating decimal max 
                        string decimalMaxString = string.Empty;

                        // The maximum has precision-many nines, with the decimal point placed so
                        // that scale digits fall after it; e.g. precision 5 and scale 2 give
                        // 999.99.
                        for (int index = 0; index < prec; index++)
                        {
                            decimalMaxString += "9";
                        }

                        if (0 < scale)
                        {
                            // insert '.' like position of scale
                            int decCtr = prec - scale;
                            decimalMaxString = decimalMaxString.Insert(decCtr, ".");
                        }
                        // Precision above 28 gives a number too large for decimal, and Parse
                        // throws OverflowException.
                        decimal maxDec = decimal.Parse(decimalMaxString);

                        DecimalMaxMin decimalMaxMin = new DecimalMaxMin();
                        decimalMaxMin.DecimalMax = maxDec;
                        // The range is symmetric, so 5,2 gives -999.99 to 999.99.
                        decimalMaxMin.DecimalMin = -maxDec;

                        UpgradeLogging.DecimalMaxMinMap.Add(precScaleKey, decimalMaxMin);
                    }

                    // exist then no need to add to map
                    if (!UpgradeLogging.DecimalColumnPrecScaleMap.ContainsKey(tableColumn))
                    {                        
                        UpgradeLogging.DecimalColumnPrecScaleMap.Add(tableColumn, precScaleKey);
                    }
                }

            }  
        }

        /// <summary>
        /// Same as the SqlCe overload, but the names are placed into the SQL text unquoted, so
        /// callers must pass them already quoted as string literals.
        /// </summary>
        public static void GetDecimalColumnPrecScale(SqlConnection sqlConnection, string tableName, string columnName)
        {
            string queryPrecisionCommand = string.Format("SELECT numeric_precision FROM INFORMATION_SCHEMA.columns where table_name = {0} and column_name = {1}", tableName, columnName);
            string queryScaleScommand = string.Format("SELECT numeric_scale  FROM INFORMATION_SCHEMA.columns where table_name = {0} and column_name = {1}", tableName, columnName);

            object precObject = UpgradeLogging.ExecuteScalar(sqlConnection, queryPrecisionCommand);
            object scaleObject = UpgradeLogging.ExecuteScalar(sqlConnection, queryScaleScommand);

            string tableColumn = string.Format("{0}-{1}", tableName, columnName);

            if (System.DBNull.Value != precObject && System.DBNull.Value != scaleObject)
            {
                int prec = System.Convert.ToInt32(precObject);
                int scale = System.Convert.ToInt32(scaleObject);
                // Validating prec and scale to be within range to perform decimal calculation
                //	- if (prec is greater than 0) and (scale is integer) and (prec is greater than scale)
                if (0 < prec && 0 <= scale && prec > scale)
                {
                    string precScaleKey = string.Format("{0}-{1}", prec, scale);
                    if (!UpgradeLogging.DecimalMaxMinMap.ContainsKey(precScaleKey))
                    {
                        // calculating decimal max 
                        string decimalMaxString = string.Empty;

                        for (int index = 0; index < prec; index++)
                        {
                            decimalMaxString += "9";
                        }

                        if (0 < scale)
                        {
                            // insert '.' like position of scale
                            int decCtr = prec - scale;
                            decimalMaxString = decimalMaxString.Insert(decCtr, ".");
                        }
                        decimal maxDec = decimal.Parse(decimalMaxString);

                        DecimalMaxMin decimalMaxMin = new DecimalMaxMin();
                        decimalMaxMin.DecimalMax = maxDec;
                        decimalMaxMin.DecimalMin = -maxDec;

                        UpgradeLogging.DecimalMaxMinMap.Add(precScaleKey, decimalMaxMin);
                    }

                    // exist then no need to add to map
                    if (!UpgradeLogging.DecimalColumnPrecScaleMap.ContainsKey(tableColumn))
                    {
                        UpgradeLogging.DecimalColumnPrecScaleMap.Add(tableColumn, precScaleKey);
                    }
                }

            }
        }

        public static bool ValidateDecimalRange(string tableColumn, decimal dValue)
        {
            DecimalMaxMin? tempDecimalMaxMin;

            return ValidateDecimalRange(tableColumn, dValue, out tempDecimalMaxMin);

        }

        /// <summary>
        /// A column with no cached mapping passes, and outDecimalMaxMin stays null in that case.
        /// </summary>
        public static bool ValidateDecimalRange(string tableColumn, decimal dValue, out DecimalMaxMin? outDecimalMaxMin)
        {
            outDecimalMaxMin = null;
            // check for decimal value range
            string precScale;
            if (UpgradeLogging.DecimalColumnPrecScaleMap.TryGetValue(tableColumn, out precScale))
            {
                if (!string.IsNullOrEmpty(precScale))
                {
                    DecimalMaxMin decimalMaxMin;
                    if (UpgradeLogging.DecimalMaxMinMap.TryGetValue(precScale, out decimalMaxMin))
                    {
                        outDecimalMaxMin = decimalMaxMin;
                        // compare decimal range
                        // 01. if decimalMax is less than dValue - which prec or scale has been changed 
                        // 02. if decimalMin is greather than dValue - which prec or scale has been changed 
                        if (decimalMaxMin.DecimalMin <= dValue && decimalMaxMin.DecimalMax >= dValue)
                        {
                            return true;
                        }

                        return false;
                    }
                }

            }

            return true;
        }

        public static bool ValidateDateTimeLimit(System.DateTime dValue)
        {
            // Both limits are inclusive; DateMax is DateTime.MaxValue, so in effect only the lower
            // bound can reject a value.
            return UpgradeLogging.DateMin <= dValue && UpgradeLogging.DateMax >= dValue;
        }

        #endregion
    }
}
