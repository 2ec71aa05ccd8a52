/*
 * Keeps an in-memory list of installed packages, mirrors it to pluginfos.json, and decides whether
 * the cloud offers something to install. Mapping must run first, because PlugPackages stays null
 * until then and every other member reads it. CheckForUpgrade queries the cloud service and, on
 * success, fills a PlugPackageInfo; GetMFileDownloadInfo turns that into download parameters, and
 * after an updater finishes, AddOrUpdate records the package and rewrites the file. Only Identity,
 * Version and SavePath reach the JSON file, since the other properties are marked JsonIgnore.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Calrebex.Module.AutoUpdate.Core.Common;
using Calrebex.Module.AutoUpdate.Core.Log;
using Calrebex.Module.AutoUpdate.Core.Model;
using CalrebexCloudIfLib;

namespace Calrebex.Module.AutoUpdate.Core.PlugUtils
{
    class PlugManager
    {
        /// <summary>
        /// 映射文件位置
        /// </summary>
        private static string _mappingPath = FilePathHelper.GetPlugConfigPath();

        /// <summary>
        /// 同步锁
        /// </summary>
        private static object _SyncLock = new object();

        //包映射缓存
        public static List<PlugPackageInfo> PlugPackages { get; private set; }

        /// <summary>
        /// 映射文件
        /// </summary>
        public static void Mapping()
        {
            //指向固定路径
            //加载到内存
            if (File.Exists(_mappingPath))
                PlugPackages = JsonConvert.DeserializeObject<List<PlugPackageInfo>>(File.ReadAllText(_mappingPath));
            else
                PlugPackages = new List<PlugPackageInfo>();
        }

        /// <summary>
        /// 添加或更新插件信息
        /// </summary>
        /// <param name="packageInfo"></param>
        public static void AddOrUpdate(PlugPackageInfo packageInfo)
        {
            lock (_SyncLock)
            {
                // At most one entry per Identity is kept: an existing entry is removed and the new
                // one appended, so re-recording a package moves it to the end of the list.
                int index = PlugPackages.FindIndex(item => item.Identity == packageInfo.Identity);
                if (index >= 0)
                {
                    PlugPackages.RemoveAt(index);
                }

                PlugPackages.Add(packageInfo);

                // Saving inside the lock keeps two concurrent adds from interleaving their list
                // edits and file writes.
                Save();
            }
        }

        /// <summary>
        /// 获取最新使用的版本号
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        public static string GetVersionByIdentity(string identity)
        {
            lock (_SyncLock)
            {
                int index = PlugPackages.FindIndex(item => item.Identity == identity);
                // Unknown identities fall back to "1.0.0", for example before any package with
                // that identity has been recorded.
                if (index < 0)
                    return "1.0.0";

                return PlugPackages[index].Version;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private static void Save()
        {
            // Serializes the whole list and overwrites the mapping file; its only caller,
            // AddOrUpdate, already holds _SyncLock.
            FileHelper.WriteJsonFile(_mappingPath, JsonConvert.SerializeObject(PlugPackages));
        }

        /// <summary>
        /// 检查是否需要更新
        /// </summary>
        /// <param name="upgradeReqParas"></param>
        /// <returns></returns>
        public static bool CheckForUpgrade(SoftwareVerUpgradeReqParas upgradeReqParas, string savePath, out PlugPackageInfo plugPackageInfo)
        {
            // The out value is never null on return, but it is filled only when the method returns
            // true.
            plugPackageInfo = new PlugPackageInfo();

            //1.查找云端是否有更新
            SoftwareVerUpgradeRspParas rspParas = CalrebexCloudHelper.SoftwareVersionUpgrade(upgradeReqParas.softwareIdentity, upgradeReqParas.softwareVersion);

            //2.未成功获取云端数据
            if (!rspParas.success)
            {
                return false;
            }

            //3.是否有新版本或本地缓存是否已经记录
            if (!rspParas.result.hasNewVersion && PlugPackages.Exists(package => upgradeReqParas.softwareIdentity == package.Identity && savePath == package.SavePath))
            {
                // Skips only when there is no new version and an entry with the same Identity and
                // SavePath already exists; with no new version but a different savePath, the
                // current cloud version is still offered for install there.
                return false;
            }

            //4.存在更新的包但，文件不存在
            if (rspParas.result.fileList == null || rspParas.result.fileList.Count == 0)
            {
                return false;
            }

            //文件名只能是数据目录下的单个文件名
            if (!IsPlainFileName(rspParas.result.fileList[0].name))
            {
                // Only the first entry of fileList is used, and its name is later combined into
                // the user data folder, so a name carrying a directory part or "." / ".." is
                // rejected to keep the temp file inside that folder.
                return false;
            }

            //5.返回消息
            plugPackageInfo.Identity = upgradeReqParas.softwareIdentity;

            //6.生产软件信息
            plugPackageInfo.UpdateWay = rspParas.result.productionSoftwareVersionVO.upgradeWay;
            plugPackageInfo.UpgradeCnDesc = rspParas.result.productionSoftwareVersionVO.upgradeCnDesc;
            plugPackageInfo.UpgradeEnDesc = rspParas.result.productionSoftwareVersionVO.upgradeEnDesc;
            plugPackageInfo.Version = rspParas.result.productionSoftwareVersionVO.version;
            plugPackageInfo.Principal = rspParas.result.productionSoftwareVersionVO.principal;
            plugPackageInfo.Description = rspParas.result.productionSoftwareVersionVO.description;
            plugPackageInfo.Remark = rspParas.result.productionSoftwareVersionVO.remark;
            //软件包信息
            plugPackageInfo.FileName = rspParas.result.fileList[0].name;
            plugPackageInfo.MD5 = rspParas.result.fileList[0].md5;
            plugPackageInfo.URL = rspParas.result.fileList[0].fullUrl;
            // SavePath comes from the caller, not from the cloud, so the cache check above
            // compares against this same value.
            plugPackageInfo.SavePath = savePath;
            //默认路径的临时文件路径
            plugPackageInfo.TempSaveFilePath = Path.Combine(FilePathHelper.GetUserDataPath(), plugPackageInfo.FileName);

            return true;
        }

        /// <summary>
        /// 是否为不含目录部分的文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static bool IsPlainFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
            {
                return false;
            }
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }
            // As a last guard, the name must equal the file-name part that Path.GetFileName
            // extracts from it.
            return Path.GetFileName(fileName) == fileName;
        }

        /// <summary>
        /// Maps the package to downloader input. TempSavePath is the folder of TempSaveFilePath,
        /// and CreateTempDecomSaveDir keeps its default false until an updater sets it.
        /// </summary>
        public static MFileDownloadInfo GetMFileDownloadInfo(PlugPackageInfo packageInfo)
        {
            //2.准备需要的参数
            MFileDownloadInfo fileDownloadInfo = new MFileDownloadInfo()
            {
                IdetifyName = packageInfo.Identity,
                DownloadUrl = packageInfo.URL,
                TempSaveFilePath = packageInfo.TempSaveFilePath,
                TempSavePath = Path.GetDirectoryName(packageInfo.TempSaveFilePath),
                SavePath = packageInfo.SavePath,
                FileMD5 = packageInfo.MD5
            };

            return fileDownloadInfo;
        }
    }
}
