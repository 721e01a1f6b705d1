namespace ResCheckLicense {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CheckLicense {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CheckLicense() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("ResCheckLicense.CheckLicense", typeof(CheckLicense).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }

        internal static string Cancelbtn {
            get {
                return ResourceManager.GetString("Cancelbtn", resourceCulture);
            }
        }

        internal static string Changebtn {
            get {
                return ResourceManager.GetString("Changebtn", resourceCulture);
            }
        }

        internal static string ChangeID {
            get {
                return ResourceManager.GetString("ChangeID", resourceCulture);
            }
        }

        internal static string ContactInfo {
            get {
                return ResourceManager.GetString("ContactInfo", resourceCulture);
            }
        }

        internal static string CurrentID {
            get {
                return ResourceManager.GetString("CurrentID", resourceCulture);
            }
        }

        internal static string CurrentPC {
            get {
                return ResourceManager.GetString("CurrentPC", resourceCulture);
            }
        }

        internal static string DAYS {
            get {
                return ResourceManager.GetString("DAYS", resourceCulture);
            }
        }

        internal static string DENIED {
            get {
                return ResourceManager.GetString("DENIED", resourceCulture);
            }
        }

        internal static string EMPTYRESPONSE {
            get {
                return ResourceManager.GetString("EMPTYRESPONSE", resourceCulture);
            }
        }

        internal static string EXPIRED {
            get {
                return ResourceManager.GetString("EXPIRED", resourceCulture);
            }
        }

        internal static string FileLocation {
            get {
                return ResourceManager.GetString("FileLocation", resourceCulture);
            }
        }

        internal static string GuidLabel {
            get {
                return ResourceManager.GetString("GuidLabel", resourceCulture);
            }
        }

        internal static string ImportError {
            get {
                return ResourceManager.GetString("ImportError", resourceCulture);
            }
        }

        internal static string LicError {
            get {
                return ResourceManager.GetString("LicError", resourceCulture);
            }
        }

        internal static string LOCALEXPIRED {
            get {
                return ResourceManager.GetString("LOCALEXPIRED", resourceCulture);
            }
        }

        internal static string MISMATCH {
            get {
                return ResourceManager.GetString("MISMATCH", resourceCulture);
            }
        }

        internal static string NewID {
            get {
                return ResourceManager.GetString("NewID", resourceCulture);
            }
        }

        internal static string NOCONNECTION {
            get {
                return ResourceManager.GetString("NOCONNECTION", resourceCulture);
            }
        }

        internal static string NOTEXIST {
            get {
                return ResourceManager.GetString("NOTEXIST", resourceCulture);
            }
        }

        internal static string NOTSAVED {
            get {
                return ResourceManager.GetString("NOTSAVED", resourceCulture);
            }
        }

        internal static string OKbtn {
            get {
                return ResourceManager.GetString("OKbtn", resourceCulture);
            }
        }

        internal static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }

        internal static string OpenTitle {
            get {
                return ResourceManager.GetString("OpenTitle", resourceCulture);
            }
        }

        internal static string READINGERROR {
            get {
                return ResourceManager.GetString("READINGERROR", resourceCulture);
            }
        }

        internal static string TIMEHACK {
            get {
                return ResourceManager.GetString("TIMEHACK", resourceCulture);
            }
        }

        internal static string TITLE {
            get {
                return ResourceManager.GetString("TITLE", resourceCulture);
            }
        }

        internal static string UNHANDLED {
            get {
                return ResourceManager.GetString("UNHANDLED", resourceCulture);
            }
        }

        internal static string UPDATE {
            get {
                return ResourceManager.GetString("UPDATE", resourceCulture);
            }
        }

        internal static string UPDATETITLE {
            get {
                return ResourceManager.GetString("UPDATETITLE", resourceCulture);
            }
        }

        internal static string VERSIONERROR {
            get {
                return ResourceManager.GetString("VERSIONERROR", resourceCulture);
            }
        }

        internal static string WarningInfo {
            get {
                return ResourceManager.GetString("WarningInfo", resourceCulture);
            }
        }

        internal static string WhenFileGot {
            get {
                return ResourceManager.GetString("WhenFileGot", resourceCulture);
            }
        }
    }
}
