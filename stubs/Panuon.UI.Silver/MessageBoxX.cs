// STAND-IN for Panuon.UI.Silver's MessageBoxX (the package is not served): the one Show that
// JalveNia calls, handing on to the plain WPF message box.
using System.Windows;

namespace Panuon.UI.Silver
{
    public static class MessageBoxX
    {
        public static MessageBoxResult Show(string messageBoxText, string caption = "", Window owner = null, MessageBoxButton button = MessageBoxButton.OK)
        {
            return owner == null
                ? MessageBox.Show(messageBoxText, caption, button)
                : MessageBox.Show(owner, messageBoxText, caption, button);
        }
    }
}
