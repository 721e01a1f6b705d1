/*
 * Looks up localized strings from a resource set stored in the assembly that holds
 * ResLicenseView.ResourceView. The culture for a lookup is either fixed when the instance is built
 * or read from saved user settings each time. Those settings fall back to the current culture when
 * empty, and SetCulture checks a culture name before saving it.
 */
using System.Resources;

namespace LicenseView
{
    public class SResourcer
    {
        private ResourceManager m_ResourceManager=null;
        public System.Globalization.CultureInfo m_CInfo = null;

        private ResourceManager Resources
        {
            get
            {
                return m_ResourceManager;
            }
        }

        public SResourcer()
        {
            m_ResourceManager = new ResourceManager("ResLicenseView.Resources.LicenseView", System.Reflection.Assembly.GetAssembly(typeof(ResLicenseView.ResourceView)));
        }

        public SResourcer(string culture)
        {
            m_ResourceManager = new ResourceManager("ResLicenseView.Resources.LicenseView", System.Reflection.Assembly.GetAssembly(typeof(ResLicenseView.ResourceView)));
            // The true argument lets user overrides of the culture's settings apply, and a name
            // the system does not know throws here, so no instance is created.
            m_CInfo = new System.Globalization.CultureInfo(culture, true);
        }

        public string GetResourceString(string str)
        {
            // An instance made with a culture keeps it. One made without reads the saved culture
            // again on every lookup, so a change stored by SetCulture takes effect on its next call.
            System.Globalization.CultureInfo cInfo = m_CInfo ?? new System.Globalization.CultureInfo(SResourcer.GetCulture(), true);
            return m_ResourceManager.GetString(str, cInfo);
        }

        public static string GetCulture()
        {
            string culture = Properties.Settings.Default.Culture;
            // When no culture has been saved yet, lookups follow the current thread culture.
            if (string.IsNullOrEmpty(culture))
                return System.Globalization.CultureInfo.CurrentCulture.ToString();
            else
                return culture;
        }

        public static bool SetCulture(string str)
        {
            try
            {
                // Building a CultureInfo checks the name. An unknown name throws, the catch
                // returns false, and the saved setting is left as it was. Saving cInfo.ToString()
                // stores the normalized name, so "de-de" is saved as "de-DE".
                System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo(str);
                Properties.Settings.Default.Culture = cInfo.ToString();
                Properties.Settings.Default.Save();
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
