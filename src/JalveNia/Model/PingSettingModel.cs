/*
 * Holds editable ping settings, loaded from Base.GlobalConfig in the constructor and written back
 * by SaveConfig. Most setters store the value and raise a change notification. PingIPNum and
 * PingTimeout instead check the value, throw on a bad one, and raise nothing. The start address
 * and the address count are checked as a pair, so the address must be set before the count.
 * SaveConfig checks the pair again before anything is written.
 */
using GalaSoft.MvvmLight;
using System;

namespace JalveNia.Model
{
    public class PingSettingModel : ObservableObject
    {
        private uint pingInterval;
        public uint PingInterval
        {
            get => pingInterval;
            set
            {
                pingInterval = value;
                RaisePropertyChanged(() => PingInterval);
            }
        }

        private uint pingNum;
        public uint PingNum
        {
            get => pingNum;
            set
            {
                pingNum = value;
                RaisePropertyChanged(() => PingNum);
            }
        }

        private uint pingDataSize;
        public uint PingDataSize
        {
            get => pingDataSize;
            set
            {
                pingDataSize = value;
                RaisePropertyChanged(() => PingDataSize);
            }
        }

        private uint pingTTL;
        public uint PingTTL
        {
            get => pingTTL;
            set
            {
                pingTTL = value;
                RaisePropertyChanged(() => PingTTL);
            }
        }

        /// <summary>
        /// Static, so every instance shares one timeout: setting it on one model changes what all
        /// of them report.
        /// </summary>
        private static uint pingTimeout = 1000;
        /// <summary>
        /// Any string is accepted here, and changing the address does not recheck the current
        /// count. PingIPNum and SaveConfig do that check.
        /// </summary>
        public string PingDhcpInitialAddress
        {
            get => pingDhcpInitialAddress;
            set
            {
                pingDhcpInitialAddress = value;               
                RaisePropertyChanged(() => PingDhcpInitialAddress);
            }
        }

        /// <summary>
        /// These defaults pass the pair check: the last octet 1 plus the count 10 is 11, which is
        /// below 256.
        /// </summary>
        private string pingDhcpInitialAddress = "192.168.1.1";
        private uint pingIPNum = 10;
        public uint PingIPNum
        {
            get => pingIPNum;
            set
            {
                // The last octet of the start address plus the count must stay below 256, so the
                // range never runs past the octet. For example, .250 with a count of 5 ends at
                // .255 and is accepted, while a count of 6 throws. So does any count while the
                // address is not a valid IP.
                if (Base.GlobalFunc.IsLegitimateIP(PingDhcpInitialAddress) && Convert.ToInt32(PingDhcpInitialAddress.Split('.')[3]) + value < 256)
                {
                    pingIPNum = value;
                }
                else
                {
                    throw new Exception("参数异常：PingIPNum值异常 Value：" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Only zero is rejected. Any other uint, however large, is stored in the shared static
        /// field.
        /// </summary>
        public uint PingTimeout
        {
            get => pingTimeout;
            set
            {
                if (value != 0)
                {
                    pingTimeout = value;
                }
                else
                {
                    throw new Exception("参数异常：PingTimeout值异常 Value：" + value.ToString());
                }                
            }
        }
        /// <summary>
        /// The address is assigned before PingIPNum because the count's setter checks against it.
        /// If the stored values fail the checks, construction throws.
        /// </summary>
        public PingSettingModel()
        {
            PingInterval = Base.GlobalConfig.PingInterval;
            PingNum = Base.GlobalConfig.PingNum;
            PingDataSize = Base.GlobalConfig.PingDataSize;
            PingTTL = Base.GlobalConfig.PingTTL;
            PingDhcpInitialAddress = Base.GlobalConfig.PingDhcpInitalAddress;
            PingIPNum = Base.GlobalConfig.PingIPNum;
            PingTimeout = Base.GlobalConfig.PingTimeout;
        }

        /// <summary>
        /// The pair is checked again because the address may have changed after the count was set.
        /// For example, address .250 with count 10 gives 260, so nothing is saved and the exception
        /// quotes the address.
        /// </summary>
        public void SaveConfig()
        {
            if (Base.GlobalFunc.IsLegitimateIP(PingDhcpInitialAddress) &&
                  Convert.ToInt32(PingDhcpInitialAddress.Split('.')[3]) + PingIPNum < 256)
            {
                Base.GlobalConfig.PingInterval = PingInterval;
                Base.GlobalConfig.PingNum = PingNum;
                Base.GlobalConfig.PingDataSize = PingDataSize;
                Base.GlobalConfig.PingTTL = PingTTL;
                // The new address is checked against the saved count, so that count is cleared
                // first; the new count is set and checked right after.
                Base.GlobalConfig.PingIPNum = 0;
                Base.GlobalConfig.PingDhcpInitalAddress = PingDhcpInitialAddress;
                Base.GlobalConfig.PingIPNum = PingIPNum;
                Base.GlobalConfig.PingTimeout = PingTimeout;
                // Called only after every value has been assigned.
                Base.GlobalConfig.GenerateConfig();
            }
            else
            {
                throw new Exception("参数异常：获取ip的开始地址值异常 Value：" + PingDhcpInitialAddress);
            }                     
        }
    }
}
