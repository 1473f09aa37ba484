using System.Diagnostics;
using System.IO;

namespace VALNEVIK.Huxley.Utilities.Win32
{
    public static class Win32Wrapper
    {
        /// <summary>
        /// Starts FileName from WorkingDirectory, as Windows does, on every platform: a relative
        /// FileName is taken from WorkingDirectory, and a backslash in either is read as a directory
        /// separator. A missing file throws Win32Exception with ERROR_FILE_NOT_FOUND (2).
        /// </summary>
        public static Process LaunchExecutable(ProcessStartInfo startInfo)
        {
            var workingDirectory = ToLocalPath(startInfo.WorkingDirectory);
            var fileName = ToLocalPath(startInfo.FileName);
            startInfo.WorkingDirectory = workingDirectory;
            startInfo.FileName = string.IsNullOrEmpty(workingDirectory) ? fileName : Path.Combine(workingDirectory, fileName);
            return Process.Start(startInfo);
        }

        private static string ToLocalPath(string path)
        {
            return path?.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
