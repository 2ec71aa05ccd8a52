/*
 * Keeps four uint mode choices that are copied from GlobalConfig when the model is constructed.
 * They are written back and persisted through GlobalConfig.GenerateConfig only when SaveConfig is
 * called, so edits stay local until then. Each setter raises change notification for binding.
 * FunctionSettingConverter maps such a uint to and from a bool by comparing it with the converter
 * parameter, as for a group of radio buttons that each carry one option number.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Data;

namespace JalveNia.Model
{
    public class FunctionSettingModel : ObservableObject
    {
        private uint functionGetDistanceMethod;
        private uint functionAchieveWeaklyNetworkMethod;
        private uint functionTestThroughputMethod;

        /// <summary>
        /// 计算距离 0.表格模式 1.列表模式
        /// </summary>
        public uint FunctionGetDistanceMethod {
            get { return functionGetDistanceMethod; }
            set {
                functionGetDistanceMethod = value;
                RaisePropertyChanged(() => this.FunctionGetDistanceMethod);
            }
        }

        /// <summary>
        /// 组网实现 0.修改密钥实现 1.模式切换
        /// </summary>
        public uint FunctionAchieveWeaklyNetworkMethod {
            get { return functionAchieveWeaklyNetworkMethod; }
            set {
                functionAchieveWeaklyNetworkMethod = value;
                RaisePropertyChanged(() => this.FunctionAchieveWeaklyNetworkMethod);
            }
        }

        /// <summary>
        /// 测试吞吐量 0.软件测试 1.仪表测试
        /// </summary>
        public uint FunctionTestThroughputMethod {
            get { return functionTestThroughputMethod; }
            set {
                functionTestThroughputMethod = value;
                RaisePropertyChanged(() => this.FunctionTestThroughputMethod);
            }
        }

        /// <summary>
        /// The initial 1 is replaced by the constructor with the value from GlobalConfig.
        /// </summary>
        private uint functionPingMethod = 1;

        /// <summary>
        /// Ping测试模式 1.手动输入IP 0.自动扫描IP
        /// </summary>
        public uint FunctionPingMethod {
            get { return functionPingMethod; }
            set {
                functionPingMethod = value;
                RaisePropertyChanged(() => this.FunctionPingMethod);
            }
        }

        /// <summary>
        /// Goes through the property setters, so each loaded value also raises change notification.
        /// </summary>
        public FunctionSettingModel() {
            FunctionGetDistanceMethod = JalveNia.Base.GlobalConfig.FunctionGetDistanceMethod;
            FunctionAchieveWeaklyNetworkMethod = JalveNia.Base.GlobalConfig.FunctionAchieveWeaklyNetworkMethod;
            FunctionTestThroughputMethod = JalveNia.Base.GlobalConfig.FunctionTestThroughputMethod;
            FunctionPingMethod = JalveNia.Base.GlobalConfig.FunctionPingMethod;
        }

        public void SaveConfig() {
            JalveNia.Base.GlobalConfig.FunctionGetDistanceMethod = FunctionGetDistanceMethod;
            JalveNia.Base.GlobalConfig.FunctionAchieveWeaklyNetworkMethod = FunctionAchieveWeaklyNetworkMethod;
            JalveNia.Base.GlobalConfig.FunctionTestThroughputMethod = FunctionTestThroughputMethod;
            JalveNia.Base.GlobalConfig.FunctionPingMethod = FunctionPingMethod;
            // All four values are assigned to GlobalConfig first, so the generated configuration
            // contains every one of them.
            JalveNia.Base.GlobalConfig.GenerateConfig();
        }
    }

    public class FunctionSettingConverter : IValueConverter {

        /// <summary>
        /// Returns true when the bound value's text equals the parameter's text, ignoring case. For
        /// example, value 1 with parameter "1" gives true, and with parameter "0" gives false. A
        /// null value or a null parameter gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {

            if (value == null || parameter == null) return false;

            string _value = value.ToString();
            string _parameter = parameter.ToString();
            var result = _value.Equals(_parameter, StringComparison.InvariantCultureIgnoreCase);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {

            if (value == null || parameter == null) return null;

            var chk = (bool)value;
            // A checked option yields its parameter as a uint, so "1" becomes 1; parameter text
            // that is not a number throws here. An unchecked option yields null instead of a
            // number.
            if (chk) return System.Convert.ToUInt32(parameter);

            return null;
        }
    }
}
