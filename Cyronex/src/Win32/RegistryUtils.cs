using Microsoft.Win32;

namespace Cyronex.Win32
{
    /// <summary>
    /// The RegistryUtils class.
    /// </summary>
    public class RegistryUtils
    {
        private RegistryUtils() {}

        /// <summary>
        /// Adds a specified Value to the Registry - Creates the Registry Path if it does not exist.
        /// </summary>
        /// <param name="RegHive">RegistryKey Hive to Write to.</param>
        /// <param name="RegPath">Path within Registry to Save Value.</param>
        /// <param name="KeyName">Name of Key to Save value to.</param>
        /// <param name="KeyValue">Value to Save.</param>
        public static void WriteToRegistry(RegistryKey RegHive, string RegPath, string KeyName, string KeyValue)
        {
            // opens the registry key for writing (with true) and creating it, if it doesn't exist
            var arrRegPaths = RegPath.Split('\\');
            // Slot 0 holds the hive and slot i+1 the key for segment i, so "Software\Cyronex"
            // splits into 2 segments and needs 3 slots.
            var rkRegPaths = new RegistryKey[arrRegPaths.Length + 1];
            rkRegPaths[0] = RegHive;
            for (int i = 0; i < arrRegPaths.Length; i++)
            {
                // Opening with write access first means an existing key is reused and CreateSubKey
                // runs only for segments that are missing.
                rkRegPaths[i + 1] = rkRegPaths[i].OpenSubKey(arrRegPaths[i], true);
                if (rkRegPaths[i + 1] == null)
                {
                    rkRegPaths[i + 1] = rkRegPaths[i].CreateSubKey(arrRegPaths[i]);
                }
            }

            try
            {
                // The last slot is the deepest key on the path, which is where the value is
                // stored.
                rkRegPaths[arrRegPaths.Length].SetValue(KeyName, KeyValue);
            }
            catch (System.NullReferenceException)
            {
                // Callers see only a plain Exception with this message, not the original exception
                // type.
                throw new System.Exception("Null Reference");
            }
            catch (System.UnauthorizedAccessException)
            {
                throw new System.Exception("Unauthorized Access");
            }
        }

        /// <summary>
        /// Retreives a previously saved Registry Value.
        /// </summary>
        /// <param name="RegHive">RegistryKey Hive to Read from.</param>
        /// <param name="RegPath">Path within Registry where value is saved.</param>
        /// <param name="KeyName">Name of Key in which value is saved.</param>
        /// <param name="DefaultValue">Value to return if KeyName not found.</param>
        public static string ReadFromRegistry(RegistryKey RegHive, string RegPath, string KeyName, string DefaultValue)
        {
            // opens the registry key without changing it
            var arrRegPaths = RegPath.Split('\\');
            var rkRegPaths = new RegistryKey[arrRegPaths.Length + 1];
            string sValue = "";
            rkRegPaths[0] = RegHive;

            for (int i = 0; i < arrRegPaths.Length; i++)
            {
                // The key is opened read-only, so reading never creates or changes keys.
                rkRegPaths[i + 1] = rkRegPaths[i].OpenSubKey(arrRegPaths[i]);
                if (rkRegPaths[i + 1] == null)
                {
                    // Any missing segment returns the default without reading a value.
                    return DefaultValue;
                }
                if (i == arrRegPaths.Length - 1)
                {
                    // GetValue falls back to DefaultValue when the name is absent; a stored value
                    // that is not a string makes the cast throw.
                    sValue = (string)rkRegPaths[i + 1].GetValue(KeyName, DefaultValue);
                }
            }
            return sValue;
        }
    }
}
