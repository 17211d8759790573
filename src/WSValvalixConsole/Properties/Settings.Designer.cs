namespace WSValvalixConsole.Properties
{
    using System.CodeDom.Compiler;
    using System.Configuration;
    using System.Diagnostics;

    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings) SettingsBase.Synchronized(new Settings()));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [ApplicationScopedSetting, DebuggerNonUserCode, SpecialSetting(SpecialSetting.WebServiceUrl), DefaultSettingValue("https://ws.service-host.example/TransferFiles.asmx")]
        public string WSValvalixConsole_WSValvalix_TransferFiles
        {
            get
            {
                return (string) this["WSValvalixConsole_WSValvalix_TransferFiles"];
            }
        }

        [SpecialSetting(SpecialSetting.WebServiceUrl), ApplicationScopedSetting, DefaultSettingValue("https://ws.service-host.example/UpdateService.asmx"), DebuggerNonUserCode]
        public string WSValvalixConsole_WSUpdate_UpdateService
        {
            get
            {
                return (string) this["WSValvalixConsole_WSUpdate_UpdateService"];
            }
        }
    }
}
