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
    public class PaymentProcessorsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PaymentProcessorsResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Services.Alrilix.Reporting.PaymentProcessor" +
                            "sResources", typeof(PaymentProcessorsResources).Assembly);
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
        
        public static string BindCount {
            get {
                return ResourceManager.GetString("BindCount", resourceCulture);
            }
        }
        
        public static string BindCountSuccess {
            get {
                return ResourceManager.GetString("BindCountSuccess", resourceCulture);
            }
        }
        
        public static string ChequeCount {
            get {
                return ResourceManager.GetString("ChequeCount", resourceCulture);
            }
        }
        
        public static string ChequeCountWithActivatedPromocode {
            get {
                return ResourceManager.GetString("ChequeCountWithActivatedPromocode", resourceCulture);
            }
        }
        
        public static string ChequeSum {
            get {
                return ResourceManager.GetString("ChequeSum", resourceCulture);
            }
        }
        
        public static string ChequeSumWithActivatedPromocode {
            get {
                return ResourceManager.GetString("ChequeSumWithActivatedPromocode", resourceCulture);
            }
        }
        
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        public static string MarketingCampaign {
            get {
                return ResourceManager.GetString("MarketingCampaign", resourceCulture);
            }
        }
        
        public static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }
        
        public static string OrderTips {
            get {
                return ResourceManager.GetString("OrderTips", resourceCulture);
            }
        }
        
        public static string OrganizationsCount {
            get {
                return ResourceManager.GetString("OrganizationsCount", resourceCulture);
            }
        }
        
        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }
        
        public static string PaymentCardBinding {
            get {
                return ResourceManager.GetString("PaymentCardBinding", resourceCulture);
            }
        }
        
        public static string PaymentCardCredentialsType_Delivery {
            get {
                return ResourceManager.GetString("PaymentCardCredentialsType_Delivery", resourceCulture);
            }
        }
        
        public static string PaymentCardCredentialsType_FirstDelivery {
            get {
                return ResourceManager.GetString("PaymentCardCredentialsType_FirstDelivery", resourceCulture);
            }
        }
        
        public static string PaymentCardCredentialsType_Order {
            get {
                return ResourceManager.GetString("PaymentCardCredentialsType_Order", resourceCulture);
            }
        }
        
        public static string PaymentsCount {
            get {
                return ResourceManager.GetString("PaymentsCount", resourceCulture);
            }
        }
        
        public static string PaymentsCountSum {
            get {
                return ResourceManager.GetString("PaymentsCountSum", resourceCulture);
            }
        }
        
        public static string PaymentsReturnSum {
            get {
                return ResourceManager.GetString("PaymentsReturnSum", resourceCulture);
            }
        }
        
        public static string Refund {
            get {
                return ResourceManager.GetString("Refund", resourceCulture);
            }
        }
        
        public static string ReturnedPaymentsCount {
            get {
                return ResourceManager.GetString("ReturnedPaymentsCount", resourceCulture);
            }
        }
        
        public static string SuccessPaymentsCount {
            get {
                return ResourceManager.GetString("SuccessPaymentsCount", resourceCulture);
            }
        }
        
        public static string TotalActivatedCheque {
            get {
                return ResourceManager.GetString("TotalActivatedCheque", resourceCulture);
            }
        }
        
        public static string TotalCheque {
            get {
                return ResourceManager.GetString("TotalCheque", resourceCulture);
            }
        }
        
        public static string TotalOrganizations {
            get {
                return ResourceManager.GetString("TotalOrganizations", resourceCulture);
            }
        }
        
        public static string UnsuccessPaymentsCount {
            get {
                return ResourceManager.GetString("UnsuccessPaymentsCount", resourceCulture);
            }
        }
    }
}
