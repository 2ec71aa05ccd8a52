/*
 * Builds the fixed paths the updater uses: downloaded packages go under a per-user folder inside
 * the roaming application data directory, while the two JSON info files sit in the running
 * application's base directory.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Calrebex.Module.AutoUpdate.Core.Common;
using static Calrebex.Module.AutoUpdate.Core.Common.FileHelper;

namespace Calrebex.Module.AutoUpdate.Core.PlugUtils
{
    class FilePathHelper
    {
        /// <summary>
        /// 获取插件包存放位置
        /// </summary>
        /// <returns></returns>
        public static string GetUserDataPath()
        {
           // Resolves to ApplicationData\Calrebex\TY.Update; the download temp paths are combined
           // under this folder.
           return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calrebex", "TY.Update");
        }

        /// <summary>
        /// 获取插件信息存放位置
        /// </summary>
        /// <returns></returns>
        public static string GetPlugConfigPath()
        {
            // Tied to the AppDomain base directory, so each installed copy keeps its own package
            // list.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pluginfos.json");
        }

        /// <summary>
        /// 获取插件路径
        /// </summary>
        /// <returns></returns>
        public static string GetPlugPath(string idetifyName)
        {
            return Path.Combine(FilePathHelper.GetUserDataPath(), idetifyName);
        }

        /// <summary>
        /// 获取升级配置路径
        /// </summary>
        /// <returns></returns>
        public static string GetUpdatePlugConfig()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update_pluginfos.json");
        }
    }
}
