/*
 * Application and user settings of the board program, in the form the settings designer writes:
 * one typed property per setting with its default value. User-scoped values can be changed and
 * saved with Save(); application-scoped ones are read-only.
 */
namespace DordaVel.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid GuidPrivate
        {
            get { return ((global::System.Guid)(this["GuidPrivate"])); }
            set { this["GuidPrivate"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6f1c2a9e-3b7d-4e58-9a41-2c0d7b5e8f13")]
        public global::System.Guid GuidCommon
        {
            get { return ((global::System.Guid)(this["GuidCommon"])); }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public global::System.Boolean ServerAddressIsIp
        {
            get { return ((global::System.Boolean)(this["ServerAddressIsIp"])); }
            set { this["ServerAddressIsIp"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public global::System.String ServerAddress
        {
            get { return ((global::System.String)(this["ServerAddress"])); }
            set { this["ServerAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5080")]
        public global::System.Int32 ServerPort
        {
            get { return ((global::System.Int32)(this["ServerPort"])); }
            set { this["ServerPort"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AllDay")]
        public global::RenvoVan.Models.InteractiveBoard.EducationType EducationType
        {
            get { return ((global::RenvoVan.Models.InteractiveBoard.EducationType)(this["EducationType"])); }
            set { this["EducationType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public global::System.Boolean LocationIsClass
        {
            get { return ((global::System.Boolean)(this["LocationIsClass"])); }
            set { this["LocationIsClass"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public global::System.Int32 ClassLevel
        {
            get { return ((global::System.Int32)(this["ClassLevel"])); }
            set { this["ClassLevel"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String Branch
        {
            get { return ((global::System.String)(this["Branch"])); }
            set { this["Branch"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String Location
        {
            get { return ((global::System.String)(this["Location"])); }
            set { this["Location"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public global::System.Boolean LocationIsClassPm
        {
            get { return ((global::System.Boolean)(this["LocationIsClassPm"])); }
            set { this["LocationIsClassPm"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public global::System.Int32 ClassLevelPm
        {
            get { return ((global::System.Int32)(this["ClassLevelPm"])); }
            set { this["ClassLevelPm"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String BranchPm
        {
            get { return ((global::System.String)(this["BranchPm"])); }
            set { this["BranchPm"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String LocationPm
        {
            get { return ((global::System.String)(this["LocationPm"])); }
            set { this["LocationPm"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String Description
        {
            get { return ((global::System.String)(this["Description"])); }
            set { this["Description"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public global::System.Int64 MebCode
        {
            get { return ((global::System.Int64)(this["MebCode"])); }
            set { this["MebCode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:5080")]
        public global::System.String TahtaApiBaseUrl
        {
            get { return ((global::System.String)(this["TahtaApiBaseUrl"])); }
            set { this["TahtaApiBaseUrl"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://{0}:{1}/api/health/{2}")]
        public global::System.String HealthCheckUrl
        {
            get { return ((global::System.String)(this["HealthCheckUrl"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://{0}:{1}/api/boards/register")]
        public global::System.String RegisterBoardUrl
        {
            get { return ((global::System.String)(this["RegisterBoardUrl"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://{0}:{1}/hubs/tahta")]
        public global::System.String SignalRUrl
        {
            get { return ((global::System.String)(this["SignalRUrl"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ReceiveRequest")]
        public global::System.String SignalRListenMethode
        {
            get { return ((global::System.String)(this["SignalRListenMethode"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SendRequest")]
        public global::System.String SignalRServerRequestMethode
        {
            get { return ((global::System.String)(this["SignalRServerRequestMethode"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SendResponse")]
        public global::System.String SignalRResponseMethode
        {
            get { return ((global::System.String)(this["SignalRResponseMethode"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LongPolling")]
        public global::Microsoft.AspNetCore.Http.Connections.HttpTransportType SignalRHttpTransportType
        {
            get { return ((global::Microsoft.AspNetCore.Http.Connections.HttpTransportType)(this["SignalRHttpTransportType"])); }
        }
    }
}
