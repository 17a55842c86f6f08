/*
 * Headset settings page that joins keyboard and gamepad focus between its volume view, its mix
 * view and the host page's menu buttons. Navigation passes in the host MainPage and a flag that
 * decides whether the volume view takes focus on load. While the page is shown, the host menu
 * buttons move focus down to the volume view's right button; leaving the page clears those links.
 */
using Windows.UI.Xaml;

using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using UWPAdvance.Tools;
using System.Collections.Generic;

namespace UWPAdvance.Headset
{
    public sealed partial class HeadsetController : Page
    {
        MainPage mainPage;
        bool isFirstFocus = false;

        public HeadsetController()
        {
            this.InitializeComponent();
            Loaded += HeadsetController_Loaded;
            initXYFocus();
            // The escape callback from the volume view links its right button down to the mix
            // button.
            volumeView.m_Escapedelegate = volumeViewDelegate_Escape;
        }

        private void HeadsetController_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFirstFocus)
            {
                volumeView.getRightButton.Focus(FocusState.Keyboard);
            }
        }

        private void initXYFocus()
        {
            mixVolumeView.getMixButton.XYFocusUp = volumeView.getRightButton;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Requires a non-null Parameter whose type is exactly Dictionary<string, object> with
            // "iGamepadController" and "MainPage" entries; a missing key or a wrong value type
            // throws.
            if (e.Parameter.GetType().Equals(typeof(Dictionary<string, object>)))
            {
                Dictionary<string, object> parameterDict = (Dictionary<string, object>)e.Parameter;
                isFirstFocus = (bool)parameterDict["iGamepadController"];
                mainPage = (MainPage)parameterDict["MainPage"];
            }
            // This runs after mainPage may have been set; without a dictionary parameter mainPage
            // stays null and no focus links change.
            setMenuButtonXYFocus(true);
            base.OnNavigatedTo(e);
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            setMenuButtonXYFocus(false);
            base.OnNavigatedFrom(e);
        }

        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (mainPage != null)
            {
                // Each host menu button points down to the volume view when enabled and to nothing
                // when disabled.
                mainPage.getMappingButton.XYFocusDown = isEnable ? volumeView.getRightButton : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? volumeView.getRightButton : null;
                mainPage.getTriggerButton.XYFocusDown = isEnable ? volumeView.getRightButton : null;
                mainPage.getVibrationButton.XYFocusDown = isEnable ? volumeView.getRightButton : null;
                mainPage.getHeadsetButton.XYFocusDown = isEnable ? volumeView.getRightButton : null;
            }
        }
        private void volumeViewDelegate_Escape()
        {
            volumeView.getRightButton.XYFocusDown = mixVolumeView.getMixButton;
        }
    }

}
