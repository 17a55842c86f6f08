/*
 * Shows a page of buttons, one for each mapping a single controller key can take, and reports the
 * user's choice through m_delegate. The constructor reads the key's current mapping from the
 * shared S_KeyMappings.KeyMappings list, picks the option list and calls initButton. initButton
 * lays the buttons out in rows on myCanvas and marks the key's default option with a dot. On load,
 * focus goes to the current mapping's button; a click reports that button's KeyMap, and Escape
 * reports the current mapping again.
 */
using UWPAdvance.Mode;
using Windows.UI.Xaml.Controls;

namespace UWPAdvance.Mapping.Controller
{
    /// 【page】控制器按键设置
    public sealed partial class MappingSettingController : Windows.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// Receives the key being edited first and the mapping to give it second.
        /// </summary>
        public delegate void MappingSettingControllerDelegate(KeyMap type, KeyMap mapping);
        public MappingSettingController.MappingSettingControllerDelegate m_delegate;


        /// <summary>
        /// Set by initButton to the button whose KeyMap equals focusKeymap, and focused in the
        /// Loaded handler; it stays null when no option matches.
        /// </summary>
        private Windows.UI.Xaml.Controls.Button focusButton;
        private KeyMap focusKeymap;
        private KeyMap setTypeKeymap;
        private KeyMap setMappingKeyMap;
        /// <summary>
        /// Holds the options actually shown; settingMappings_Swap holds all 18, and settingMappings
        /// is the full list only for KeyMap_Share.
        /// </summary>
        private KeyMap[] settingMappings;
        private KeyMap[] settingMappings_Swap;


        public MappingSettingController(KeyMap typeKeyMap)
        {
            this.InitializeComponent();
            setTypeKeymap = typeKeyMap;

            //当前映射：Esc 保持不变，焦点落在当前映射上
            foreach (S_Mappings item in S_KeyMappings.KeyMappings)
            {
                if (item.type == typeKeyMap)
                {
                    setMappingKeyMap = item.mapping;
                }
            }
            focusKeymap = setMappingKeyMap;
            keyTitle.Text = typeKeyMap.ToString().Replace("KeyMap_", "");

            //可选映射：各按键的默认映射（本键、P1/P2 为空、Share 为 Swap）
            settingMappings_Swap = new KeyMap[] { KeyMap.KeyMap_A, KeyMap.KeyMap_B, KeyMap.KeyMap_X, KeyMap.KeyMap_Y, KeyMap.KeyMap_L1, KeyMap.KeyMap_R1, KeyMap.KeyMap_L2, KeyMap.KeyMap_R2,
                KeyMap.KeyMap_L3, KeyMap.KeyMap_R3, KeyMap.KeyMap_Select, KeyMap.KeyMap_Start, KeyMap.KeyMap_Up, KeyMap.KeyMap_Down, KeyMap.KeyMap_Left, KeyMap.KeyMap_Right, KeyMap.KeyMap_N, KeyMap.KeyMap_Swap };
            // [..^1] drops the last element, KeyMap_Swap, so only Share is offered Swap; every
            // other key gets the first 17 options.
            settingMappings = typeKeyMap == KeyMap.KeyMap_Share ? settingMappings_Swap : settingMappings_Swap[..^1];
            initButton();
        }

        private void MappingSettingController_KeyUp(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (UWPAdvance.Tools.KeyTools.isEscape(e))
            {
                // Sends back setMappingKeyMap as read in the constructor, then marks the key
                // handled so it does not route any further.
                m_delegate(setTypeKeymap, setMappingKeyMap);
                e.Handled = true;
            }
        }
        private void MappingSettingController_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Runs after the constructor's initButton call, so focusButton has already been chosen
            // by this point.
            if (focusButton == null) { return; }
            focusButton.Focus(Windows.UI.Xaml.FocusState.Programmatic);
        }


        private void initButton()
        {
            bool isjieji = false;
            // isjieji is true for either of the two listed PIDs; here it only changes the L3 and
            // R3 image names.
            if (UWPAdvance.Tools.PIDVID.current_PID == UWPAdvance.Tools.PIDVID.jieJi_PID || UWPAdvance.Tools.PIDVID.current_PID == UWPAdvance.Tools.PIDVID.jieJi_PID1)
            {
                isjieji = true;
            }


            int gap = 14;
            int row = 6;
            int btnWidth = 56;
            int btnHeight = 56;
            int containerWidth = 406;

            if (UWPAdvance.Tools.DeviceTypeHelper.IsXbox())
            {
                gap = 10;
                btnWidth = 38;
                btnHeight = 38;
                containerWidth = 406 - 128;
            }

            int last_x = 0;
            int last_y = 0;
            int last_width = btnWidth;
            int setIndex = 0;
            for (int i = 0; i < settingMappings.Length; i += 1)
            {

                KeyMap item = settingMappings[i];
                int width = btnWidth;
                if (item == KeyMap.KeyMap_N || item == KeyMap.KeyMap_Swap)
                {
                    width = btnWidth * 2 + gap;
                }

                // Each button is placed one gap to the right of the previous button's right edge;
                // only the first button is placed by index, which puts it at 0,0.
                int x = last_x + gap + last_width;
                int y = last_y;
                if (setIndex == 0)
                {
                    x = (btnWidth + gap) * (setIndex % row);
                    y = (btnHeight + gap) * (setIndex / row);
                }
                // A button whose left edge would reach containerWidth starts a new row, one gap
                // plus btnWidth lower. On PC, A to R1 sit at x 0, 70, 140, 210, 280 and 350, and
                // L2 at 420 wraps. In the last row, Up to Right take 0 to 210 and N sits at 280
                // with width 126; Swap, when shown, would fall at 420 and wraps to y 210.
                if (x >= containerWidth)
                {
                    x = 0;
                    y = last_y + gap + btnWidth;
                }
                System.Diagnostics.Debug.WriteLine("x : " + x.ToString() + " y:" + y.ToString() + "  " + item.ToString());
                Button btn = new Button();
                btn.Tag = item;
                btn.Click += mapping_Click;
                if (UWPAdvance.Tools.DeviceTypeHelper.isPC())
                {
                    btn.PointerEntered += Button_PointerEntered;
                }

                btn.Style = Windows.UI.Xaml.Application.Current.Resources["MappingSettingButtonStyle"] as Windows.UI.Xaml.Style;

                btn.Width = width;


                myCanvas.Children.Add(btn);
                Image img = new Image();
                // For KeyMap_A this resolves
                // /Assets/XboxWired/mapping/settingMapping/settingMapping_A.png against the page's
                // BaseUri.
                string str = "/Assets/XboxWired/mapping/settingMapping/" + UWPAdvance.Assets.Mapping.Mode.MappingImageEngineer.getMappingSettingString(item, false, isjieji) + ".png";
                img.Source = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new System.Uri(this.BaseUri, str));
                img.Style = Windows.UI.Xaml.Application.Current.Resources["MappingSettingImageStyle"] as Windows.UI.Xaml.Style;

                img.Width = width;

                btn.Content = img;

                Canvas.SetLeft(btn, x);
                Canvas.SetTop(btn, y);

                if (focusKeymap == item)
                {
                    focusButton = btn;
                }

                last_x = x;
                last_y = y;
                last_width = width;

                // The dot marks the key's own default option: the same key, KeyMap_N for P1 and
                // P2, or KeyMap_Swap for Share. It sits at 46% of the button width and 80% of
                // btnHeight, which gives 25.76, 44.8 for A on PC.
                if (item == setTypeKeymap || ((setTypeKeymap == KeyMap.KeyMap_P2 || setTypeKeymap == KeyMap.KeyMap_P1) && item == KeyMap.KeyMap_N) || (setTypeKeymap == KeyMap.KeyMap_Share && item == KeyMap.KeyMap_Swap))
                {
                    Windows.UI.Xaml.Shapes.Ellipse arc = new Windows.UI.Xaml.Shapes.Ellipse();
                    arc.Width = 4;
                    arc.Height = 4;

                    arc.Fill = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.White);
                    arc.StrokeThickness = 2;
                    arc.Stroke = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.White);
                    myCanvas.Children.Add(arc);
                    Canvas.SetLeft(arc, x + img.Width * 0.46f);
                    Canvas.SetTop(arc, y + btnHeight * 0.8f);
                }



                setIndex += 1;

                // A wide button counts as two slots; setIndex is read only to detect the first
                // button.
                if (item == KeyMap.KeyMap_N || item == KeyMap.KeyMap_Swap)
                {
                    setIndex += 1;
                }
            }
        }

        /// <summary>
        /// Attached only on PC, so that hovering moves focus and the focus style follows the
        /// pointer.
        /// </summary>
        private void Button_PointerEntered(object sender, Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
            (sender as Button).Focus(Windows.UI.Xaml.FocusState.Pointer);
        }

        private void mapping_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // initButton set Tag to the option's KeyMap. The page stores nothing itself, and with
            // no delegate assigned the click has no effect.
            KeyMap selectedKeyMap = (KeyMap)((Button)sender).Tag;
            if (m_delegate != null)
            {
                m_delegate(setTypeKeymap, selectedKeyMap);
            }
        }
    }
}
