/*
 * The hand-written half of the settings class. Mono's settings provider writes a user setting
 * that was never read, or read but not changed, as an empty value and then reads it back empty,
 * so Save first marks every user setting as set to its own current value.
 */
using System.Configuration;

namespace DordaVel.Properties
{
    internal sealed partial class Settings
    {
        public override void Save()
        {
            foreach (SettingsProperty ozellik in Properties)
            {
                if (ozellik.Attributes[typeof(UserScopedSettingAttribute)] != null)
                    this[ozellik.Name] = this[ozellik.Name];
            }
            base.Save();
        }
    }
}
