/*
 * Makes unique identifiers: a new GUID written with format "N", which gives 32 hex digits with no
 * hyphens.
 */
using System;

namespace Calrebex.Module.AutoUpdate.Core.Common
{
    internal class Utils
    {
        /// <summary>
        /// 生成唯一标识
        /// </summary>
        /// <returns></returns>
        public static string NewGuid()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
