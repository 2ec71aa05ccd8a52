using Newtonsoft.Json;
using Calrebex.Module.AutoUpdate.Core.EventHandler;

namespace Calrebex.Module.AutoUpdate.Core.Model
{
    /// <summary>
    /// 软件安装升级请求
    /// </summary>
    public class SoftwareUpgradeReq
    {
        /// <summary>
        /// 软件约定唯一标识
        /// </summary>
        public string SoftwareIdentity;

        /// <summary>
        /// 本地软件版本号
        /// </summary>
        [JsonIgnore()]
        public string SoftwareVersion;

        /// <summary>
        /// 安装保存路径
        /// </summary>
        public string SavePath;

        /// <summary>
        /// 下载升级进度回调
        /// </summary>
        [JsonIgnore()]
        public ProgressDataCallBack DataCallBack;
    }
}
