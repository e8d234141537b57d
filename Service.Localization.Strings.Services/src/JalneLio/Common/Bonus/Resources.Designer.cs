#pragma warning disable 1591

namespace Service.Localization.Strings.Services.JalneLio.Common.Bonus {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Services.JalneLio.Common.Bonus.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string DefaultGuestName {
            get {
                return ResourceManager.GetString("DefaultGuestName", resourceCulture);
            }
        }
        
        public static string PromoCodeLifeTimeText {
            get {
                return ResourceManager.GetString("PromoCodeLifeTimeText", resourceCulture);
            }
        }
        
        public static string PromoCodeLifeTimeTextNoRegistrationTime {
            get {
                return ResourceManager.GetString("PromoCodeLifeTimeTextNoRegistrationTime", resourceCulture);
            }
        }
        
        public static string BraratroBizIsTestOrganizationFooter {
            get {
                return ResourceManager.GetString("BraratroBizIsTestOrganizationFooter", resourceCulture);
            }
        }
    }
}
