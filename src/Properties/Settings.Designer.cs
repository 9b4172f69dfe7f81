namespace FA_Analysis_Tool.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\tSELECT FirstName as FirstName, LastName as LastName, BirthDate as BirthDate, Implan" +
            "tedDate as ImplantedDate, ElectronicSerialNumber As ID, ImplantTypeID As Implant" +
            "Type, \r\n\t\tDateDiff(day,(CASE WHEN Implant.ImplantedDate Is Null Or Implant.Impl" +
            "antedDate > MinDate Then MinDate Else Implant.ImplantedDate END), EFIMeasurement" +
            ".CreationDate) As Days,\r\n\t\tConvert(float, dbo.ab_GetDataValue(1,DataValues)) Imp0" +
            "1, \r\n\t\tConvert(float, dbo.ab_GetDataValue(3,DataValues)) Imp02,\r\n\t\tConvert(fl" +
            "oat, dbo.ab_GetDataValue(6,DataValues)) Imp03,\r\n\t\tConvert(float, dbo.ab_GetDataV" +
            "alue(10,DataValues)) Imp04,\r\n\t\tConvert(float, dbo.ab_GetDataValue(15,DataValues" +
            ")) Imp05,\r\n\t\tConvert(float, dbo.ab_GetDataValue(21,DataValues)) Imp06,\r\n\t\tConv" +
            "ert(float, dbo.ab_GetDataValue(28,DataValues)) Imp07,\r\n\t\tConvert(float, dbo.ab_" +
            "GetDataValue(36,DataValues)) Imp08,\r\n\t\tConvert(float, dbo.ab_GetDataValue(45,Da" +
            "taValues)) Imp09,\r\n\t\tConvert(float, dbo.ab_GetDataValue(55,DataValues)) Imp10,\r" +
            "\n\t\tConvert(float, dbo.ab_GetDataValue(66,DataValues)) Imp11,\r\n\t\tConvert(float, " +
            "dbo.ab_GetDataValue(78,DataValues)) Imp12,\r\n\t\tConvert(float, dbo.ab_GetDataValue" +
            "(91,DataValues)) Imp13,\r\n\t\tConvert(float, dbo.ab_GetDataValue(105,DataValues)) Im" +
            "p14,\r\n\t\tConvert(float, dbo.ab_GetDataValue(120,DataValues)) Imp15,\r\n\t\tConvert(fl" +
            "oat, dbo.ab_GetDataValue(136,DataValues)) Imp16,\t\r\n\t\tImplant.SideTypeID As Sides\r" +
            "\n\tFrom EFIMeasurement Inner Join Implant On Implant.ImplantID = EFIMeasurement.Im" +
            "plantID\r\n\tINNER JOIN Patient On Patient.PatientID = Implant.PatientID\r\n\tINNER JOIN" +
            "\r\n\t(\r\n\t\tSELECT EFIMeasurementID, MIN(EFIMeasurement.CreationDate) Over(Partition " +
            "By EFIMeasurement.ImplantID) As MinDate\r\n\t\tFROM EFIMeasurement\r\n\t) A On A.EFIMe" +
            "asurementID =EFIMeasurement.EFIMeasurementID\r\n\tWHERE Patient.Archived = $I1$  A" +
            "nd EFIMeasurement.Archived = $I2$ And Implant.ImplantTypeID >= $I3$ And Implant." +
            "IsActive > $I4$ And Implant.Archived = $I5$\r\n\tORDER By EFIMeasurement.ImplantID," +
            " EFIMeasurement.CreationDate")]
        public string GetValidationDataSql {
            get {
                return ((string)(this["GetValidationDataSql"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Production")]
        public string RunMode {
            get {
                return ((string)(this["RunMode"]));
            }
            set {
                this["RunMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CenterId {
            get {
                return ((string)(this["CenterId"]));
            }
            set {
                this["CenterId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
            set {
                this["UserName"] = value;
            }
        }
    }
}
