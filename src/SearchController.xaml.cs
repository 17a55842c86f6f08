/*
 * Shows the device-search message. It sets the text block's font from Tools.Language, then fills
 * in the localized text from S_Strings.
 */
using UWPAdvance.Strings;
using Windows.UI.Xaml.Controls;

namespace UWPAdvance
{
    /// <summary>
    /// 未连接手柄时显示的搜索界面
    /// </summary>
    public sealed partial class SearchController : UserControl
    {
        public SearchController()
        {
            this.InitializeComponent();
            searchTextBlock.FontFamily = Tools.Language.getFont();
            searchTextBlock.Text = S_Strings.getSearchDevice();
        }
    }
}
