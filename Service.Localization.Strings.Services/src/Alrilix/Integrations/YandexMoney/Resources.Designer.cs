namespace Service.Localization.Strings.Services.Alrilix.Integrations.YandexMoney {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Services.Alrilix.Integrations.YandexMoney.Resour" +
                            "ces", typeof(Resources).Assembly);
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
        
        public static string ErrorCodeAndMessage {
            get {
                return ResourceManager.GetString("ErrorCodeAndMessage", resourceCulture);
            }
        }
        
        public static string YmErrorMessage10 {
            get {
                return ResourceManager.GetString("YmErrorMessage10", resourceCulture);
            }
        }
        
        public static string YmErrorMessage11 {
            get {
                return ResourceManager.GetString("YmErrorMessage11", resourceCulture);
            }
        }
        
        public static string YmErrorMessage12 {
            get {
                return ResourceManager.GetString("YmErrorMessage12", resourceCulture);
            }
        }
        
        public static string YmErrorMessage14 {
            get {
                return ResourceManager.GetString("YmErrorMessage14", resourceCulture);
            }
        }
        
        public static string YmErrorMessage15 {
            get {
                return ResourceManager.GetString("YmErrorMessage15", resourceCulture);
            }
        }
        
        public static string YmErrorMessage16 {
            get {
                return ResourceManager.GetString("YmErrorMessage16", resourceCulture);
            }
        }
        
        public static string YmErrorMessage17 {
            get {
                return ResourceManager.GetString("YmErrorMessage17", resourceCulture);
            }
        }
        
        public static string YmErrorMessage18 {
            get {
                return ResourceManager.GetString("YmErrorMessage18", resourceCulture);
            }
        }
        
        public static string YmErrorMessage19 {
            get {
                return ResourceManager.GetString("YmErrorMessage19", resourceCulture);
            }
        }
        
        public static string YmErrorMessage201 {
            get {
                return ResourceManager.GetString("YmErrorMessage201", resourceCulture);
            }
        }
        
        public static string YmErrorMessage21 {
            get {
                return ResourceManager.GetString("YmErrorMessage21", resourceCulture);
            }
        }
        
        public static string YmErrorMessage26 {
            get {
                return ResourceManager.GetString("YmErrorMessage26", resourceCulture);
            }
        }
        
        public static string YmErrorMessage30 {
            get {
                return ResourceManager.GetString("YmErrorMessage30", resourceCulture);
            }
        }
        
        public static string YmErrorMessage31 {
            get {
                return ResourceManager.GetString("YmErrorMessage31", resourceCulture);
            }
        }
        
        public static string YmErrorMessage40 {
            get {
                return ResourceManager.GetString("YmErrorMessage40", resourceCulture);
            }
        }
        
        public static string YmErrorMessage41 {
            get {
                return ResourceManager.GetString("YmErrorMessage41", resourceCulture);
            }
        }
        
        public static string YmErrorMessage42 {
            get {
                return ResourceManager.GetString("YmErrorMessage42", resourceCulture);
            }
        }
        
        public static string YmErrorMessage43 {
            get {
                return ResourceManager.GetString("YmErrorMessage43", resourceCulture);
            }
        }
        
        public static string YmErrorMessage44 {
            get {
                return ResourceManager.GetString("YmErrorMessage44", resourceCulture);
            }
        }
        
        public static string YmErrorMessage45 {
            get {
                return ResourceManager.GetString("YmErrorMessage45", resourceCulture);
            }
        }
        
        public static string YmErrorMessage46 {
            get {
                return ResourceManager.GetString("YmErrorMessage46", resourceCulture);
            }
        }
        
        public static string YmErrorMessage48 {
            get {
                return ResourceManager.GetString("YmErrorMessage48", resourceCulture);
            }
        }
        
        public static string YmErrorMessage50 {
            get {
                return ResourceManager.GetString("YmErrorMessage50", resourceCulture);
            }
        }
        
        public static string YmErrorMessage51 {
            get {
                return ResourceManager.GetString("YmErrorMessage51", resourceCulture);
            }
        }
        
        public static string YmErrorMessage53 {
            get {
                return ResourceManager.GetString("YmErrorMessage53", resourceCulture);
            }
        }
        
        public static string YmErrorMessage55 {
            get {
                return ResourceManager.GetString("YmErrorMessage55", resourceCulture);
            }
        }
        
        public static string YmOperationInProcessing {
            get {
                return ResourceManager.GetString("YmOperationInProcessing", resourceCulture);
            }
        }
        
        public static string YmUnknowError {
            get {
                return ResourceManager.GetString("YmUnknowError", resourceCulture);
            }
        }
    }
}
