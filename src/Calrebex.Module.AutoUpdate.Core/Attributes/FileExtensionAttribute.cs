/*
 * Attribute that tags a class with a packaged-file type name; it can be applied several times to
 * one class, and each name is fixed when the attribute is constructed.
 */
using System;

namespace Calrebex.Module.AutoUpdate.Core.Attributes
{
    /// <summary>
    /// 不同类型文件扩展分配器
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class FileExtensionAttribute : Attribute
    {
        private string _typeName;
        /// <summary>
        /// 打包文件类型名称
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
        }
        public FileExtensionAttribute(string typeName)
        {
            this._typeName = typeName;
        }
    }
}
