namespace Service.Localization.Strings.Services.Alrilix.Reporting {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class PaymentSystemResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PaymentSystemResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Services.Alrilix.Reporting.PaymentSystem" +
                            "Resources", typeof(PaymentSystemResources).Assembly);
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
        
        public static string ColumnCardNumber {
            get {
                return ResourceManager.GetString("ColumnCardNumber", resourceCulture);
            }
        }
        
        public static string ColumnCardType {
            get {
                return ResourceManager.GetString("ColumnCardType", resourceCulture);
            }
        }
        
        public static string ColumnComission {
            get {
                return ResourceManager.GetString("ColumnComission", resourceCulture);
            }
        }
        
        public static string ColumnComissionFirm {
            get {
                return ResourceManager.GetString("ColumnComissionFirm", resourceCulture);
            }
        }
        
        public static string ColumnDate {
            get {
                return ResourceManager.GetString("ColumnDate", resourceCulture);
            }
        }
        
        public static string ColumnDirection {
            get {
                return ResourceManager.GetString("ColumnDirection", resourceCulture);
            }
        }
        
        public static string ColumnSum {
            get {
                return ResourceManager.GetString("ColumnSum", resourceCulture);
            }
        }
        
        public static string ColumnSumMinusComission {
            get {
                return ResourceManager.GetString("ColumnSumMinusComission", resourceCulture);
            }
        }
        
        public static string Direction_Credit {
            get {
                return ResourceManager.GetString("Direction_Credit", resourceCulture);
            }
        }
        
        public static string Direction_Debet {
            get {
                return ResourceManager.GetString("Direction_Debet", resourceCulture);
            }
        }
        
        public static string EmailBody {
            get {
                return ResourceManager.GetString("EmailBody", resourceCulture);
            }
        }
        
        public static string EmailSubject {
            get {
                return ResourceManager.GetString("EmailSubject", resourceCulture);
            }
        }
        
        public static string ErrorMailBody {
            get {
                return ResourceManager.GetString("ErrorMailBody", resourceCulture);
            }
        }
        
        public static string ErrorMailSubject {
            get {
                return ResourceManager.GetString("ErrorMailSubject", resourceCulture);
            }
        }
        
        public static string ExcelFileName {
            get {
                return ResourceManager.GetString("ExcelFileName", resourceCulture);
            }
        }
        
        public static string ExcelTitle {
            get {
                return ResourceManager.GetString("ExcelTitle", resourceCulture);
            }
        }
        
        public static string LoginNotFound {
            get {
                return ResourceManager.GetString("LoginNotFound", resourceCulture);
            }
        }
        
        public static string NoDataMailBody {
            get {
                return ResourceManager.GetString("NoDataMailBody", resourceCulture);
            }
        }
        
        public static string NoDataMailSubject {
            get {
                return ResourceManager.GetString("NoDataMailSubject", resourceCulture);
            }
        }
        
        public static string NoEmail {
            get {
                return ResourceManager.GetString("NoEmail", resourceCulture);
            }
        }
        
        public static string ParsingErrorPrefix {
            get {
                return ResourceManager.GetString("ParsingErrorPrefix", resourceCulture);
            }
        }
        
        public static string SearchPatterns_Comission {
            get {
                return ResourceManager.GetString("SearchPatterns_Comission", resourceCulture);
            }
        }
        
        public static string SearchPatterns_ComissionFirm {
            get {
                return ResourceManager.GetString("SearchPatterns_ComissionFirm", resourceCulture);
            }
        }
        
        public static string SearchPatterns_Credit {
            get {
                return ResourceManager.GetString("SearchPatterns_Credit", resourceCulture);
            }
        }
        
        public static string SearchPatterns_Debet {
            get {
                return ResourceManager.GetString("SearchPatterns_Debet", resourceCulture);
            }
        }
        
        public static string SearchPatterns_FullSum {
            get {
                return ResourceManager.GetString("SearchPatterns_FullSum", resourceCulture);
            }
        }
        
        public static string SearchPatterns_MasterCard {
            get {
                return ResourceManager.GetString("SearchPatterns_MasterCard", resourceCulture);
            }
        }
        
        public static string SearchPatterns_Period {
            get {
                return ResourceManager.GetString("SearchPatterns_Period", resourceCulture);
            }
        }
        
        public static string SearchPatterns_Visa {
            get {
                return ResourceManager.GetString("SearchPatterns_Visa", resourceCulture);
            }
        }
        
        public static string ValidationErrorPrefix {
            get {
                return ResourceManager.GetString("ValidationErrorPrefix", resourceCulture);
            }
        }
    }
}
