using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;

namespace AppStudio
{
    ///<summary>
    /// This class provides a simple local storage 
    ///</summary>
    public class UserSettings
    {
        ///<summary>
        /// Get an saved value from the local storage
        ///</summary>
        /// <returns>The request informatión.</returns>
        /// <param name="key">Key String for retrieve the info.</param>
        public static object GetValue(string key)
        {
            // A missing key gives null, and so does a stored null. Use Contains to tell them
            // apart.
            if (IsolatedStorageSettings.ApplicationSettings.Contains(key))
            {
                return IsolatedStorageSettings.ApplicationSettings[key];
            }
            return null;
        }

        ///<summary>
        /// Save a new item or update an existing one on the local storage.
        ///</summary>
        /// <returns>The add or update value.</returns>
        /// <param name="Key">Key info to storage</param> 
        /// <param name="value">Value.</param>
        public static bool AddOrUpdateValue(string Key, object value)
        {
            bool valueChanged = false;
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // Add throws when the key already exists, so existing keys are assigned through the
            // indexer instead.
            if (settings.Contains(Key))
            {
                if (settings[Key] != value)
                {
                    settings[Key] = value;
                    valueChanged = true;
                }
            }
            else
            {
                settings.Add(Key, value);
                valueChanged = true;
            }
            // Changes stay in memory only. They are lost unless Save is called.
            return valueChanged;
        }

        ///<summary>
        /// Checks if on the local storage exists the given key
        ///</summary>
        /// <returns>If it contains the key specified, <c>true</c> if exists; otherwise, <c>false</c>.</returns>
        /// <param name="key">The Key to find.</param>
        public static Boolean Contains(string key)
        {
            return IsolatedStorageSettings.ApplicationSettings.Contains(key);
        }

        ///<summary>
        /// Save changes to persist the keys on the local Storage.
        ///</summary>
        public static void Save()
        {
            // Writes every pending setting change to isolated storage in one call.
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
        ///<summary>
        /// Removes a value from the local presistence Storage.
        ///</summary>
         /// <param name="Key">The Key to remove.</param>
        public static void RemoveValue(string Key)
        {
            // Like AddOrUpdateValue, this changes memory only until Save is called.
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (settings.Contains(Key))
            {
                settings.Remove(Key);
            }
        }
    }
}
