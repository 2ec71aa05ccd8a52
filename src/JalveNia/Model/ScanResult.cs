/*
 * Holds the text of one scan result for data binding. Every property except MacAddress raises a
 * change notification when it is set.
 */
using GalaSoft.MvvmLight;

namespace JalveNia.Model
{
    public class ScanResult : ObservableObject
    {
        /// <summary>
        /// An auto-property, so a change to it raises no notification and a bound view does not
        /// refresh.
        /// </summary>
        public string MacAddress { get; set; }        
        private string ssidName;
        public string SSIDName
        {
            get { return ssidName; }
            set
            {
                ssidName = value;
                RaisePropertyChanged(() => SSIDName);
            }
        }

        private string channel;
        public string Channel
        {
            get { return channel; }
            set
            {
                channel = value;
                RaisePropertyChanged(() => Channel);
            }
        }

        private string dbm;
        /// <summary>
        /// Stored as text, like the channel, so no numeric range or format is checked.
        /// </summary>
        public string DBM
        {
            get { return dbm; }
            set
            {
                dbm = value;
                RaisePropertyChanged(() => DBM);
            }
        }

        private string phyType;
        public string PhyType
        {
            get { return phyType; }
            set
            {
                phyType = value;
                RaisePropertyChanged(() => PhyType);
            }
        }

        private string security;
        /// <summary>
        /// The value is stored as given, with no check. A null is kept as null.
        /// </summary>
        public string Security
        {
            get { return security; }
            set
            {
                security = value;
                RaisePropertyChanged(() => Security);
            }
        }
    }
}
