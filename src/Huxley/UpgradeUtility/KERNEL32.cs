/*
 * Declares a P/Invoke binding to the Unicode GetPrivateProfileStringW function, which reads a
 * value from an INI file section into a caller-supplied char buffer of nSize characters.
 */
using System.Runtime.InteropServices;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    public static class Kernel32
    {
        [DllImport("Kernel32.dll", EntryPoint = "GetPrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, [In, Out] char[] lpReturnString, int nSize, string lpFilename);
    }
}
