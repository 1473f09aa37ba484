using System;

namespace VALNEVIK.Huxley.Utilities.FileSystem
{
    public static class DirectoryUtils
    {
        /// <summary>
        /// Turns a file URI such as Assembly.CodeBase ("file:///C:/dir/a.dll") into a local path.
        /// </summary>
        public static string GetPathFromUri(string uri)
        {
            return new Uri(uri).LocalPath;
        }
    }
}
