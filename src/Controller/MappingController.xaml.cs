/*
 * Builds a page that draws the connected controller's key layout on a canvas and shows how each
 * physical key is currently mapped. The constructor picks a list of mapping entries by the current
 * controller PID. For each entry, initMappings adds a leader polyline and an image button.
 * reloadAllMappings then compares every entry with the shared S_KeyMappings.KeyMappings table and
 * recolours lines and images where the mapping differs. Navigation links the main page's menu
 * buttons to these buttons for gamepad focus and subscribes to a reset notice; clicking a button
 * asks the main page to open the setting view for that key.
 */
using System;
using System.Collections.Generic;
using UWPAdvance.Assets.Mapping.Mode;
using UWPAdvance.HID;
using UWPAdvance.Mode;
using UWPAdvance.Tools;
using UWPAdvance.View;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace UWPAdvance.Controller
{
    /// <summary>
    /// 可用于自身或导航至 Frame 内部的空白页。
    /// </summary>
    public sealed partial class MappingController : Page
    {
        /// <summary>
        /// Set only when the page is navigated to with a MainPage parameter; while null, clicks are
        /// ignored and the menu buttons are not linked to this page.
        /// </summary>
        MainPage mainPage;

        /// <summary>
        /// Later code reaches entries by fixed index (2, 4, 5, 6, 13, 18), so the order returned by
        /// CustomizePosition matters for focus wiring.
        /// </summary>
        public List<Mode.Mapping> mappings;
        /// <summary>
        /// False by default; only loadFirstFocus sets it, and the Loaded handler moves focus only
        /// when it is true.
        /// </summary>
        bool isFirstFocus;//是否允许加载不加载第一个焦点

        public MappingController()
        {
            this.InitializeComponent();
            this.Loaded += MappingController_Loaded;

            //按当前手柄取按键位置
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                mappings = CustomizePosition.getXboxWired();
            }
            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                mappings = CustomizePosition.getUltimateWired();
            }
            if (PIDVID.current_PID == PIDVID.jieJi_PID)
            {
                mappings = CustomizePosition.getJieJi();
            }
            if (PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                mappings = CustomizePosition.getJieJi1();
            }
            // initMappings must run first because reloadAllMappings writes to the polyline and
            // image objects that it creates.
            initMappings();
            reloadAllMappings();
        }

        private void MappingController_Loaded(object sender, RoutedEventArgs e)
        {
            if(isFirstFocus == false)
            {
                return;
            }
            if(mappings.Count == 0)
            {
                return;
            }
            // For the jieJi controllers focus is moved on to entry 2, which is the same target the
            // menu buttons point down to in setMenuButtonXYFocus.
            mappings[0].button.Focus(FocusState.Keyboard);

            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                mappings[2].button.Focus(FocusState.Keyboard);
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The parameter is either the MainPage itself or an S_Mappings describing a key that
            // was just changed, which reloads the colours and moves focus to that key.
            if (e.Parameter.GetType().Equals(typeof(MainPage)))
            {
                mainPage = (MainPage)e.Parameter;
                // Gives the main page a reference back so it can call reloadMappings,
                // reloadAllMappings or loadFirstFocus on this page.
                mainPage.mappingController = this;
            }

            if (e.Parameter.GetType().Equals(typeof(Mode.S_Mappings)))
            {
                Mode.S_Mappings map = (S_Mappings)e.Parameter;
                reloadMappings(map);
            }

            // Runs after mainPage may have been set above, because the menu-button wiring is
            // skipped while mainPage is null.
            this.setMenuButtonXYFocus(true);
            // The handler is registered by method name and removed again in OnNavigatedFrom, so
            // reset notices reach this page only while it is shown.
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ResetEvent, this, nameof(resetEvent));

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ResetEvent, this);
            // Passing false sets every focus link to null, so the menu buttons no longer point at
            // buttons on a page that is not shown.
            this.setMenuButtonXYFocus(false);

            base.OnNavigatedFrom(e);
        }

        //初始化所有映射关系
        void initMappings()
        {
            // Each entry adds its line to the canvas before its button, so with equal z-index the
            // button is drawn above the line end.
            for (int i = 0; i < mappings.Count; i++)
            {
                Mode.Mapping m = mappings[i];
                initPaint(m);
                initButton(m);
            }
        }

        //初始化线段
        void initPaint(Mode.Mapping mapping)
        {
            Polyline polyLine = new Polyline();
            mapping.polyline = polyLine;
            polyLine.Stroke = new SolidColorBrush(Const.mappingLineColor);
            polyLine.StrokeThickness = 2;

            PointCollection collection = new PointCollection();

            //助手坐标点数据必填，如果未填写计0，实景按钮虚拟手柄按钮比较特殊如下
            collection.Add(mapping.point1);
            collection.Add(mapping.point2);
            // point1 and point2 are always used, so every line has at least one segment; for
            // example, with point3 set and point4 and point5 empty, the line has three points and
            // two segments.
            if (CustomizePosition.isPointEmpty(mapping.point3) == false)
            {
                collection.Add(mapping.point3);
            }
            if (CustomizePosition.isPointEmpty(mapping.point4) == false)
            {
                collection.Add(mapping.point4);
            }
            if (CustomizePosition.isPointEmpty(mapping.point5) == false)
            {
                collection.Add(mapping.point5);
            }

            polyLine.Points = collection;
            myCanvas.Children.Add(polyLine);
        }

        //初始化按钮
        void initButton(Mode.Mapping mapping)
        {
            bool isSwapEnable = false;

            // The jieJi controllers pass this flag to the image lookup, both here and in
            // reloadAllMappings.
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                isSwapEnable = true;
            }

            Windows.UI.Xaml.Controls.Button button = new Windows.UI.Xaml.Controls.Button();
            mapping.button = button;
            // Width and Height read below for placement are expected to come from this style.
            button.Style = (Style)Application.Current.Resources["MappingButtonStyle"];
            myCanvas.Children.Add(button);

            button.Click += Mapping_Click;
            // The key type kept in Tag is read back in Mapping_Click to tell the main page which
            // key was chosen.
            button.Tag = mapping.type;

            Image image = new Image();
            mapping.image = image;
            // The first image is built as not highlighted; reloadAllMappings replaces it with the
            // variant for the current mapping.
            string imagePath = "/Assets/XboxWired/mapping/" + MappingImageEngineer.getKeyMapString(mapping.mapping,false,isSwapEnable) + ".png";
            image.Source = new BitmapImage(new System.Uri(this.BaseUri, imagePath));
            image.Style = (Style)Application.Current.Resources["MappingImageStyle"];
            button.Content = image;

            //设置位置
            Canvas.SetLeft(button, mapping.keyButtonPoint.X);
            Canvas.SetTop(button, mapping.keyButtonPoint.Y);

            // The button starts with its top-left corner at keyButtonPoint. Each direction then
            // places it 5 units beyond that point, centred on the other axis; for Left with X =
            // 300 and Width = 60, the left edge is 300 - 5 - 60 = 235.
            int distance = 5;//距离
            if(mapping.buttonDirection == MappingButtonDirection.MappingButtonDirection_Left)
            {
                Canvas.SetLeft(button, mapping.keyButtonPoint.X - distance - button.Width);
                Canvas.SetTop(button, mapping.keyButtonPoint.Y - button.Height * 0.5);
            }

            if (mapping.buttonDirection == MappingButtonDirection.MappingButtonDirection_Right)
            {
                Canvas.SetLeft(button, mapping.keyButtonPoint.X + distance);
                Canvas.SetTop(button, mapping.keyButtonPoint.Y - button.Height * 0.5);
            }

            if(mapping.buttonDirection == MappingButtonDirection.MappingButtonDirection_Top)
            {
                Canvas.SetLeft(button, mapping.keyButtonPoint.X  - button.Width * 0.5);
                Canvas.SetTop(button, mapping.keyButtonPoint.Y - distance - button.Height);
            }

            if (mapping.buttonDirection == MappingButtonDirection.MappingButtonDirection_Bottom)
            {
                Canvas.SetLeft(button, mapping.keyButtonPoint.X - button.Width * 0.5);
                Canvas.SetTop(button, mapping.keyButtonPoint.Y + distance);
            }

            // P1 also gets an arrow and a label to the right of the button. These images are not
            // stored in the mapping, so reloadAllMappings never changes them.
            if(mapping.type == KeyMap.KeyMap_P1)
            {
                Image image_P1_arrow = new Image();
                string uriArrow = "/Assets/XboxWired/mapping/rightarrow.png";
                image_P1_arrow.Source = new BitmapImage(new System.Uri(this.BaseUri, uriArrow));
                image_P1_arrow.Style = (Style)Application.Current.Resources["MappingImageStyle1"];
                myCanvas.Children.Add(image_P1_arrow);

                Canvas.SetLeft(image_P1_arrow, mapping.keyButtonPoint.X + button.Width * 0.5);
                Canvas.SetTop(image_P1_arrow, mapping.keyButtonPoint.Y - distance - button.Height * 0.5 - image.Height * 0.15f);


                Image image_P1 = new Image();
                string P1 = "/Assets/XboxWired/mapping/mapping_P1.png";
                image_P1.Source = new BitmapImage(new System.Uri(this.BaseUri, P1));
                image_P1.Style = (Style)Application.Current.Resources["MappingImageStyle"];
                myCanvas.Children.Add(image_P1);

                Canvas.SetLeft(image_P1, mapping.keyButtonPoint.X + button.Width * 0.5 + image_P1_arrow.Width);
                Canvas.SetTop(image_P1, mapping.keyButtonPoint.Y - distance - button.Height);

            }

            // Mirror of the P1 layout: the arrow's left edge is X - Width/2 - arrowWidth, and the
            // P2 label is shifted further left by its own width.
            if (mapping.type == KeyMap.KeyMap_P2)
            {
                Image image_P2_arrow = new Image();
                string uriArrow = "/Assets/XboxWired/mapping/leftarrow.png";
                image_P2_arrow.Source = new BitmapImage(new System.Uri(this.BaseUri, uriArrow));
                image_P2_arrow.Style = (Style)Application.Current.Resources["MappingImageStyle1"];
                myCanvas.Children.Add(image_P2_arrow);

                Canvas.SetLeft(image_P2_arrow, mapping.keyButtonPoint.X - button.Width * 0.5 - image_P2_arrow.Width);
                Canvas.SetTop(image_P2_arrow, mapping.keyButtonPoint.Y - distance - button.Height * 0.5 - image.Height * 0.15f);


                Image image_P2 = new Image();
                string P2 = "/Assets/XboxWired/mapping/mapping_P2.png";
                image_P2.Source = new BitmapImage(new System.Uri(this.BaseUri, P2));
                image_P2.Style = (Style)Application.Current.Resources["MappingImageStyle"];
                myCanvas.Children.Add(image_P2);

                Canvas.SetLeft(image_P2, mapping.keyButtonPoint.X - button.Width * 0.5 - image_P2_arrow.Width - image_P2.Width);
                Canvas.SetTop(image_P2, mapping.keyButtonPoint.Y - distance - button.Height);
            }
        }

        private Windows.UI.Xaml.Controls.Button getFirstButton()
        {
            // An empty list yields null, which clears the menu buttons' down-focus target instead
            // of setting it.
            if(mappings.Count == 0)
            {
                return null;
            }
            return mappings[0].button;
        }

        //启动关闭菜单关ctr。映射区域左右按键循环使用
        private void setMenuButtonXYFocus(bool isEnable)
        {
            //启动关闭菜单焦点
            if (mainPage != null)
            {
                // When enabled, all six menu buttons point down to the first mapping button; when
                // disabled, they point to null.
                mainPage.getPlatformButton.XYFocusDown = isEnable ? getFirstButton() : null;
                mainPage.getMappingButton.XYFocusDown = isEnable ? getFirstButton() : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? getFirstButton() : null;
                mainPage.getTriggerButton.XYFocusDown = isEnable ? getFirstButton() : null;
                mainPage.getVibrationButton.XYFocusDown = isEnable ? getFirstButton() : null;
                mainPage.getHeadsetButton.XYFocusDown = isEnable ? getFirstButton() : null;
            }

            //映射区域循环按键区 左右按钮设置
            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                // For the Ultimate controller, left and right focus moves through entries 18 → 6 →
                // 13 going left and back going right, so the list must hold at least 19 entries.
                mappings[18].button.XYFocusLeft = isEnable ? mappings[6].button : null;
                mappings[6].button.XYFocusRight = isEnable ? mappings[18].button : null;

                mappings[6].button.XYFocusLeft = isEnable ? mappings[13].button : null;
                mappings[13].button.XYFocusRight = isEnable ? mappings[6].button : null;
            }

            // For jieJi controllers, this replaces the down target set above with entry 2, and
            // entries 2, 4, 5 and 6 point up to the mapping menu button.
            if (mainPage != null && (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1))
            {
                mainPage.getPlatformButton.XYFocusDown = isEnable ? mappings[2].button : null;
                mainPage.getMappingButton.XYFocusDown = isEnable ? mappings[2].button : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? mappings[2].button : null;
                mainPage.getTriggerButton.XYFocusDown = isEnable ? mappings[2].button : null;
                mainPage.getVibrationButton.XYFocusDown = isEnable ? mappings[2].button : null;
                mainPage.getHeadsetButton.XYFocusDown = isEnable ? mappings[2].button : null;

                mappings[2].button.XYFocusUp = isEnable ? mainPage.getMappingButton : null;
                mappings[4].button.XYFocusUp = isEnable ? mainPage.getMappingButton : null;
                mappings[5].button.XYFocusUp = isEnable ? mainPage.getMappingButton : null;
                mappings[6].button.XYFocusUp = isEnable ? mainPage.getMappingButton : null;
            }
        }

        private void Mapping_Click(object sender, RoutedEventArgs e)
        {
            // Without a main page there is no settings view to open, so the click does nothing.
            if(mainPage == null)
            {
                return;
            }
            Windows.UI.Xaml.Controls.Button b = (Windows.UI.Xaml.Controls.Button)sender;
            // The Tag was set to mapping.type in initButton.
            KeyMap t = (KeyMap)b.Tag;
            mainPage.showMappingSettingController(t);
        }

        //重新加载映射关系，按键映射更改通知专用。非独占手柄push通知MainPage获取data后可调用
        public void reloadMappings(Mode.S_Mappings mapping)
        {
            //先把控制器的映射关系都改掉，然后再中控制器找到相对应的按键设置焦点
            reloadAllMappings();

            //焦点移动控制器相应的按键上
            setFocusButton(mapping);
        }

        //重新加载映射关系，按键映射更改通知专用。非独占手柄push通知MainPage获取data后可调用
        public void reloadAllMappings()
        {
            // Same swap rule as in initButton, so the image names match the ones chosen when the
            // page was built.
            bool isSwapEnable = false;

            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                isSwapEnable = true;
            }

            //遍历按键映射关系，找到按键关系匹配的线段
            for (int i = 0; i < S_KeyMappings.KeyMappings.Count; i++)
            {
                Mode.S_Mappings map = S_KeyMappings.KeyMappings[i];
                // Each table entry is compared with every layout entry by key type, and all
                // matches are updated, not just the first.
                for (int j = 0; j < mappings.Count; j++)
                {
                    Mode.Mapping mapping = mappings[j];
                    
                    if (map.type == mapping.type)
                    {
                        //映射关系没变时设置为白色
                        if (map.mapping == mapping.mapping)
                        {
                            // The line stays in the default colour when the key still maps to its
                            // own default value in mapping.mapping; otherwise it is drawn in the
                            // theme colour and marked as highlighted.
                            mapping.polyline.Stroke = new SolidColorBrush(Const.mappingLineColor);
                            mapping.isHighlight = false;
                        }
                        else
                        {
                            mapping.polyline.Stroke = new SolidColorBrush(Const.themeColor);
                            mapping.isHighlight = true;
                        }

                        // Share mapped to Swap is shown as unchanged even though the values
                        // differ.
                        if(mapping.type == KeyMap.KeyMap_Share && map.mapping == KeyMap.KeyMap_Swap)
                        {
                            mapping.polyline.Stroke = new SolidColorBrush(Const.mappingLineColor);
                            mapping.isHighlight = false;
                        }

                        //改变映射的图片
                        if (mapping.image != null)
                        {
                            // The image name depends on the key the entry is now mapped to and on
                            // the highlight flag, so a changed key shows its highlighted variant.
                            string imagePath = "/Assets/XboxWired/mapping/" + MappingImageEngineer.getKeyMapString(map.mapping, mapping.isHighlight, isSwapEnable) + ".png";
                            mapping.image.Source = new BitmapImage(new System.Uri(this.BaseUri, imagePath));
                        }
                    }
                }
            }
        }

        //设置焦点
        void setFocusButton(Mode.S_Mappings mapping)
        {
            // On PC, focus is left where it is.
            if (DeviceTypeHelper.isPC())
            {
                return;
            }

            // Only the first entry with the matching type gets focus.
            foreach (Mode.Mapping m in mappings)
            {
                if (m.type == mapping.type)
                {
                    m.button.Focus(FocusState.Keyboard);
                    break;
                }
            }
        }

        //女装控制器之后，第一个焦点不现实，除非固件启动焦点需要用到
        public void loadFirstFocus()
        {
            // Only sets the flag; focus moves at the next Loaded event, not right away.
            isFirstFocus = true;
        }

        public void resetEvent(object parameter)
        {
            // A reset notice redraws colours and images from the current table without moving
            // focus.
            reloadAllMappings();
        }
    }
}
