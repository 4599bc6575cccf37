/*
 * Deletes two fixed subkeys of a vendor key under HKLM, clearing each one's children first. It
 * then reopens the vendor key and deletes it only when no subkeys remain. Any key that is absent
 * is skipped.
 */
using Microsoft.Win32;

class RegKey
{
    /// <summary>
    /// Removes the add-on's keys under HKLM\SOFTWARE\MellaDor, then the vendor key itself once
    /// nothing else remains under it. Writing to HKLM needs administrative rights.
    /// </summary>
    static void Main()
    {
        RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MellaDor", true);
        {
            if (parentKey != null)
            {
                RegistryKey storageModuleKey = parentKey.OpenSubKey("SPMStorageModule", true);
                if (storageModuleKey != null)
                {

                    // Each child tree is deleted one at a time before the key itself is removed
                    // below.
                    foreach (string childName in storageModuleKey.GetSubKeyNames())
                    {
                        storageModuleKey.DeleteSubKeyTree(childName);
                    }
                    // The handle is closed before its key is deleted through the parent.
                    storageModuleKey.Close();
                    parentKey.DeleteSubKeyTree("SPMStorageModule");
                }

                RegistryKey provisioningManagerKey = parentKey.OpenSubKey("Storage Provisioning Manager", true);
                if (provisioningManagerKey != null)
                {

                    foreach (string childName in provisioningManagerKey.GetSubKeyNames())
                    {
                        provisioningManagerKey.DeleteSubKeyTree(childName);
                    }
                    provisioningManagerKey.Close();
                    parentKey.DeleteSubKeyTree("Storage Provisioning Manager");
                }

                // Closed here, since the variable is given a new handle below.
                parentKey.Close();
            }
            // Reopened so that SubKeyCount reflects the deletions above; this is null if the
            // vendor key never existed.
            parentKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MellaDor", true);
            // Example: if one unrelated subkey remains, the count is 1 and the vendor key is kept.
            if (parentKey != null && parentKey.SubKeyCount == 0)
            {
                // The vendor key is deleted through its parent SOFTWARE key, because
                // DeleteSubKeyTree takes the name of a subkey.
                RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
                softwareKey.DeleteSubKeyTree("MellaDor");
                softwareKey.Close();
            }
            if (parentKey != null)
            {
                parentKey.Close();
            }
        }
    }
}
