using UWPAdvance.Ohter;
using Windows.UI.Xaml.Controls;

namespace UWPAdvance.Update
{
    /// <summary>
    /// 新固件提示与升级界面
    /// </summary>
    public sealed partial class UpdateController : UserControl
    {
        private Firmware firmware;

        public UpdateController()
        {
            this.InitializeComponent();
        }

        public void setFirmware(Firmware firmware)
        {
            this.firmware = firmware;
            versionTextBlock.Text = "V" + firmware.version.ToString();
            readmeTextBlock.Text = Tools.Language.isCN() ? firmware.readme : firmware.readme_en;
        }
    }
}
