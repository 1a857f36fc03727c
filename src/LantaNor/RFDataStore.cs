/*
 * Reads and writes one object graph per file with BinaryFormatter, resolving each file name
 * against Application.persistentDataPath through GetFullPath; any exception is logged with
 * Debug.LogError instead of being thrown.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace LantaNor
{
    /// <summary>
    /// Binary data files under Application.persistentDataPath. A failed save gives false, a failed
    /// load null.
    /// </summary>
    public static class RFDataStore
    {
        public static string GetFullPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static bool SaveBinaryDataFile(string fileName, object data)
        {
            try
            {
                // File.Create replaces any existing file of that name.
                using (FileStream stream = File.Create(GetFullPath(fileName)))
                {
                    new BinaryFormatter().Serialize(stream, data);
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Save of " + fileName + " failed: " + ex.Message);
                return false;
            }
        }

        public static object LoadBinaryDataFile(string fileName)
        {
            try
            {
                using (FileStream stream = File.OpenRead(GetFullPath(fileName)))
                {
                    // A missing file also ends in the catch, so it is logged as an error and gives
                    // null just as an unreadable one does; callers cast the result to the type
                    // they saved.
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Load of " + fileName + " failed: " + ex.Message);
                return null;
            }
        }
    }
}
