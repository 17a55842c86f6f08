namespace UWPAdvance.View {
    
    
    public sealed partial class ViewTip : global::Windows.UI.Xaml.Controls.Page
    {
        public ViewTip()
        {
            this.InitializeComponent();

            okButtonTextBlock.Text = UWPAdvance.Strings.S_Strings.getOk();

            newVersion.Text = UWPAdvance.Strings.S_Strings.getDeadZoreTip();
        }

        public void setText(int i)
        {
            if (i == 1)
            {
                newVersion.Text = UWPAdvance.Strings.S_Strings.getDeadZorefailTip();
                return;
            }

            if (i == 2)
            {
                newVersion.Text = UWPAdvance.Strings.S_Strings.getCalibrationfailTip();
                return;
            }

            if (i == 3)
            {
                newVersion.Text = UWPAdvance.Strings.S_Strings.getCalibrationTip();
                return;
            }

            newVersion.Text = UWPAdvance.Strings.S_Strings.getDeadZoreTip();
        }

        private void okButton_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            UWPAdvance.Tools.Const.mainPage.hideViewTip(3);
        }
    }
}
