// 替身：框架的辅助程序集（Framework.Assistant）与配置管理（Framework.workflow.WFCommon.Configuration）。
using System;
using System.Configuration;

namespace Framework.Assistant
{
    public static class Utility
    {
        public static string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }
    }
}

namespace Framework.workflow.WFCommon.Configuration
{
    public static class WFConfigurationManagement
    {
        /// <summary>
        /// 附件上传的配置值，即同名的 appSetting
        /// </summary>
        public static object GetWFFileUploadValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
