// STAND-IN: a small working replacement for the maker's cloud client (CalrebexCloudIfLib), which
// is not to be had. The "cloud" is a local folder named by the environment variable
// CALREBEX_CLOUD_DIR, holding catalogue.json and the package files; CALREBEX_CLOUD_URL is the base
// address where a local HTTP server serves that same folder. Sign-in is a plain stand-in that only
// matches the catalogue's accounts; the version check does the real work from the catalogue and
// the package files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace CalrebexCloudIfLib
{
    public class UserLoginReqParas
    {
        public string username;
        public string password;
    }

    public class UserLogoutReqParas
    {
        public string sessionId;
    }

    public class SoftwareVerUpgradeReqParas
    {
        public string softwareIdentity;
        public string softwareVersion;
    }

    public class CloudRspParas
    {
        public bool success;
        public string errorCode;
        public string errorMsg;
        public long t = DateTimeOffset.Now.ToUnixTimeMilliseconds();
    }

    public class UserLoginRspParas : CloudRspParas
    {
    }

    public class UserLogoutRspParas : CloudRspParas
    {
    }

    public class SoftwareVerUpgradeRspParas : CloudRspParas
    {
        public SoftwareVerUpgradeResult result;
    }

    public class SoftwareVerUpgradeResult
    {
        public bool hasNewVersion;
        public List<SoftwareFileVO> fileList;
        public ProductionSoftwareVersionVO productionSoftwareVersionVO;
    }

    public class SoftwareFileVO
    {
        public string name;
        public string md5;
        public string fullUrl;
    }

    public class ProductionSoftwareVersionVO
    {
        public string version;
        public string upgradeWay;
        public string upgradeCnDesc;
        public string upgradeEnDesc;
        public string principal;
        public string description;
        public string remark;
    }

    /// <summary>catalogue.json: the accounts, and for each software identity its latest package.</summary>
    public class CloudCatalogue
    {
        public List<UserLoginReqParas> accounts = new List<UserLoginReqParas>();
        public Dictionary<string, CloudSoftware> software = new Dictionary<string, CloudSoftware>();
    }

    public class CloudSoftware : ProductionSoftwareVersionVO
    {
        public string fileName;
    }

    public static class CalrebexCloudIf
    {
        public const string FolderSetting = "CALREBEX_CLOUD_DIR";
        public const string UrlSetting = "CALREBEX_CLOUD_URL";

        public static UserLoginRspParas UserLogin(UserLoginReqParas req, string apiVer)
        {
            var rsp = new UserLoginRspParas();
            var catalogue = LoadCatalogue(rsp);
            if (catalogue == null)
            {
                return rsp;
            }
            rsp.success = catalogue.accounts.Any(a => a.username == req.username && a.password == req.password);
            if (!rsp.success)
            {
                rsp.errorCode = "401";
                rsp.errorMsg = "wrong user name or password";
            }
            return rsp;
        }

        public static UserLogoutRspParas UserLogout(UserLogoutReqParas req, string apiVer)
        {
            return new UserLogoutRspParas { success = true };
        }

        public static SoftwareVerUpgradeRspParas SoftwareVersionUpgrade(SoftwareVerUpgradeReqParas req, string apiVer)
        {
            var rsp = new SoftwareVerUpgradeRspParas();
            var catalogue = LoadCatalogue(rsp);
            if (catalogue == null)
            {
                return rsp;
            }
            if (req.softwareIdentity == null || !catalogue.software.TryGetValue(req.softwareIdentity, out var software))
            {
                rsp.errorCode = "404";
                rsp.errorMsg = "unknown software identity: " + req.softwareIdentity;
                return rsp;
            }
            string packagePath = Path.Combine(Environment.GetEnvironmentVariable(FolderSetting), software.fileName);
            rsp.success = true;
            rsp.result = new SoftwareVerUpgradeResult
            {
                hasNewVersion = CompareVersion(software.version, req.softwareVersion) > 0,
                productionSoftwareVersionVO = software,
                fileList = new List<SoftwareFileVO>
                {
                    new SoftwareFileVO
                    {
                        name = software.fileName,
                        md5 = File.Exists(packagePath) ? Md5Of(packagePath) : "",
                        fullUrl = Environment.GetEnvironmentVariable(UrlSetting)?.TrimEnd('/') + "/" + software.fileName
                    }
                }
            };
            return rsp;
        }

        private static CloudCatalogue LoadCatalogue(CloudRspParas rsp)
        {
            string folder = Environment.GetEnvironmentVariable(FolderSetting);
            string path = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "catalogue.json");
            if (path == null || !File.Exists(path))
            {
                rsp.errorCode = "503";
                rsp.errorMsg = "no catalogue.json in " + FolderSetting;
                return null;
            }
            return JsonConvert.DeserializeObject<CloudCatalogue>(File.ReadAllText(path));
        }

        /// <summary>Compares dotted versions part by part as numbers, texts that are not numbers as text.</summary>
        private static int CompareVersion(string a, string b)
        {
            if (Version.TryParse(a, out var va) && Version.TryParse(b, out var vb))
            {
                return va.CompareTo(vb);
            }
            return string.CompareOrdinal(a, b);
        }

        private static string Md5Of(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }
    }
}
