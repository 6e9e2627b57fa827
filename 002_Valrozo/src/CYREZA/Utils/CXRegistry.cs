/*
 * Reads, writes and tests write access to Windows registry values under three root hives. Each
 * public method maps the enum to a root key through GetRegistryRootKey and disposes that key when
 * done. WriteValue walks a backslash-separated path one segment at a time, can create missing
 * segments, and closes every subkey it opened before it reports a missing path.
 */
using System;
using Microsoft.Win32;

namespace Valrozo.CYREZA.Utils {
 public class CXRegistry {	
  public enum RegistryRootKeys {
   HKEY_CURRENT_USER = 0,
   HKEY_LOCAL_MACHINE = 1,
   HKEY_USERS = 2
  }
  /// <summary>
  /// Returns aDefaultValue when the key path or the named value does not exist.
  /// </summary>
  public static object ReadValue(RegistryRootKeys aRootKey, string aKeyPath, string aValueName, object aDefaultValue) {
   object lReadValue = aDefaultValue;
   using(RegistryKey lRootKeyObject = GetRegistryRootKey(aRootKey)) {
    using(RegistryKey lSubKey = lRootKeyObject.OpenSubKey(aKeyPath)) {
     object lFoundValue = null;
     if(lSubKey != null) lFoundValue = lSubKey.GetValue(aValueName);
     if(lFoundValue != null) lReadValue = lFoundValue;
     return lReadValue;
    }
   }
  }
  
  public static bool CanWriteRegistry(RegistryRootKeys aRootKey) {
   bool lCanWriteRegistry = false;
   try {
    using(RegistryKey lTestKey = GetRegistryRootKey(aRootKey)) {
     // Opening Software for writing throws when access is denied, and yields null when the key is
     // missing, so Close then throws; both are caught, so true means a writable handle was
     // obtained.
     RegistryKey lTestWriteConfigKey = lTestKey.OpenSubKey(@"Software", true);
     lTestWriteConfigKey.Close();
    }
    lCanWriteRegistry = true;
   } catch(Exception aE) {
    CXWAUtil.L_Ignore(aE);
   }
   return lCanWriteRegistry;
  }

  public static void WriteValue(RegistryRootKeys aRootKey, string aKeyPath, string aValueName, object aValue, bool aCreateIfNotExistState) {
   using(RegistryKey lRootRegistryKey = GetRegistryRootKey(aRootKey)) {
    // For example, "A\B" gives segments A and B, and each is opened for writing from its parent.
    string[] lSubKeys = aKeyPath.Split('\\');			
    RegistryKey[] lOpenedSubKeys = new RegistryKey[lSubKeys.Length];
    RegistryKey lCurrentOpenedSubKey = null;
    RegistryKey lCurrentRegistryKey = lRootRegistryKey;
    for (int lI=0; lI < lSubKeys.Length; lI++) {
     // Once a segment is missing and not created, the current key stays null and the remaining
     // segments are skipped.
     if(lCurrentRegistryKey != null) {
      lCurrentOpenedSubKey = lCurrentRegistryKey.OpenSubKey(lSubKeys[lI], true);  // The last parameter is <WritePermission (true)>
      if(lCurrentOpenedSubKey == null && aCreateIfNotExistState) { 
       lCurrentOpenedSubKey = lCurrentRegistryKey.CreateSubKey(lSubKeys[lI]);
      }
      lOpenedSubKeys[lI] = lCurrentOpenedSubKey;
      lCurrentRegistryKey = lCurrentOpenedSubKey;
     }
    }
    if(lCurrentRegistryKey != null) lCurrentRegistryKey.SetValue(aValueName, aValue);
    // Closes the opened subkeys deepest first and skips null slots; the missing-key exception
    // comes afterwards, so no handle is left open.
    for(int lI = lOpenedSubKeys.Length - 1; lI >= 0; lI--) if(lOpenedSubKeys[lI] != null) lOpenedSubKeys[lI].Close();				
    if(lCurrentRegistryKey == null) throw new Exception("Key not found: " + lRootRegistryKey.ToString() + @"\" + aKeyPath);
   }
  }

  /// <summary>
  /// An enum value outside the three cases yields null.
  /// </summary>
  private static RegistryKey GetRegistryRootKey(RegistryRootKeys aRootKey) {
   RegistryKey lRootKeyObject = null;
   switch(aRootKey) {
    case RegistryRootKeys.HKEY_CURRENT_USER: lRootKeyObject = Registry.CurrentUser; break;
    case RegistryRootKeys.HKEY_LOCAL_MACHINE: lRootKeyObject = Registry.LocalMachine; break;
    case RegistryRootKeys.HKEY_USERS: lRootKeyObject = Registry.Users; break;
   }
   return lRootKeyObject;
  }
 }
}
