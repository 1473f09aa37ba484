namespace VALNEVIK.Huxley.UpgradeUtility.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <s" +
            "tring>CreateFKConstraints</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection CreateDatabaseConstraintsScripts {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["CreateDatabaseConstraintsScripts"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <s" +
            "tring>CreateTables</string>\r\n  <string>CreateTablesMigrator</string>\r\n  <string>C" +
            "reateIndexes</string>\r\n  <string>InsertDbVersionInfo</string>\r\n  <string>InsertD" +
            "efaultTags</string>\r\n  <string>InsertDefaultRoles</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection CreateDatabaseScripts {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["CreateDatabaseScripts"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <s" +
            "tring>DropTablesMigrator</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection DropMigratorTableScript {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["DropMigratorTableScript"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=.\\VALNEVIKData;Initial Catalog=newdb;Integrated Security=True")]
        public string newdbConnectionString {
            get {
                return ((string)(this["newdbConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=C:\\DataFiles\\Migrate.sdf")]
        public string MigrateConnectionString {
            get {
                return ((string)(this["MigrateConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=C:\\DataFiles\\Migrate.sdf")]
        public string VALNEVIKConnectionString {
            get {
                return ((string)(this["VALNEVIKConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=C:\\Huxley\\Migrator\\Import\\Sql Scripts\\Huxley Schema\\Clearwtr.sdf")]
        public string ClearwtrConnectionString {
            get {
                return ((string)(this["ClearwtrConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=C:\\Projects\\Huxley_Phase2\\Import\\Sql Scripts\\Huxley Schema\\Clearwtr.sdf")]
        public string ClearwtrConnectionString1 {
            get {
                return ((string)(this["ClearwtrConnectionString1"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=D:\\Projects\\Main\\Import\\Sql Scripts\\Huxley Schema\\Clearwtr.sdf")]
        public string ClearwtrConnectionString3 {
            get {
                return ((string)(this["ClearwtrConnectionString3"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=D:\\Huxley\\Phase2\\Import\\Sql Scripts\\Huxley Schema\\Clearwtr.sdf")]
        public string ClearwtrConnectionString2 {
            get {
                return ((string)(this["ClearwtrConnectionString2"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=C:\\Users\\Public\\Documents\\VALNEVIK\\My AccountRight Files\\TestReportableFil" +
            "e001.sdf")]
        public string TestReportableFile001ConnectionString {
            get {
                return ((string)(this["TestReportableFile001ConnectionString"]));
            }
        }
    }
}
