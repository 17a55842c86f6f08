/*
 * Shows a tip page whose message is picked by a numeric code, and closes it through the main page
 * when OK is pressed.
 */
namespace UWPAdvance.View {
    
    
    public sealed partial class ViewTip : Windows.UI.Xaml.Controls.Page
    {
        public ViewTip()
        {
            this.InitializeComponent();

            okButtonTextBlock.Text = UWPAdvance.Strings.S_Strings.getOk();

            tipText.Text = UWPAdvance.Strings.S_Strings.getDeadZoneTip();
        }

        /// <summary>
        /// Codes 1 and 2 pick the dead-zone and calibration failure messages and 3 the calibration
        /// tip; any other value gives the dead-zone tip set at construction.
        /// </summary>
        public void setText(int i)
        {
            if (i == 1)
            {
                tipText.Text = UWPAdvance.Strings.S_Strings.getDeadZoneFailTip();
                return;
            }

            if (i == 2)
            {
                tipText.Text = UWPAdvance.Strings.S_Strings.getCalibrationfailTip();
                return;
            }

            if (i == 3)
            {
                tipText.Text = UWPAdvance.Strings.S_Strings.getCalibrationTip();
                return;
            }

            tipText.Text = UWPAdvance.Strings.S_Strings.getDeadZoneTip();
        }

        private void okButton_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Closing goes through the shared main page reference, not through this page.
            UWPAdvance.Tools.Const.mainPage.hideViewTip(3);
        }
    }
}
