/*
 * View model for the ping settings window, wrapping a PingSettingModel. Its save command is
 * created on first read. The command saves the model's config, broadcasts a settings-changed
 * message and closes the window passed as the command parameter.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using JalveNia.Model;

namespace JalveNia.ViewModel
{
    public class PingSettingViewModel : ViewModelBase
    {
        private PingSettingModel pingSettingModel;
        public PingSettingModel PingSettingModel
        {
            get { return pingSettingModel; }
            set
            {
                pingSettingModel = value;
                RaisePropertyChanged(() => PingSettingModel);
            }
        }
        public PingSettingViewModel()
        {
            pingSettingModel = new PingSettingModel();
        }
        private RelayCommand<Window> saveConfigCmd;
        public RelayCommand<Window> SaveConfigCmd
        {
            get
            {
                // Created once and then reused, unless the setter replaces it.
                if (saveConfigCmd == null)
                {
                    saveConfigCmd = new RelayCommand<Window>((window) =>
                    {
                        pingSettingModel.SaveConfig();
                        // Sends the string "PingSettingChange" with the token "SettingChange", so
                        // only recipients registered for string messages with that token receive
                        // it.
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("PingSettingChange", "SettingChange");
                        window.Close();
                    });
                }
                return saveConfigCmd;
            }
            set
            {
                saveConfigCmd = value;
            }
        }
    }
}
