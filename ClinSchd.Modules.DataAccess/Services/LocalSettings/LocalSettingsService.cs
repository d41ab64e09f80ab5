/*
 * Keeps this user's settings as "name=value" lines in one text file and holds nothing in memory:
 * every read parses the whole file again, and every save reads it, changes one entry and writes it
 * all back. Flags are stored as the text of bool.ToString ("True" or "False"), so they can also be
 * read as strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.DataAccess.Services.LocalSettings
{
    /// <summary>
    /// Settings of this user on this machine, kept as "name=value" lines in a file of the user's
    /// application-data folder. A setting never saved reads as null.
    /// </summary>
    public class LocalSettingsService
    {
        private static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Keys.UsersTempFolder, "LocalSettings.txt");

        public bool? GetLocalSettingBool(string name)
        {
            bool value;
            // Only text bool.TryParse accepts counts, such as "True" or "false"; a missing setting
            // or any other text, such as "yes", gives null.
            return bool.TryParse(GetLocalSettingString(name), out value) ? value : (bool?)null;
        }

        public string GetLocalSettingString(string name)
        {
            string value;
            return Read().TryGetValue(name, out value) ? value : null;
        }

        public void SaveLocalSetting(string name, bool value)
        {
            SaveLocalSetting(name, value.ToString());
        }

        public void SaveLocalSetting(string name, string value)
        {
            // Reading first keeps every other saved setting when the file is written back whole.
            var settings = Read();
            settings[name] = value;
            // The folder may not exist yet on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllLines(SettingsFile, settings.Select(setting => setting.Key + "=" + setting.Value));
        }

        public void ClearLocalSettings()
        {
            if (File.Exists(SettingsFile))
                File.Delete(SettingsFile);
        }

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(SettingsFile))
                return new Dictionary<string, string>();
            // Lines without '=' are dropped, and the name ends at the first '=', so "a=b=c" gives
            // name "a" and value "b=c".
            return File.ReadAllLines(SettingsFile).Where(line => line.Contains("="))
                .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
        }
    }
}
