namespace jalneLio.Common.Hibernate.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("jalneLio.Common.Hibernate.Properties.Resources", typeof(Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IF (COLUMNPROPERTY(OBJECT_ID(&apos;{0}&apos;, &apos;U&apos;), &apos;{1}&apos;, &apos;ColumnId&apos;) IS NOT NULL)
        ///BEGIN
        ///  DECLARE @sql nvarchar(4000)
        ///  WHILE 1=1
        ///  BEGIN
        ///    SELECT TOP 1 @sql = N&apos;alter table {0} drop constraint &apos; + d.name
        ///      FROM sys.tables t
        ///        JOIN sys.default_constraints d ON d.parent_object_id = t.object_id
        ///        JOIN sys.columns c ON c.object_id = t.object_id
        ///          AND c.column_id = d.parent_column_id
        ///      WHERE t.name = &apos;{0}&apos;
        ///        AND c.name = &apos;{1}&apos;
        ///    IF @@ROWCOUNT = 0
        ///      BREAK
        ///    EXEC(@sql)
        ///  END
        ///  ALTER TABLE {0} DROP COLUMN {1}
        ///END
        ///....
        /// </summary>
        internal static string DropColumnIfExists {
            get {
                return ResourceManager.GetString("DropColumnIfExists", resourceCulture);
            }
        }
    }
}
