using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>Base of the program's exceptions: a message with the code that names the fault.</summary>
    public abstract class HuxleyException : Exception
    {
        protected HuxleyException(ExceptionCodes code, string message, Exception innerException)
            : base(message ?? code.ToString(), innerException)
        {
            ExceptionCode = code;
        }

        public ExceptionCodes ExceptionCode { get; }
    }

    /// <summary>A fault of the upgrade of a Premier file.</summary>
    public class HuxleyUpgraderException : HuxleyException
    {
        /// <summary>Longest directory path Windows accepts, and longest directory and file name.</summary>
        public const int MAX_PATH_ALLOWED = 248;
        public const int MAX_PATH_TB_ALLOWED = 260;

        public HuxleyUpgraderException() : base(ExceptionCodes.HUX_UPGE_DEFAULT_EXCEPTION, null, null) { }
        public HuxleyUpgraderException(ExceptionCodes code) : base(code, null, null) { }
        public HuxleyUpgraderException(ExceptionCodes code, string message) : base(code, message, null) { }
        public HuxleyUpgraderException(int code, string message) : base((ExceptionCodes)code, message, null) { }
        public HuxleyUpgraderException(ExceptionCodes code, Exception innerException) : base(code, innerException?.Message, innerException) { }
        public HuxleyUpgraderException(ExceptionCodes code, string message, Exception innerException) : base(code, message, innerException) { }
        public HuxleyUpgraderException(ExceptionCodes code, string format, params object[] args)
            : base(code, args == null || args.Length == 0 ? format : string.Format(format, args), null) { }
    }

    /// <summary>A fault in the data of the new company database.</summary>
    public class HuxleyDataException : HuxleyException
    {
        public HuxleyDataException(ExceptionCodes code, string message) : base(code, message, null) { }
    }

    /// <summary>A fault in how the application calls the library.</summary>
    public class HuxleyApplicationException : HuxleyException
    {
        public HuxleyApplicationException(ExceptionCodes code) : base(code, null, null) { }
    }
}
