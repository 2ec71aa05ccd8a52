using Newtonsoft.Json;
using System;

namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// 插件映射类
    /// </summary>
    public class PlugPackageInfo
    {
        /// <summary>
        /// 标识
        /// </summary>
        public String Identity { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public String Version { get; set; }

        /// <summary>
        /// 负责人
        /// </summary>
        [JsonIgnore()]
        public String Principal { get; set; }

        /// <summary>
        /// 升级中文描述
        /// </summary>
        [JsonIgnore()]
        public string UpgradeCnDesc { get; set; } = "";

        /// <summary>
        /// 升级英文描述
        /// </summary>
        [JsonIgnore()]
        public string UpgradeEnDesc { get; set; } = "";

        /// <summary>
        /// 描述
        /// </summary>
        [JsonIgnore()]
        public String Description { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        [JsonIgnore()]
        public String Remark { get; set; }

        /// <summary>
        /// 临时保存路径
        /// </summary>
        [JsonIgnore()]
        public string TempSaveFilePath { get; set; }

        /// <summary>
        /// 保存地址
        /// </summary>
        public String SavePath { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        [JsonIgnore()]
        public string FileName { get; set; }

        /// <summary>
        /// md5密文
        /// </summary>
        [JsonIgnore()]
        public string MD5 { get; set; }

        /// <summary>
        /// 文件下载地址
        /// </summary>
        [JsonIgnore()]
        public String URL { get; set; }

        /// <summary>
        /// 升级方式，forceUpgrade表示强制   unforceUpgrade表示不强制
        /// </summary>
        [JsonIgnore()]
        public String UpdateWay { get; set; } = "";
    }
}
