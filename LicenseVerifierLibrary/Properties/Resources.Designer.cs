namespace LicenseVerifierLibrary.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LicenseVerifierLibrary.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AutoUpdater {
            get {
                return ResourceManager.GetString("AutoUpdater", resourceCulture);
            }
        }
        
        internal static string IniFile {
            get {
                return ResourceManager.GetString("IniFile", resourceCulture);
            }
        }
        
        internal static string InnerFile {
            get {
                return ResourceManager.GetString("InnerFile", resourceCulture);
            }
        }
        
        internal static string LicenseTools {
            get {
                return ResourceManager.GetString("LicenseTools", resourceCulture);
            }
        }
        
        internal static string MainFile {
            get {
                return ResourceManager.GetString("MainFile", resourceCulture);
            }
        }
        
        internal static string PassUp {
            get {
                return ResourceManager.GetString("PassUp", resourceCulture);
            }
        }
        
        internal static string Set_Name {
            get {
                return ResourceManager.GetString("Set_Name", resourceCulture);
            }
        }
        
        internal static string SubPath {
            get {
                return ResourceManager.GetString("SubPath", resourceCulture);
            }
        }
        
        internal static string TxtLink {
            get {
                return ResourceManager.GetString("TxtLink", resourceCulture);
            }
        }
        
        internal static string ZipLink {
            get {
                return ResourceManager.GetString("ZipLink", resourceCulture);
            }
        }
    }
}
