/*
 * Gives back defaultValue both when the key is missing and when the value name is absent, since
 * GetValue returns its default then.
 */
using Microsoft.Win32;

namespace PelneDor
{
    /// <summary>
    /// Reads the program's values under HKEY_CURRENT_USER\Software\PelneDor.
    /// </summary>
    static class RegEdit
    {
        public static object Read(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\PelneDor"))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }
    }
}
