/*
 * Looks up localized strings from the ResCheckLicense.CheckLicense resources in the assembly that
 * holds ResourceCheckLicense. The culture is fixed at construction: en-US by default, or the given
 * name. GetString returns null for a missing key, and an unknown culture name throws from the
 * CultureInfo constructor.
 */
using System.Reflection;
using System.Globalization;
using System.Resources;

namespace CheckLicense
{
    public class Resourcer
    {
        private System.Resources.ResourceManager m_ResourceManager;
        private System.Globalization.CultureInfo  m_CInfo;
        private ResourceManager Resources
        {
            get
            {
                return m_ResourceManager;
            }
        }
        public Resourcer()
        {
            m_ResourceManager = new System.Resources.ResourceManager("ResCheckLicense.CheckLicense", System.Reflection.Assembly.GetAssembly(typeof(ResCheckLicense.ResourceCheckLicense)));
            m_CInfo = new CultureInfo("en-US", true);
        }
        public Resourcer(string culture)
        {
            m_ResourceManager = new System.Resources.ResourceManager("ResCheckLicense.CheckLicense", System.Reflection.Assembly.GetAssembly(typeof(ResCheckLicense.ResourceCheckLicense)));
            // Passing true lets the user's overrides of the system culture settings apply.
            m_CInfo = new CultureInfo(culture, true);
        }

        public string GetResourceString(string str)
        {
            return m_ResourceManager.GetString(str, m_CInfo);
        }
    }
}
