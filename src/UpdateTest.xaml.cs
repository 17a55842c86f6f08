/*
 * A page whose button click builds HttpTools from Const.loadVersionAddress and calls
 * loadNewFirmwareVersion with the version and beta values from Gamepad.BasicAdvanceUI.
 */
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
using UWPAdvance.Tools;
// 空白ページのアイテム テンプレートについては、https://go.microsoft.com/fwlink/?LinkId=234238 を参照してください

namespace UWPAdvance
{
    /// <summary>
    /// それ自体で使用できる空白ページまたはフレーム内に移動できる空白ページ。
    /// </summary>
    public sealed partial class UpdateTest : Page
    {
        public UpdateTest()
        {
            // InitializeComponent loads the page's XAML markup, so it must run before any named
            // element is used.
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A new HttpTools is created on each click and is not kept in a field.
            var httpTools = new HttpTools(Const.loadVersionAddress);
            httpTools.loadNewFirmwareVersion(Gamepad.BasicAdvanceUI.version, Gamepad.BasicAdvanceUI.beta);
        }
    }
}
