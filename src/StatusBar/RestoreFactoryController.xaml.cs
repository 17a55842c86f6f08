/*
 * Shows a yes/no confirmation for a controller factory reset, with its texts and font picked by
 * the current language. The page is hosted in a Grid and closes itself by removing itself from
 * that Grid. Choosing Yes resets the UI for the connected controller model, posts a reset notice
 * and asks the owning status bar to sync, then closes. Escape or No just closes.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

using static UWPAdvance.HID.SHNotificationString;
using UWPAdvance.Tools;

namespace UWPAdvance.StatusBar
{
    public sealed partial class RestoreFactoryController : Page
    {
        /// <summary>
        /// Owning status bar, kept so the Yes path can call its sync handler after a reset.
        /// </summary>
        private StatusBarView statusBarView;

        public RestoreFactoryController(StatusBarView statusBarView)
        {
            this.InitializeComponent();
            this.statusBarView = statusBarView;
            initFont();
            // Focus is set on Loaded rather than here, since keyboard focus can only go to an
            // element already in the visual tree.
            Loaded += RestoreFactoryController_Loaded;
            KeyDown += RestoreFactoryController_KeyDown;
         }

        private void RestoreFactoryController_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            // Escape acts the same as No; marking it handled stops the key from bubbling to parent
            // elements.
            if (KeyTools.isEscape(e))
            {
                noButton_Click(null, null);
                e.Handled = true;
            }
        }

        private void RestoreFactoryController_Loaded(object sender, RoutedEventArgs e)
        {
            // Default keyboard focus goes to Yes, so Enter or Space confirms the reset.
            okButton.Focus(FocusState.Keyboard);
        }

        private void initFont()
        {
            RestoreFactory.FontFamily = Tools.Language.getFont();
            okButtonTextBlock.FontFamily = Tools.Language.getFont();
            noButtonTextBlock.FontFamily = Tools.Language.getFont();
            // Each text is chosen separately with isCN; any language it does not match falls back
            // to English.
            okButtonTextBlock.Text = Tools.Language.isCN()?"确定":"Yes";
            noButtonTextBlock.Text = Tools.Language.isCN() ? "取消" : "No";
            RestoreFactory.Text = Tools.Language.isCN() ? "是否恢复到出厂设置" : "Factory Reset the Controller";
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the three model branches below touch a model's data; for any other PID the
            // notice, sync and close still run.
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                Gamepad.XboxWiredAdvanceUI.Instance.clearALL();
                Gamepad.XboxWiredAdvanceUI.Instance.PrepareRefreshUI();
                Gamepad.XboxWiredAdvanceUI.Instance.PrepareWrite();
                // The reset record is filled from the current record only after clearALL and both
                // Prepare calls have run.
                UWPAdvance.Advances.XboxWiredAdvance.Instance.record_xboxwired_Reset = SHBuffer.DeepCopyByXml<Advances.XboxWiredAdvance.custom_XboxWiredAdvance>(UWPAdvance.Advances.XboxWiredAdvance.Instance.record_xboxwired);
            }
            else if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                Gamepad.UltimateWiredAdvanceUI.Instance.clearALL();
                Gamepad.UltimateWiredAdvanceUI.Instance.PrepareRefreshUI();
                Gamepad.UltimateWiredAdvanceUI.Instance.PrepareWrite();
                UWPAdvance.Advances.UltimateWiredAdvance.Instance.ultimatewired_record_reset = SHBuffer.DeepCopyByXml<Advances.UltimateWiredAdvance.ultimate_wired_adapter_info_record_t>(UWPAdvance.Advances.UltimateWiredAdvance.Instance.ultimatewired_record);
            }
            else if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                Gamepad.JiejiAdvanceUI.Instance.clearALL();
                Gamepad.JiejiAdvanceUI.Instance.PrepareRefreshUI();
                Gamepad.JiejiAdvanceUI.Instance.PrepareWrite();
                UWPAdvance.Advances.JiejiAdvance.Instance.record_Jieji_Reset = SHBuffer.DeepCopyByXml<Advances.JiejiAdvance.user_custom_info_record_t>(UWPAdvance.Advances.JiejiAdvance.Instance.record_Jieji);
            }
            // The notice goes out first, then the status bar sync runs, and the page closes last,
            // so the sync handler runs while this page is still in its Grid.
            Tools.NoticeTools.Instance.postNotice(Notification_ResetEvent, null);
            statusBarView.syncButton_Click(null, null);
            noButton_Click(null, null);
        }

        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            // The parent is cast to Grid, so hosting this page in anything else throws
            // InvalidCastException here; the Grid is collapsed after removal, which also hides any
            // other children it holds.
            Grid parent = (Grid)this.Parent;
            parent.Children.Remove(this);
            parent.Visibility = Visibility.Collapsed;
        }
    }
}
