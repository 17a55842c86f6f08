/*
 * Lets the user pick the LS, RS or DP input and switch it between an all-around and a
 * four-directional mode, with the choice kept in static fields on S_JiejiSticks and shown as a
 * diagram of highlighted direction images. Picking an input in PadBox loads its stored mode into
 * comboBox. A comboBox change writes the mode back to the field for the current dap and redraws
 * the images. On navigation the page takes MainPage from a dictionary parameter, subscribes
 * resetEvent to a reset notification and links XY focus to MainPage's buttons. Leaving the page
 * unsubscribes and clears those links.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.Graphics.Display;

namespace UWPAdvance.Sticks
{
    public sealed partial class SticksController_JieJi : Page
    {
        /// <summary>
        /// Set only when the navigation parameter is a Dictionary&lt;string, object&gt;; otherwise
        /// it stays null and the focus helpers do nothing.
        /// </summary>
        MainPage mainPage = null;

        /// <summary>
        /// The input that comboBox edits. PadBox_SelectionChanged sets it, and
        /// ComboBox_SelectionChanged reads it to choose which S_JiejiSticks field to write.
        /// </summary>
        Dap dap;

        /// <summary>
        /// Makes the Loaded handler apply the initial focus and left-stick mode once, even if
        /// Loaded fires again.
        /// </summary>
        private bool isFirstFocus = true;

        public SticksController_JieJi()
        {
            this.InitializeComponent();
            leftStickItem.Content = Strings.S_Strings.getLeftSticks();
            rightStickItem.Content = Strings.S_Strings.getRightSticks();
            dpadItem.Content = Strings.S_Strings.getDpad();
            allAroundItem.Content = Strings.S_Strings.getAllAround();
            fourDirectionalItem.Content = Strings.S_Strings.getFourDirectional();
            // PadBox_SelectionChanged casts SelectedIndex back to Dap, so each Dap value must
            // equal the index of its item in PadBox.
            PadBox.SelectedIndex = (int)Dap.Dap_LS;
            Loaded += SticksController_Loaded;
        }

        /// <summary>
        /// 选择要设置的摇杆/十字键：显示它当前的模式
        /// </summary>
        private void PadBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any value other than Dap_LS or Dap_RS takes the DP branch, including -1 when PadBox
            // has no selection.
            dap = (Dap)PadBox.SelectedIndex;
            if (dap == Dap.Dap_LS)
                comboBox.SelectedIndex = S_JiejiSticks.LS;
            else if (dap == Dap.Dap_RS)
                comboBox.SelectedIndex = S_JiejiSticks.RS;
            else
                comboBox.SelectedIndex = S_JiejiSticks.DP;
        }

        /// <summary>
        /// 选择模式：0 全方向，1 四方向
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection reports -1; returning here keeps -1 out of the stored modes.
            if (comboBox.SelectedIndex < 0)
                return;
            if (dap == Dap.Dap_LS)
                S_JiejiSticks.LS = comboBox.SelectedIndex;
            else if (dap == Dap.Dap_RS)
                S_JiejiSticks.RS = comboBox.SelectedIndex;
            else
                S_JiejiSticks.DP = comboBox.SelectedIndex;

            // Index 0 means all-around; any other index shows the four-directional images.
            if (comboBox.SelectedIndex == 0)
                setImageallaround();
            else
                setImagefourdirectional();
        }

        /// <summary>
        /// 重置/恢复出厂后重新显示当前的模式
        /// </summary>
        public void resetEvent(object parameter)
        {
            // The PadBox handler ignores its arguments, so passing nulls simply reloads comboBox
            // from S_JiejiSticks after a reset has changed the stored values.
            PadBox_SelectionChanged(null, null);
        }

        private void SticksController_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the left stick's mode is shown here, matching the preselection in the
            // constructor. A stored value other than 0 or 1 leaves comboBox and the images
            // unchanged.
            if (isFirstFocus)
            {
                PadBox.Focus(FocusState.Programmatic);
                if (S_JiejiSticks.LS == 0)
                {
                    comboBox.SelectedIndex = 0;
                    setImageallaround();
                }
                else if (S_JiejiSticks.LS == 1)
                {
                    comboBox.SelectedIndex = 1;
                    setImagefourdirectional();
                }
                isFirstFocus = false;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The type must match exactly, so a subclass is not accepted. The "MainPage" key must
            // be present, or the indexer throws KeyNotFoundException.
            if (e.Parameter.GetType().Equals(typeof(Dictionary<string, object>)))
            {
                Dictionary<string, object> parameter = (Dictionary<string, object>)e.Parameter;
                mainPage = (MainPage)parameter["MainPage"];
            }

            // Registers resetEvent by name. OnNavigatedFrom removes it, so the page is not called
            // after it has been left.
            Tools.NoticeTools.Instance.addNotice(HID.SHNotificationString.Notification_ResetEvent, this, nameof(resetEvent));

            // Runs after mainPage is set, because each helper needs it and does nothing without
            // it.
            leftRightStickXYFocus();

            base.OnNavigatedTo(e);
        }
        #region XYFocus

        /// <summary>
        /// 左右选项卡XY焦点设置
        /// </summary>
        private void leftRightStickXYFocus()
        {
            // The sync and factory helpers both assign comboBox.XYFocusDown, and the factory call
            // runs second, so its target wins. With the UltimateWired PID the factory call returns
            // early, and down from comboBox stays on the sync button.
            setSyncButtonXYFocus(true);

            setFactorySettingsXYFocus(true);

            setMenuButtonXYFocus(true);
        }

        /// <summary>
        /// 设置同步设置栏到RT摇杆设置栏XY焦点连贯性
        /// </summary>
        /// <param name="isEnable"></param>
        private void setSyncButtonXYFocus(bool isEnable)
        {
            if (mainPage != null && mainPage.statusBarView != null)
            {
                mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable ? comboBox : null;
                comboBox.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
            }
        }

        /// <summary>
        /// 设置恢复出厂栏到RT摇杆设置栏XY焦点连贯性
        /// </summary>
        /// <param name="isEnable"></param>
        private void setFactorySettingsXYFocus(bool isEnable)
        {
            // This early return applies both when enabling and when disabling, so for this PID the
            // factory button's links are never touched.
            if (UWPAdvance.Tools.PIDVID.current_PID == UWPAdvance.Tools.PIDVID.UltimateWired_PID)
            {
                return;
            }
            if (mainPage != null && mainPage.statusBarView != null)
            {
                mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable ? comboBox : null;
                comboBox.XYFocusDown = isEnable ? mainPage.statusBarView.getFactorybutton : null;
            }
        }

        /// <summary>
        /// 设置菜单栏自定义映射和摇杆的XY焦点连贯性
        /// </summary>
        /// <param name="isEnable"></param>
        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (mainPage != null)
            {
                // Down from both the mapping and sticks menu buttons leads to PadBox, but up from
                // PadBox leads only to the mapping button.
                mainPage.getMappingButton.XYFocusDown = isEnable ? PadBox : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? PadBox : null;

                PadBox.XYFocusUp = isEnable ? mainPage.getMappingButton : null;
            }
        }

        /// <summary>
        /// 关闭摇杆界面时调用关闭左右选项卡XY焦点
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // Unsubscribes before the focus links are cleared, so a reset notification no longer
            // reaches this page.
            Tools.NoticeTools.Instance.removeNotice(HID.SHNotificationString.Notification_ResetEvent, this);

            // Passing false sets each link to null, so MainPage's buttons no longer point at this
            // page's controls once it is gone.
            setSyncButtonXYFocus(false);

            setFactorySettingsXYFocus(false);

            setMenuButtonXYFocus(false);
        }
        #endregion

        public void setImage(Image image, string path)
        {
            // The path is resolved against the page's BaseUri. Its leading slash makes it start
            // from the root of that URI rather than from the page's folder.
            BitmapImage img = new BitmapImage(new Uri(this.BaseUri, path));
            image.Source = img;
        }
        public string twomath(ushort i)
        {
            // Divides by 100 to show two decimals, for example 1234 becomes 12.34 and is formatted
            // as "12.34". The format uses the current culture, so the separator may be a comma.
            float ii = i / 100.0f;
            return String.Format("{0:F}", ii);
        }
        void setImageallaround()
        {
            // In all-around mode all eight circle segments are highlighted, including the four
            // diagonals.
            setImage(circleDownImage, "/Assets/XboxWired/sticks/circle/stick_cricle_down_highlight.png");
            setImage(circleUpImage, "/Assets/XboxWired/sticks/circle/stick_cricle_up_highlight.png");
            setImage(circleLeftImage, "/Assets/XboxWired/sticks/circle/stick_cricle_left_highlight.png");
            setImage(circleRightImage, "/Assets/XboxWired/sticks/circle/stick_cricle_right_highlight.png");
            setImage(circlelowerLeftImage, "/Assets/XboxWired/sticks/circle/stick_cricle_lower left_highlight.png");
            setImage(circleupperLeftImage, "/Assets/XboxWired/sticks/circle/stick_cricle_upper left_highlight.png");
            setImage(circlelowerRightImage, "/Assets/XboxWired/sticks/circle/stick_cricle_lower right_highlight.png");
            setImage(circleupperRightImage, "/Assets/XboxWired/sticks/circle/stick_cricle_upper right_highlight.png");

            // The arrow images use the normal state in both modes.
            setImage(upImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_up_normal.png");
            setImage(downImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_down_normal.png");
            setImage(leftImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_left_normal.png");
            setImage(rightImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_right_normal.png");
        }

        void setImagefourdirectional()
        {
            setImage(circleDownImage, "/Assets/XboxWired/sticks/circle/stick_cricle_down_highlight.png");
            setImage(circleUpImage, "/Assets/XboxWired/sticks/circle/stick_cricle_up_highlight.png");
            setImage(circleLeftImage, "/Assets/XboxWired/sticks/circle/stick_cricle_left_highlight.png");
            setImage(circleRightImage, "/Assets/XboxWired/sticks/circle/stick_cricle_right_highlight.png");
            // In four-directional mode the four diagonal segments switch to normal, leaving only
            // up, down, left and right highlighted.
            setImage(circlelowerLeftImage, "/Assets/XboxWired/sticks/circle/stick_cricle_lower left_normal.png");
            setImage(circleupperLeftImage, "/Assets/XboxWired/sticks/circle/stick_cricle_upper left_normal.png");
            setImage(circlelowerRightImage, "/Assets/XboxWired/sticks/circle/stick_cricle_lower right_normal.png");
            setImage(circleupperRightImage, "/Assets/XboxWired/sticks/circle/stick_cricle_upper right_normal.png");

            setImage(upImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_up_normal.png");
            setImage(downImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_down_normal.png");
            setImage(leftImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_left_normal.png");
            setImage(rightImage, "/Assets/XboxWired/sticks/arrow/stick_arrow_right_normal.png");
        }

    }
}
