/*
 * Copies the board configuration between a BoardSetting object and the application's stored
 * settings, in both directions. LoadSettings fills the object from Settings.Default. SaveSettings
 * writes it back and persists it. The two methods list the same fields under differing names, for
 * example PrivateGuid and GuidPrivate, or ClassLevelId and ClassLevel, so a new field must be
 * added to both. The SignalR client reads MebCode and GuidPrivate on every request, so saved
 * values take effect at once. ServerAddress and ServerPort are used only when a client is
 * constructed.
 */
using RenvoVan.Models.InteractiveBoard;

namespace DordaVel.WebServerEngine.Models
{
    public static class BoardSettingsExtension
    {
        /// <summary>
        /// Overwrites every listed property of the given object with the stored value; nothing is
        /// persisted here.
        /// </summary>
        public static void LoadSettings(this BoardSetting BoardSettings)
        {
            BoardSettings.PrivateGuid = Properties.Settings.Default.GuidPrivate;
            BoardSettings.ServerAddressIsIp = Properties.Settings.Default.ServerAddressIsIp;
            BoardSettings.ServerAddress = Properties.Settings.Default.ServerAddress;
            BoardSettings.ServerPort = Properties.Settings.Default.ServerPort;
            BoardSettings.EducationType = Properties.Settings.Default.EducationType;
            BoardSettings.LocationIsClass = Properties.Settings.Default.LocationIsClass;
            BoardSettings.ClassLevelId = Properties.Settings.Default.ClassLevel;
            BoardSettings.Branch = Properties.Settings.Default.Branch;
            BoardSettings.Location = Properties.Settings.Default.Location;
            BoardSettings.LocationIsClassPm = Properties.Settings.Default.LocationIsClassPm;
            BoardSettings.ClassLevelIdPm = Properties.Settings.Default.ClassLevelPm;
            BoardSettings.BranchPm = Properties.Settings.Default.BranchPm;
            BoardSettings.LocationPm = Properties.Settings.Default.LocationPm;
            BoardSettings.Description = Properties.Settings.Default.Description;
            BoardSettings.MebCode = Properties.Settings.Default.MebCode;
        }

        /// <summary>
        /// Saving GuidPrivate changes the key that CheckPrivateGuidAttribute and the SignalR
        /// command filter compare against.
        /// </summary>
        public static void SaveSettings(this BoardSetting BoardSettings)
        {
            Properties.Settings.Default.GuidPrivate = BoardSettings.PrivateGuid;
            Properties.Settings.Default.ServerAddressIsIp = BoardSettings.ServerAddressIsIp;
            Properties.Settings.Default.ServerAddress = BoardSettings.ServerAddress;
            Properties.Settings.Default.ServerPort = BoardSettings.ServerPort;
            Properties.Settings.Default.EducationType = BoardSettings.EducationType;
            Properties.Settings.Default.LocationIsClass = BoardSettings.LocationIsClass;
            Properties.Settings.Default.ClassLevel = BoardSettings.ClassLevelId;
            Properties.Settings.Default.Branch = BoardSettings.Branch;
            Properties.Settings.Default.Location = BoardSettings.Location;
            Properties.Settings.Default.LocationIsClassPm = BoardSettings.LocationIsClassPm;
            Properties.Settings.Default.ClassLevelPm = BoardSettings.ClassLevelIdPm;
            Properties.Settings.Default.BranchPm = BoardSettings.BranchPm;
            Properties.Settings.Default.LocationPm = BoardSettings.LocationPm;
            Properties.Settings.Default.Description = BoardSettings.Description;
            Properties.Settings.Default.MebCode = BoardSettings.MebCode;

            // Without Save, the new values would last only in memory for this process.
            Properties.Settings.Default.Save();
        }
    }
}
