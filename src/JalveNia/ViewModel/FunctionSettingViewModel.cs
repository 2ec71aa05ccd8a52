/*
 * Backs a settings window: it holds a FunctionSettingModel and offers a command that saves it,
 * broadcasts "FunctionSettingChange" on the default MvvmLight messenger under token
 * "SettingChange", then closes the window given as the command parameter.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using JalveNia.Model;

namespace JalveNia.ViewModel
{
    public class FunctionSettingViewModel: ViewModelBase
    {
        private FunctionSettingModel functionSettingModel;
        public FunctionSettingModel FunctionSettingModel
        {
            get { return functionSettingModel; }
            set
            {
                functionSettingModel = value;
                // Notifies bindings when the whole model instance is replaced.
                RaisePropertyChanged(() => FunctionSettingModel);
            }
        }
        public FunctionSettingViewModel()
        {
            functionSettingModel = new FunctionSettingModel();
        }
        private RelayCommand<Window> saveConfigCmd;
        public RelayCommand<Window> SaveConfigCmd
        {
            get
            {
                if (saveConfigCmd == null)
                {
                    // Built on first read and cached; the parameter must be a non-null Window,
                    // since Close is called on it.
                    saveConfigCmd = new RelayCommand<Window>((window) =>
                    {
                        functionSettingModel.SaveConfig();
                        // Sent only after SaveConfig returns, so the message follows the save.
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("FunctionSettingChange", "SettingChange");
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
