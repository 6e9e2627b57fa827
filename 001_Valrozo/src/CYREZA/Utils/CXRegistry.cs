namespace Valrozo.CYREZA.Utils {
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// Extension for Windows registry access of .NET version 1.0 to 1.1
    /// which is used to deposit small settings.
    /// </summary>
    public class CXRegistry {
        public CXRegistry() { }

        /// <seealso cref="http://www.developerfusion.com/show/4616/"></seealso>
        public enum RegistryRootKeys {
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE,
            HKEY_USERS
        }

        /// <summary>
        /// Reads a key from the Windows-Registry. If the value doeby not exist, the specified
        /// default value is used.
        /// </summary>
        public static object ReadValue(RegistryRootKeys aRootKey, string aKeyPath, string aValueName, object aDefaultValue) {

            object readValue = aDefaultValue;

            // Missing keys and missing values both lead to the default, and no exception is thrown
            // for them.
            using (RegistryKey rootKey = GetRegistryRootKey(aRootKey))
            using (RegistryKey key = rootKey.OpenSubKey(aKeyPath)) {

                object value = null;

                if (key != null)
                    value = key.GetValue(aValueName);
                if (value != null)
                    readValue = value;
            }

            return readValue;
        }

        /// <summary>
        /// Returns true, when the given registry key exist; false otherwise
        /// </summary>
        public static bool HasKey(RegistryRootKeys aRootKey, string aKeyPath) {

            bool hasKey = false;

            using (RegistryKey rootKey = GetRegistryRootKey(aRootKey)) {

                // GetRegistryRootKey returns null for values outside the enum, and then the answer
                // is false.
                if (rootKey != null) // if null, can not read
                    using (RegistryKey key = rootKey.OpenSubKey(aKeyPath)) {
                        hasKey = (key != null);
                    }
            }

            return hasKey;
        }

        /// <summary>
        /// Checks if the Windows-Registry is writable by trying to open the root-key "Software's"
        /// with write-permission.
        /// </summary>
        public static bool CanWriteRegistry(RegistryRootKeys aRootKey) {
            bool canWrite = false;
            // Any failure counts as not writable. A missing Software key makes key.Close throw, so
            // it also ends in the catch.
            try {
                using (RegistryKey rootKey = GetRegistryRootKey(aRootKey))
                using (RegistryKey key = rootKey.OpenSubKey("Software", true))
                    key.Close();

                canWrite = true;

            } catch (Exception e) {

                CXWAUtil.L_Ignore(e);
            }

            return canWrite;
        }

        /// <summary>
        /// Writes a key-value-pair to the Windows-Registry.
        /// </summary>
        /// <remarks>
        /// Note, that writing is only possible when the running user has the fitting privileges.
        /// When the value cannot be written, an exception will be thrown.
        /// </remarks>
        public static void WriteValue(RegistryRootKeys aRootKey, string aKeyPath, string aValueName, object aValue, bool aCreateIfNotExistState) {

            using (RegistryKey rootKey = GetRegistryRootKey(aRootKey)) {

                // Every backslash-separated part is opened with write access in turn.
                // "Software\A\B" gives three levels.
                string[] keys = aKeyPath.Split('\\');

                RegistryKey[] CreatedKeys = new RegistryKey[keys.Length];
                RegistryKey currKey = null;

                RegistryKey lastKey = rootKey;

                for (int i = 0; i < keys.Length; i++) {

                    // Once a level is missing and not created, lastKey stays null and the
                    // remaining levels are skipped.
                    if (lastKey != null) {

                        currKey = lastKey.OpenSubKey(keys[i], true);
                        if (currKey == null && aCreateIfNotExistState) {
                            currKey = lastKey.CreateSubKey(keys[i]);
                        }

                        CreatedKeys[i] = currKey;
                        lastKey = currKey;
                    }
                }
                if (lastKey != null)
                    lastKey.SetValue(aValueName, aValue);

                //dispose all successfully opened keys
                for (int i = CreatedKeys.Length - 1; i >= 0; i--) {
                    if (CreatedKeys[i] != null)
                        CreatedKeys[i].Close();
                }
                // The keys are closed before the exception is thrown, so a failed write leaves no
                // open handles.
                if (lastKey == null)
                    throw new Exception("Key not found: " + rootKey.ToString() + "\\" + aKeyPath);

            }
        }

        /// <summary>
        /// Values outside the enum give null.
        /// </summary>
        private static RegistryKey GetRegistryRootKey(RegistryRootKeys aRootKey) {

            RegistryKey rootKey = null;
            switch (aRootKey) {
                case RegistryRootKeys.HKEY_CURRENT_USER:
                    rootKey = Registry.CurrentUser;
                    break;
                case RegistryRootKeys.HKEY_LOCAL_MACHINE:
                    rootKey = Registry.LocalMachine;
                    break;
                case RegistryRootKeys.HKEY_USERS:
                    rootKey = Registry.Users;
                    break;
            }

            return rootKey;
        }
    }
}
