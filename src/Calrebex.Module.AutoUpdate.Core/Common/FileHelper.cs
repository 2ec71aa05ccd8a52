/*
 * Static file utilities for the update module: recursive folder copying and file counting, MD5 hex
 * digests of files, byte arrays and folder trees, truncating UTF-8 writes, readable sizes and JSON
 * loading. The tree operations walk a folder, handle its files and recurse into each subfolder.
 * The hashing helpers chain: a folder walk hashes each file through MD5EncryptFile, which reads
 * the bytes and hands them to MD5EncryptBytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Calrebex.Module.AutoUpdate.Core.Common
{
    internal class FileHelper
    {
        /// <summary>
        /// 文件夹复制
        /// </summary>
        /// <param name="srcFolder"></param>
        /// <param name="dstFolder"></param>
        /// <returns></returns>
        public static bool FolderDepthCopy(string srcFolder, string dstFolder, bool overwrite)
        {
            // Creating the destination first lets the recursive call below target a subfolder that
            // does not exist yet.
            if (!Directory.Exists(dstFolder))
            {
                Directory.CreateDirectory(dstFolder);
            }

            DirectoryInfo srcFolderInfo = new DirectoryInfo(srcFolder);
            // Files and subfolders come back in one listing; a missing source folder throws here
            // instead of returning false.
            FileSystemInfo[] fileSysInfoArray = srcFolderInfo.GetFileSystemInfos();
            foreach (FileSystemInfo fileSysInfo in fileSysInfoArray)
            {
                // 为文件夹
                if (fileSysInfo is DirectoryInfo)
                {
                    FolderDepthCopy(fileSysInfo.FullName, Path.Combine(dstFolder, fileSysInfo.Name), overwrite);
                }
                else
                {
                    // With overwrite false, an existing destination file makes File.Copy throw,
                    // which stops the copy partway through.
                    File.Copy(fileSysInfo.FullName, Path.Combine(dstFolder, fileSysInfo.Name), overwrite);
                }
            }

            // Only true is ever returned; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// 获取文件夹下所有文件的数量
        /// </summary>
        /// <param name="dirInfo"></param>
        /// <returns></returns>
        public static int GetFilesCount(DirectoryInfo dirInfo)
        {
            int nCount = 0;

            // Only files are counted, not folders: 3 files at the top plus 2 in one subfolder
            // gives 5.
            nCount += dirInfo.GetFiles().Length;

            foreach (DirectoryInfo sdir in dirInfo.GetDirectories())
            {
                nCount += GetFilesCount(sdir);
            }

            return nCount;
        }

        /// <summary>
        /// 文件MD5加密
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string MD5EncryptFile(string path)
        {
            // A missing path yields an empty string rather than a hash or an exception.
            if (!File.Exists(path)) return "";
            //读取文件的byte[]
            byte[] bytes = File.ReadAllBytes(path);
            return MD5EncryptBytes(bytes);
        }

        /// <summary>
        /// 文件流MD5加密
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string MD5EncryptBytes(byte[] buffer)
        {
            HashAlgorithm hashAlgorithm = new MD5CryptoServiceProvider();
            byte[] hash = hashAlgorithm.ComputeHash(buffer);
            //拼接byte数组里的每一个字符串
            var builder = new StringBuilder();
            foreach (var item in hash)
            {
                // Each byte becomes two lowercase hex digits, so the 16-byte MD5 hash gives a
                // 32-character string, for example byte 10 becomes 0a.
                builder.Append(item.ToString("x2"));
            }
            return builder.ToString();
        }

        public static void WriteJsonFile(string path,string jsonConents)
        {
            using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                // OpenOrCreate keeps existing content, so the length is cut to zero first; without
                // this a shorter new text would leave the old file's tail behind.
                fs.SetLength(0);
                fs.Seek(0, SeekOrigin.Begin);
                using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
                {
                    // WriteLine appends a newline after the text, and the UTF8 encoding writes a
                    // byte order mark at the start of the file.
                    sw.WriteLine(jsonConents);
                    sw.Flush();
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// 合并文件数据
        /// </summary>
        /// <param name="bytesList"></param>
        /// <returns></returns>
        private static byte[] ConcatBytes(List<byte[]> bytesList)
        {
            int totalLength = 0;
            bytesList.ForEach(t => totalLength += t.Length);
            byte[] bytes = new byte[totalLength];
            // i is the write offset and j walks the list: for arrays of lengths 3 and 2, the first
            // fills bytes 0 to 2 and the second bytes 3 to 4 of the 5-byte result.
            for (int i = 0, j = 0; j < bytesList.Count; j++)
            {
                System.Array.Copy(bytesList[j], 0, bytes, i, bytesList[j].Length);
                i += bytesList[j].Length;
            }
            return bytes;
        }

        /// <summary>
        /// 批量获取文件MD5数据
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="md5List"></param>
        private static void GetFilesMD5Encrypt(string folderPath, ref List<string> md5List)
        {
            // A missing folder adds nothing and leaves md5List as it was passed in.
            if (!Directory.Exists(folderPath)) return;

            DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
            FileSystemInfo[] fileSysInfoArray = dirInfo.GetFileSystemInfos();
            foreach (var fileSysInfo in fileSysInfoArray)
            {
                if (fileSysInfo is DirectoryInfo)
                {
                    // Subfolder hashes are inserted where that subfolder appears in the listing,
                    // so the list order follows the directory enumeration, depth first.
                    GetFilesMD5Encrypt(Path.Combine(folderPath, fileSysInfo.Name), ref md5List);
                }
                else
                {
                    md5List.Add(MD5EncryptFile(fileSysInfo.FullName));
                }
            }
        }

        public static string GetFileSize(float size)
        {
            string[] units = new string[] { "B", "KB", "MB", "GB", "TB" };
            //bytes
            int i = 0;
            // Divides by 1024 while the value is at least 1024: 1536 gives 1.5 KB and 2097152
            // gives 2 MB.
            while (size >= 1024)
            {
                if (i + 1 >= units.Length)
                    break;
                i++;
                size /= 1024;
            }
            return string.Format("{0:0.##} {1}", size, units[i]);
        }

        /// <summary>
        /// Unlike the other helpers this is an instance method, so it needs a FileHelper object.
        /// </summary>
        public T DeserializeObject<T>(string path)
        { 
            T result = default(T);

            try
            {
                // Read and parse errors are rethrown unchanged; a file holding the JSON literal
                // null gives default(T).
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(path));
            }
            catch (System.Exception)
            {
                throw;
            }
            return result;
        }
    }
}
