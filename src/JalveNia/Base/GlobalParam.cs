/*
 * Process-wide constants: UTF-8 text encoding, the application base directory holding setting.xml,
 * and a version string.
 */
using System;
using System.Text;

namespace JalveNia.Base
{
    class GlobalParam
    {
        public static Encoding Encoding { get; } = Encoding.UTF8;

        public static string AppPath { get; } = AppDomain.CurrentDomain.BaseDirectory;

        public static string Version { get;  } = "1.0.2";
    }
}
