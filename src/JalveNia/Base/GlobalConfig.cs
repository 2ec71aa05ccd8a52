/*
 * Holds application-wide ping and feature settings as static properties whose setters validate
 * each value, and persists them in setting.xml in the application directory. On first use of the
 * class, the static constructor runs LoadConfig. If the file exists, the add elements of its
 * pingSettings and functionSettings sections are read into dictionaries and pushed through the
 * setters by reflection, with each property matched to a section by its Ping or Function name
 * prefix. A missing file, or a damaged one the user agrees to replace, leads to GenerateConfig,
 * which writes the current values back in that same layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using GalaSoft.MvvmLight;

namespace JalveNia.Base
{
    /// <summary>
    /// All settings are static, so one copy is shared across the process. Property names double as
    /// XML keys and the Ping or Function prefix picks the section, so renaming a property changes
    /// the file format.
    /// </summary>
    class GlobalConfig : ObservableObject
    {
        /// <summary>
        /// Backing fields hold the defaults. Static field initializers run before the static
        /// constructor, so these values are in place when LoadConfig starts overwriting them.
        /// </summary>
        private static uint pingDataSize = 32;
        private static uint pingTTL = 32;
        private static string pingDhcpInitialAddress = "192.168.1.1";
        private static uint pingIPNum = 10;
        private static uint pingTimeout = 1000;
        private static uint functionGetDistanceMethod = 0;
        private static uint functionAchieveWeaklyNetworkMethod = 0;
        private static uint functionTestThroughputMethod = 0;
        private static uint functionPingMethod = 1;

        [Description("ping数据量 32字节或512字节 默认32")]
        public static uint PingDataSize
        {
            get
            {
                return pingDataSize;
            }
            set
            {
                // Only the sizes 32 and 512 are accepted; anything else throws and leaves the old
                // value.
                if (value == 32 || value == 512)
                {
                    pingDataSize = value;
                }
                else
                {
                    throw new Exception("参数异常：PingDataSize值异常 Value：" + value);
                }
            }
        }

        [Description("ping TTL 默认32")]
        public static uint PingTTL
        {
            get
            {
                return pingTTL;
            }
            set
            {
                // Zero is the only rejected TTL; there is no upper bound here.
                if (value != 0)
                {
                    pingTTL = value;
                }
                else
                {
                    throw new Exception("参数异常：PingTTL值异常 Value：" + value);
                };
            }
        }

        [Description("ping 获取ip的开始地址 默认192.168.1.1")]
        public static string PingDhcpInitalAddress
        {
            get
            {
                return pingDhcpInitialAddress;
            }
            set
            {
                if (GlobalFunc.IsLegitimateIP(value) && Convert.ToInt32(value.Split('.')[3]) + pingIPNum < 256)
                {
                    pingDhcpInitialAddress = value;
                }
                else
                {
                    throw new Exception("参数异常：DhcpInitalAddress值异常 Value：" + value);
                }
            }
        }

        [Description("ping IP数量  默认10")]
        public static uint PingIPNum
        {
            get
            {
                return pingIPNum;
            }
            set
            {
                // Checked against the current address, so with the default last octet 1 counts up
                // to 254 pass. The int plus uint sum is computed as long, so a huge count fails
                // the test instead of wrapping. Because address and count are each checked against
                // the other's present value, whether a pair of changes succeeds can depend on
                // which is set first.
                if (Convert.ToInt32(PingDhcpInitalAddress.Split('.')[3]) + value < 256)
                {
                    pingIPNum = value;
                }
                else
                {
                    throw new Exception("参数异常：PingIPNum值异常 Value：" + value);
                }
            }
        }

        [Description("ping时间间隔 ms 默认1000")]
        public static uint PingInterval { get; set; } = 1000;

        [Description("ping 超时时间 ms 默认1000")]
        public static uint PingTimeout
        {
            get
            {
                return pingTimeout;
            }
            set
            {
                // A zero timeout is rejected; any positive millisecond value is taken.
                if (value != 0)
                {
                    pingTimeout = value;
                }
                else
                {
                    throw new Exception("参数异常：PingTimeout值异常 Value：" + value);
                };
            }
        }

        [Description("ping次数 默认180")]
        public static uint PingNum { get; set; } = 180;



        [Description("距离获取方式 0：手动 1：自动 默认0")]
        public static uint FunctionGetDistanceMethod
        {
            get
            {
                return functionGetDistanceMethod;
            }
            set
            {
                // 0 and 1 are the only accepted values for this and the other Function settings.
                if (value == 0 || value == 1)
                {
                    functionGetDistanceMethod = value;
                }
                else
                {
                    throw new Exception("参数异常：FunctionGetDistanceMethod值异常 Value：" + value);
                };
            }
        }

        [Description("弱网实现 0：被动获取 1：主动设置 默认0")]
        public static uint FunctionAchieveWeaklyNetworkMethod
        {
            get
            {
                return functionAchieveWeaklyNetworkMethod;
            }
            set
            {
                if (value == 0 || value == 1)
                {
                    functionAchieveWeaklyNetworkMethod = value;
                }
                else
                {
                    throw new Exception("参数异常：FunctionAchieveWeaklyNetworkMethod值异常 Value：" + value);
                }
            }
        }

        [Description("吞吐量测试方式 0：手动 1：自动 默认0")]
        public static uint FunctionTestThroughputMethod
        {
            get
            {
                return functionTestThroughputMethod;
            }
            set
            {
                if (value == 0 || value == 1)
                {
                    functionTestThroughputMethod = value;
                }
                else
                {
                    throw new Exception("参数异常：FunctionTestThroughputMethod值异常 Value：" + value);
                }
            }
        }

        [Description("Ping包方式 0：手动 1：自动 默认0")]
        public static uint FunctionPingMethod
        {
            get
            {
                return functionPingMethod;
            }
            set
            {
                if (value == 0 || value == 1)
                {
                    functionPingMethod = 1;// 暂时设定为1（自动）
                }
                else
                {
                    throw new Exception("参数异常：FunctionPingMethod值异常 Value：" + value);
                }
            }
        }

        /// <summary>
        /// Runs once, before the first access to any GlobalConfig member. An exception escaping
        /// here surfaces as a TypeInitializationException on that access, and the type stays
        /// unusable for the rest of the process.
        /// </summary>
        static GlobalConfig()
        {
            LoadConfig();
        }

        private static void LoadConfig()
        {
            // Only existence is checked here; an unreadable or malformed file is handled by the
            // catch below.
            if (File.Exists(GlobalParam.AppPath + "setting.xml"))
            {
                try
                {
                    Type type = typeof(GlobalConfig);
                    PropertyInfo[] propertyInfos = type.GetProperties();
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, DTD and external entity references in the file are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.Load(GlobalParam.AppPath + "/setting.xml");
                    // Only add elements directly under root/pingSettings count. An absent section
                    // gives an empty list, which then fails the required-key check below.
                    XmlNodeList nodeListPing = doc.SelectNodes("root/pingSettings/add");
                    Dictionary<string, string> pingSettingValues = new Dictionary<string, string>();
                    foreach (XmlNode xn in nodeListPing)
                    {
                        // An add element without a key or value attribute throws a
                        // NullReferenceException here, which goes to the catch. A repeated key
                        // keeps its last value.
                        string key = xn.Attributes["key"].Value;
                        string value = xn.Attributes["value"].Value;
                        pingSettingValues[key] = value;
                    }

                    XmlNodeList nodeListFunction = doc.SelectNodes("root/functionSettings/add");
                    Dictionary<string, string> functionSettingValues = new Dictionary<string, string>();
                    foreach (XmlNode xn in nodeListFunction)
                    {
                        string key = xn.Attributes["key"].Value;
                        string value = xn.Attributes["value"].Value;
                        functionSettingValues[key] = value;
                    }

                    // Every Ping and Function property needs a key in its section, and keys the
                    // class does not know are ignored. Values go through the validating setters,
                    // so an out-of-range or non-numeric value also ends in the catch below.
                    // Properties are set in reflection order. The address is checked against the
                    // count, so the saved count is set first, against the default address.
                    if (pingSettingValues.ContainsKey("PingIPNum"))
                    {
                        PingIPNum = Convert.ToUInt32(pingSettingValues["PingIPNum"]);
                    }
                    foreach (var propertyInfo in propertyInfos)
                    {
                        if (propertyInfo.Name.StartsWith("Ping"))
                        {
                            if (pingSettingValues.ContainsKey(propertyInfo.Name))
                            {
                                // Convert.ChangeType turns the text into a uint, or keeps it as a
                                // string, to match the property. An exception thrown by a setter
                                // arrives wrapped in a TargetInvocationException and is still
                                // caught below.
                                propertyInfo.SetValue(null, Convert.ChangeType(pingSettingValues[propertyInfo.Name], propertyInfo.PropertyType));
                            }
                            else
                            {
                                throw new Exception("pingSettings节点" + propertyInfo.Name + "不存在");
                            }
                        }
                        else if (propertyInfo.Name.StartsWith("Function"))
                        {
                            if (functionSettingValues.ContainsKey(propertyInfo.Name))
                            {
                                propertyInfo.SetValue(null, Convert.ChangeType(functionSettingValues[propertyInfo.Name], propertyInfo.PropertyType));
                            }
                            else
                            {
                                throw new Exception("functionSettings节点" + propertyInfo.Name + "不存在");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached for any failure above. Properties set before the failure keep their
                    // file values, and the rest keep their defaults.
                    LogHelper.Error("设置文件损坏", ex);
                    // If the user declines, the file is left as it is and the program continues
                    // with those values; the same failure and prompt come back on the next load.
                    if (System.Windows.MessageBox.Show("是否需要重新生成一份默认的配置文件（旧文件将被删除）？", "设置文件损坏", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        File.Delete(GlobalParam.AppPath + "/setting.xml");
                        GenerateConfig();
                    }
                }
            }
            else
            {
                // On a first run with no file, the just-initialised defaults are written out, so
                // the next start loads them through the reading path above.
                GenerateConfig();
            }
        }

        /// <summary>
        /// Builds the whole document in memory and saves it in one step, writing every Ping and
        /// Function property with its current value. Its output therefore contains each key
        /// LoadConfig requires.
        /// </summary>
        public static void GenerateConfig()
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            doc.AppendChild(xmldecl);
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);
            XmlElement pingSettingsElement = doc.CreateElement("pingSettings");
            root.AppendChild(pingSettingsElement);
            XmlComment comment = doc.CreateComment("Ping功能相关配置");
            // The section comment is inserted into root before its element, so it appears above
            // the section in the saved file.
            pingSettingsElement.ParentNode.InsertBefore(comment, pingSettingsElement);
            XmlElement functionSettingsElement = doc.CreateElement("functionSettings");
            root.AppendChild(functionSettingsElement);
            comment = doc.CreateComment("功能相关配置");
            pingSettingsElement.ParentNode.InsertBefore(comment, functionSettingsElement);
            Type type = typeof(GlobalConfig);
            PropertyInfo[] infos = type.GetProperties();
            foreach (var info in infos)
            {
                if (info.Name.StartsWith("Ping"))
                {
                    XmlElement pingSettingElement = doc.CreateElement("add");
                    pingSettingElement.SetAttribute("key", info.Name);
                    // ToString gives the decimal text or the address string, which
                    // Convert.ChangeType parses back on load.
                    pingSettingElement.SetAttribute("value", info.GetValue(null).ToString());
                    pingSettingsElement.AppendChild(pingSettingElement);
                    // The property's Description text becomes an XML comment just above its add
                    // element, documenting the allowed values in the file. A property without a
                    // Description gets an empty comment.
                    comment = doc.CreateComment(GlobalFunc.GetPropertyDescription(type, info.Name));
                    pingSettingElement.ParentNode.InsertBefore(comment, pingSettingElement);
                }
                else if (info.Name.StartsWith("Function"))
                {
                    XmlElement functionSettingElement = doc.CreateElement("add");
                    functionSettingElement.SetAttribute("key", info.Name);
                    functionSettingElement.SetAttribute("value", info.GetValue(null).ToString());
                    functionSettingsElement.AppendChild(functionSettingElement);
                    comment = doc.CreateComment(GlobalFunc.GetPropertyDescription(type, info.Name));
                    functionSettingElement.ParentNode.InsertBefore(comment, functionSettingElement);
                }
            }

            // Saves to the application directory, replacing any existing file of that name.
            doc.Save(GlobalParam.AppPath + "setting.xml");
        }

        
    }
}
