/*
 * Gives each class a logger that writes formatted messages to System.Diagnostics.Trace, tagged
 * with the level and the calling class's full name. GetCurrentClassLogger finds that name by
 * reading its caller from the stack, and callers see only ILogger.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities.Logging
{
    public interface ILogger
    {
        void Debug(string format, params object[] args);
        void Error(string format, params object[] args);
    }

    public static class LogManager
    {
        /// <summary>
        /// A logger named after the class whose code calls this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILogger GetCurrentClassLogger()
        {
            // Frame 1 is the method that called GetCurrentClassLogger, and NoInlining keeps this
            // method as its own frame so that the count stays right.
            return new TraceLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName);
        }

        /// <summary>
        /// Writes each message to System.Diagnostics.Trace as "[level] name: message".
        /// </summary>
        private sealed class TraceLogger : ILogger
        {
            private readonly string _name;

            public TraceLogger(string name)
            {
                _name = name;
            }

            public void Debug(string format, params object[] args)
            {
                Write("DEBUG", format, args);
            }

            public void Error(string format, params object[] args)
            {
                Write("ERROR", format, args);
            }

            private void Write(string level, string format, object[] args)
            {
                // string.Format throws FormatException when the format names a placeholder beyond
                // the supplied args.
                Trace.WriteLine(string.Format(format, args), "[" + level + "] " + _name);
            }
        }
    }
}
