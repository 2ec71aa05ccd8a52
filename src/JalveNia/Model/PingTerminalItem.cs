/*
 * Bindable list item for a terminal, holding a name and a checked flag. Each setter raises
 * PropertyChanged so a bound view refreshes, even when the new value equals the old one.
 */
using GalaSoft.MvvmLight;

namespace JalveNia.Model
{
    /// <summary>
    /// 终端列表项，名字为"ip_mac"或"全选"
    /// </summary>
    public class PingTerminalItem : ObservableObject
    {
        public PingTerminalItem(string name)
        {
            this.name = name;
        }

        private string name;
        /// <summary>
        /// 终端名字
        /// </summary>
        public string Name {
            get { return name; }
            set {
                name = value;
                RaisePropertyChanged(() => this.Name);
            }
        }

        private bool isChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked {
            get { return isChecked; }
            set {
                isChecked = value;
                RaisePropertyChanged(() => this.IsChecked);
            }
        }
    }
}
