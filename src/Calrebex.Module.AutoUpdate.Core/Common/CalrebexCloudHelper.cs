/*
 * Thin static wrappers over the cloud interface library: each method packs its arguments into that
 * library's request object and returns the library's response as is, with no checks or error
 * handling of its own.
 */
using CalrebexCloudIfLib;

namespace Calrebex.Module.AutoUpdate.Core.Common
{
    /// <summary>
    /// 云平台帮助类
    /// </summary>
    internal class CalrebexCloudHelper
    {
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="apiVer"></param>
        /// <returns></returns>
        public static UserLoginRspParas UserLogin(string username, string password, string apiVer = "1.0")
        {
            // Username and password are passed through unchanged, and apiVer falls back to 1.0
            // when the caller omits it.
            var req = new UserLoginReqParas()
            {
                username = username,
                password = password
            };
            return CalrebexCloudIf.UserLogin(req, apiVer);
        }

        /// <summary>
        /// 用户登出
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public static UserLogoutRspParas UserLogout(string sessionId,string apiVer = "1.0")
        {
            // Only the session id is sent, and apiVer falls back to 1.0 when omitted.
            var req = new UserLogoutReqParas()
            { 
                sessionId = sessionId
            };
            return CalrebexCloudIf.UserLogout(req, apiVer);
        }

        /// <summary>
        /// 获取可升级的插件包信息
        /// </summary>
        /// <param name="plugIdentity"></param>
        /// <param name="plugVersion"></param>
        /// <returns></returns>
        public static SoftwareVerUpgradeRspParas SoftwareVersionUpgrade(string plugIdentity, string plugVersion)
        {
            var req = new SoftwareVerUpgradeReqParas()
            {
                softwareIdentity = plugIdentity,
                softwareVersion = plugVersion
            };
            // Unlike login and logout, this call takes no version argument and always requests API
            // version 2.0; the plugin identity and version fill the software identity and version
            // fields.
            return CalrebexCloudIf.SoftwareVersionUpgrade(req, "2.0");
        }

    }
}
