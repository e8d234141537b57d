namespace Service.Localization.Strings.Services.Service.Core.Common {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Services.Service.Core.Common.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AddVirtualCardSmsTemplate {
            get {
                return ResourceManager.GetString("AddVirtualCardSmsTemplate", resourceCulture);
            }
        }
        
        public static string BraratroBizSmsRegisterNewUserOrPasswordChange {
            get {
                return ResourceManager.GetString("BraratroBizSmsRegisterNewUserOrPasswordChange", resourceCulture);
            }
        }
        
        public static string JalneLioSmsLoginPasswordMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsLoginPasswordMessageFormat", resourceCulture);
            }
        }
        
        public static string OperationCanBeRetriedAfterFormat {
            get {
                return ResourceManager.GetString("OperationCanBeRetriedAfterFormat", resourceCulture);
            }
        }
        
        public static string OperationIsBlockedFormat {
            get {
                return ResourceManager.GetString("OperationIsBlockedFormat", resourceCulture);
            }
        }
        
        public static string RestaurateurSmsRegistrationMessageFormat {
            get {
                return ResourceManager.GetString("RestaurateurSmsRegistrationMessageFormat", resourceCulture);
            }
        }
        
        public static string RestaurateurSmsWelcomeMessageFormat {
            get {
                return ResourceManager.GetString("RestaurateurSmsWelcomeMessageFormat", resourceCulture);
            }
        }
        
        public static string UserIsInBlackList {
            get {
                return ResourceManager.GetString("UserIsInBlackList", resourceCulture);
            }
        }
    }
}
