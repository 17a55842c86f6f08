/*
 * Runs a page of three profile slots for the controller whose PID equals UltimateWired_PID. It
 * reads each slot's enable flag from UltimateWiredAdvance.Instance.ultimatewired_record, draws
 * occupied and empty slots, and lets the user select, create or delete a slot. Selection state
 * lives in the static fields Tools.Const.click1..click3 and Tools.Const.cur_index: the click
 * handlers set them, then InitPlat and setProfileButtonXYFocus read them. Clicking an empty slot
 * creates it, and clicking an occupied one makes it current. Gamepad directional links are rebuilt
 * after each change and cleared on leaving. A notice registered in OnNavigatedTo calls
 * readCustomConfigDone when the configuration read ends.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Advances;
using System.Diagnostics;
using Windows.UI.Core;

namespace UWPAdvance.Platform
{
    public sealed partial class PlatformController : Page
    {
        /// <summary>
        /// Set only from the navigation parameter in OnNavigatedTo, so it stays null when the page
        /// is shown without that dictionary. Most methods that touch the main page check it before
        /// use.
        /// </summary>
        private MainPage mainPage;
        /// <summary>
        /// The slot last made current by clicking an occupied slot; starts at 0. When an empty slot
        /// is clicked, setCurslot is first given this value, and then the create method sets the
        /// new slot.
        /// </summary>
        private int cur_slot;
        /// <summary>
        /// Copied from the navigation parameter's iGamepadController entry, or set to true by
        /// loadFirstFocus.
        /// </summary>
        private bool isFirstFocus = false;
        public PlatformController()
        {
            // Must run first so the named XAML elements used below exist.
            this.InitializeComponent();

            // Publishes this instance through a static field so code outside the page can reach
            // it.
            Tools.Const.platformController = this;
            // Returns at once unless the device is the UltimateWired one and the configuration has
            // been read; otherwise it queues the drawing of the three slots.
            InitPlat();
            // Puts all three slots in the unselected look and disables every delete button, before
            // the current slot is focused and its delete button re-enabled below.
            clearfocus();
            // Focuses the slot that the device record marks current and enables its delete button.
            // A cur_index outside 0..2 leaves focus where it is.
            if (Tools.PIDVID.current_PID == Tools.PIDVID.UltimateWired_PID && BasicAdvanceUI.isReadDone)
            {
                if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 0)
                {
                    button1.Focus(FocusState.Programmatic);
                    delete1.IsEnabled = true;
                }
                else if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 1)
                {
                    button2.Focus(FocusState.Programmatic);
                    delete2.IsEnabled = true;
                }
                else if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 2)
                {
                    button3.Focus(FocusState.Programmatic);
                    delete3.IsEnabled = true;
                }
                // Rebuilds the directional links now that a slot may have focus.
                setProfileButtonXYFocus();
            }

            // Runs after InitPlat, but InitPlat's dispatcher-queued updates run later and put the
            // empty-slot text back on any empty slot.
            initFont();

            // The app-wide Tools.Const.cur_index decides which delete buttons are forced off. A
            // value outside 0..2, such as 3 after a delete, skips all three blocks.
            if (Tools.Const.cur_index == 0)
            {
                delete2.IsEnabled = false;
                delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 1)
            {
                delete1.IsEnabled = false;
                delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 2)
            {
                delete1.IsEnabled = false;
                delete2.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sets the three slot captions and the three delete captions from the localized string
        /// provider.
        /// </summary>
        public void initFont()
        {
            profile1.Text = Strings.S_Strings.getPlat1();
            profile2.Text = Strings.S_Strings.getPlat2();
            profile3.Text = Strings.S_Strings.getPlat3();
            textdelete1.Text = Strings.S_Strings.getDelete();
            textdelete2.Text = Strings.S_Strings.getDelete();
            textdelete3.Text = Strings.S_Strings.getDelete();
        }

        /// <summary>
        /// Redraws the three slots from the flags in the device record. An enabled slot gets a
        /// 27-grey background and a visible delete button, which is enabled only when its index
        /// equals Tools.Const.cur_index. A disabled slot gets a 16-grey background, a collapsed
        /// delete button and the empty-slot caption. The per-slot drawing is queued on the
        /// dispatcher and runs after this method returns. The IsEnabled block at the end runs at
        /// once.
        /// </summary>
        public void InitPlat()
        {

            Debug.WriteLine("是否读取完配置"+BasicAdvanceUI.isReadDone.ToString());
            // No drawing happens for another device, or before isReadDone is set.
            // readCustomConfigDone calls this method again once the read has finished.
            if (Tools.PIDVID.current_PID != Tools.PIDVID.UltimateWired_PID || !BasicAdvanceUI.isReadDone) return;
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == BasicAdvanceUI.flag_enable)
            {
                // RunAsync is not awaited, so the delegate changes the controls only after
                // InitPlat has returned, and it reads cur_index at that later time.
                this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
                {
                    this.rl1.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 27, G = 27, B = 27 });
                    this.delete1.Visibility = Visibility.Visible;
                    if (Tools.Const.cur_index == 0)
                    {
                        this.delete1.IsEnabled = true;
                    }
                });
            }
            else
            {
                // An empty slot gets the darker background and the empty-slot caption, and its
                // delete button is collapsed so it takes no space.
                this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
                {
                    this.delete1.Visibility = Visibility.Collapsed;
                    this.profile1.Text = Strings.S_Strings.getEmptyPlat();
                    this.rl1.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 16, G = 16, B = 16 });
                });
                
            }

            if (UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == BasicAdvanceUI.flag_enable)
            {
                this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
                {
                    this.rl2.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 27, G = 27, B = 27 });
                    this.delete2.Visibility = Visibility.Visible;
                    if (Tools.Const.cur_index == 1)
                    {
                        this.delete2.IsEnabled = true;
                    }
                });
            }
            else
            {
                this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
                {
                    this.delete2.Visibility = Visibility.Collapsed;
    
                    this.rl2.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 16, G = 16, B = 16 });
                    this.profile2.Text = Strings.S_Strings.getEmptyPlat();
                });
                
            }
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == BasicAdvanceUI.flag_enable)
            {
                this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
                {
                    this.rl3.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 27, G = 27, B = 27 });
                    this.delete3.Visibility = Visibility.Visible;
                    if (Tools.Const.cur_index == 2)
                    {
                        this.delete3.IsEnabled = true;
                    }
                });
            }
            else
            {
                this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
                {
                    this.delete3.Visibility = Visibility.Collapsed;
                    this.profile3.Text = Strings.S_Strings.getEmptyPlat();
                    this.rl3.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 16, G = 16, B = 16 });
                });
                
            }

            // Enables only the delete button of the current slot. For example, cur_index 1 gives
            // delete1 off, delete2 on and delete3 off. With cur_index 3 nothing here changes.
            if (Tools.Const.cur_index == 0)
            {
                this.delete1.IsEnabled = true;
                this.delete2.IsEnabled = false;
                this.delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 1)
            {
                this.delete1.IsEnabled = false;
                this.delete2.IsEnabled = true;
                this.delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 2)
            {
                this.delete1.IsEnabled = false;
                this.delete2.IsEnabled = false;
                this.delete3.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles a click on slot 1. It marks the slot as clicked and highlights it, then makes it
        /// current if it is occupied or creates it if it is empty. Last, it refreshes the gamepad
        /// UI and the focus links.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one click flag is 1 after this. setProfileButtonXYFocus and
            // setSyncButtonXYFocus use these flags to decide which slot button links down to its
            // delete button and which ones link down to the sync button.
            Tools.Const.click1 = 1;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 0;
            // clearfocus disables every delete button, so it must run before delete1 is re-enabled
            // on the next line.
            clearfocus();
            this.delete1.IsEnabled = true;
            // Swaps the main page's tab image for the variant numbered for this slot.
            if (mainPage != null)
            {
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/tabBar/platform_Normal1.png"));
                mainPage.getplatImage.Source = bitmapImage;
            }
            // The highlight colour and the clicked and unclicked text colours are shared constants
            // in Tools.Const.
            this.plat1.Background = new SolidColorBrush(Tools.Const.PlatColor);
            profile1.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
            profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat1 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform1_Selection.png"));
            image1.Source = bitmapImage_selectionplat1;
            // Index 0 is slot 1, read through getFlag.
            if (UltimateWiredAdvance.getFlag(0) == BasicAdvanceUI.flag_enable)
            {
                // For an occupied slot, the device's current slot, Tools.Const.cur_index and
                // cur_slot all become 0, and the main page's tabs are enabled.
                UltimateWiredAdvance.setCurslot(0);
                Tools.Const.cur_index = 0;
                cur_slot = 0;
                this.delete1.Opacity = 1;
                showmain();
            }
            else {
                // For an empty slot, setCurslot first gets the last occupied choice, then
                // create1_click sets slot 0 as current, flags it enabled and shows it.
                UltimateWiredAdvance.setCurslot(cur_slot);
                create1_click();
            }
            // The gamepad UI refresh is prepared only after the configuration has been read.
            if (BasicAdvanceUI.isReadDone)
            {
                GamepadManager.PrepareRefreshUI();
            }
            // Runs after the click flags change, so button1 links down to delete1 while slot 1 is
            // occupied and clicked.
            setProfileButtonXYFocus();
        }

        /// <summary>
        /// Same sequence as button1_Click, for slot 2 (index 1).
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 1;
            Tools.Const.click3 = 0;
            clearfocus();
            this.delete2.IsEnabled = true;
            if (mainPage != null)
            {
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/tabBar/platform_Normal2.png"));
                mainPage.getplatImage.Source = bitmapImage;
            }
            this.plat2.Background = new SolidColorBrush(Tools.Const.PlatColor);
            Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat2 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform2_Selection.png"));
            image2.Source = bitmapImage_selectionplat2;
            profile2.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
            profile1.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            // Index 1 is slot 2; if it is empty, create2_click creates it.
            if (UltimateWiredAdvance.getFlag(1) == BasicAdvanceUI.flag_enable)
            {
                UltimateWiredAdvance.setCurslot(1);
                Tools.Const.cur_index = 1;
                cur_slot = 1;
                this.delete2.Opacity = 1;
                showmain();
            }
            else
            {
                UltimateWiredAdvance.setCurslot(cur_slot);
                create2_click();
            }
            if (BasicAdvanceUI.isReadDone)
            {
                GamepadManager.PrepareRefreshUI();
            }
            setProfileButtonXYFocus();
        }

        /// <summary>
        /// Same sequence as button1_Click, for slot 3 (index 2).
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 1;
            clearfocus();
            this.delete3.IsEnabled = true;
            if (mainPage != null)
            {
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/tabBar/platform_Normal3.png"));
                mainPage.getplatImage.Source = bitmapImage;
            }
            this.plat3.Background = new SolidColorBrush(Tools.Const.PlatColor);

            Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat3 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform3_Selection.png"));
            image3.Source = bitmapImage_selectionplat3;
            profile3.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
            profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            profile1.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            if (UltimateWiredAdvance.getFlag(2) == BasicAdvanceUI.flag_enable)
            {
                UltimateWiredAdvance.setCurslot(2);
                Tools.Const.cur_index = 2;
                cur_slot = 2;
                this.delete3.Opacity = 1;
                showmain();

            }
            else
            {
                // cur_slot still holds the last occupied slot chosen. For example, if slot 1 was
                // picked before, setCurslot(0) runs here and create3_click then calls
                // setCurslot(2).
                UltimateWiredAdvance.setCurslot(cur_slot);
                create3_click();
            }
            if (BasicAdvanceUI.isReadDone)
            {
                GamepadManager.PrepareRefreshUI();
            }
            setProfileButtonXYFocus();
        }

        /// <summary>
        /// Puts all three slots in the unselected look: near-black background, normal image, and
        /// delete buttons that are transparent and disabled. Visibility is not touched, so a
        /// collapsed or visible delete button keeps that state. Callers re-enable and show the
        /// delete button of the slot they select afterwards.
        /// </summary>
        private void clearfocus()
        {
            this.plat1.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 10, G = 10, B = 10 });
            this.plat2.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 10, G = 10, B = 10 });
            this.plat3.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 10, G = 10, B = 10 });
            Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_normalplat1 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform1_Normal.png"));
            image1.Source = bitmapImage_normalplat1;
            Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_normalplat2 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform2_Normal.png"));
            image2.Source = bitmapImage_normalplat2;
            Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_normalplat3 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform3_Normal.png"));
            image3.Source = bitmapImage_normalplat3;
            // Opacity 0 hides the delete buttons but keeps them in the layout, unlike the
            // Collapsed visibility used for empty slots.
            delete1.Opacity = 0;
            delete2.Opacity = 0;
            delete3.Opacity = 0;
            this.delete1.IsEnabled = false;
            this.delete2.IsEnabled = false;
            this.delete3.IsEnabled = false;
        }



        /// <summary>
        /// Takes the MainPage and the focus flag from the navigation parameter and subscribes to
        /// the configuration-read notice. It then redraws the slots and, if the configuration is
        /// already read, highlights the slot that the device record marks current.
        /// </summary>
        protected sealed override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Only a Dictionary<string, object> is read. It must hold the key iGamepadController
            // as a bool and the key MainPage, or the indexer or the casts throw. Any other
            // parameter leaves mainPage unchanged.
            if (e.Parameter!= null && e.Parameter.GetType().Equals(typeof(Dictionary<string, object>))) {
                Debug.WriteLine("获取主页面");
                Dictionary<string, object> d = (Dictionary<string, object>)e.Parameter;
                this.isFirstFocus = (bool)d["iGamepadController"];
                this.mainPage = (MainPage)d["MainPage"];
            }
            Debug.WriteLine("添加通知");


            // Registers readCustomConfigDone by its method name; OnNavigatedFrom removes the
            // registration.
            Tools.NoticeTools.Instance.addNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, this, "readCustomConfigDone");
            InitPlat();
            if (BasicAdvanceUI.isReadDone)
            {
                // All click flags are cleared before one branch below sets exactly one of them to
                // 1.
                Tools.Const.click1 = 0;
                Tools.Const.click2 = 0;
                Tools.Const.click3 = 0;
                // A device record cur_index of 0, 1 or 2 highlights that slot. Any other value
                // falls through to the else branch, which highlights slot 1.
                if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 0)
                {
                    Debug.WriteLine("添加通知1");
                    // Focus is set before clearfocus, which changes only the look and the delete
                    // buttons, not focus.
                    button1.Focus(FocusState.Programmatic);
                    clearfocus();
                    this.plat1.Background = new SolidColorBrush(Tools.Const.PlatColor);
                    Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat1 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform1_Selection.png"));
                    image1.Source = bitmapImage_selectionplat1;
                    this.delete1.Opacity = 1;
                    Tools.Const.click1 = 1;
                    profile1.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                    profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                    profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                }
                else if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 1)
                {
                    button2.Focus(FocusState.Programmatic);
                    clearfocus();
                    this.plat2.Background = new SolidColorBrush(Tools.Const.PlatColor);
                    Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat2 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform2_Selection.png"));
                    image2.Source = bitmapImage_selectionplat2;
                    this.delete2.Opacity = 1;
                    Tools.Const.click2 = 1;
                    profile2.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                    profile1.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                    profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);

                }
                else if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 2)
                {
                    button3.Focus(FocusState.Programmatic);
                    clearfocus();
                    this.plat3.Background = new SolidColorBrush(Tools.Const.PlatColor);
                    Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat3 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform3_Selection.png"));
                    image3.Source = bitmapImage_selectionplat3;
                    this.delete3.Opacity = 1;
                    Tools.Const.click3 = 1;
                    profile3.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                    profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                    profile1.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                }
                else
                {
                    // Fallback for a record index outside 0..2: slot 1 is shown as selected.
                    Debug.WriteLine("添加通知1");
                    button1.Focus(FocusState.Programmatic);
                    clearfocus();
                    this.plat1.Background = new SolidColorBrush(Tools.Const.PlatColor);
                    Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat1 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform1_Selection.png"));
                    image1.Source = bitmapImage_selectionplat1;
                    this.delete1.Opacity = 1;
                    Tools.Const.click1 = 1;
                    profile1.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                    profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                    profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                }
            }
            // Runs even when the read is not done. Its first line returns unless the device is the
            // UltimateWired one.
            setProfileButtonXYFocus();

            // Uses the app-wide Tools.Const.cur_index, which can differ from the device record's
            // cur_index used above.
            if (Tools.Const.cur_index == 0)
            {
                delete2.IsEnabled = false;
                delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 1)
            {
                delete1.IsEnabled = false;
                delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 2)
            {
                delete1.IsEnabled = false;
                delete2.IsEnabled = false;
            }
            base.OnNavigatedTo(e);

        }


        /// <summary>
        /// Unsubscribes from the notice and passes false to the three link methods, so each
        /// conditional stores null in the links it would otherwise set to this page's buttons.
        /// </summary>
        protected sealed override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Tools.NoticeTools.Instance.removeNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, this);
            setSyncButtonXYFocus(false);
            setFactorySettingsXYFocus(false);
            setMenuButtonXYFocus(false);
        }


        /// <summary>
        /// Rebuilds the gamepad directional links among the slot and delete buttons from the slot
        /// flags and click flags. It then links the page to the status bar's sync button and to the
        /// main page's menu buttons. This method only assigns non-null links, so a link set earlier
        /// stays until another assignment replaces it.
        /// </summary>
        private void setProfileButtonXYFocus()
        {
            if (Tools.PIDVID.current_PID != Tools.PIDVID.UltimateWired_PID) return;
               
            Debug.WriteLine("设置按键1");
            // A clicked, occupied slot links down to its delete button, and the delete button
            // links back up.
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == BasicAdvanceUI.flag_enable && Tools.Const.click1 == 1)
            {
                button1.XYFocusDown = delete1;
                delete1.XYFocusUp = button1;
            }
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == BasicAdvanceUI.flag_enable && Tools.Const.click2 == 1)
            {
                button2.XYFocusDown = delete2;
                delete2.XYFocusUp = button2;
            }

            if (UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == BasicAdvanceUI.flag_enable && Tools.Const.click3 == 1)
            {
                button3.XYFocusDown = delete3;
                delete3.XYFocusUp = button3;
            }

            // With no slot clicked, for example after a delete, button1 still gets a down-link to
            // delete1. setSyncButtonXYFocus may replace that link below.
            if (Tools.Const.click1 == 0 && Tools.Const.click2 == 0 && Tools.Const.click3 == 0)
            {
                button1.XYFocusDown = delete1;
                delete1.XYFocusUp = button1;
            }

            // Horizontal links are set only between neighbouring occupied slots. Each delete
            // button links sideways to the next slot's button, not to the other delete button.
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == BasicAdvanceUI.flag_enable && UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == BasicAdvanceUI.flag_enable)
            {
                button1.XYFocusRight = button2;
                button2.XYFocusLeft = button1;

                delete1.XYFocusRight = button2;
                delete2.XYFocusLeft = button1;
            }
            if (UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == BasicAdvanceUI.flag_enable && UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == BasicAdvanceUI.flag_enable)
            {
                button2.XYFocusRight = button3;
                button3.XYFocusLeft = button2;

                delete2.XYFocusRight = button3;
                delete3.XYFocusLeft = button2;
            }

            Debug.WriteLine("设置按键2");
            // Called last, so the sync button can replace the down-link of each unclicked slot
            // button. After a delete all click flags are 0, so button1's link to delete1 becomes a
            // link to sync whenever a main page with a status bar is known.
            setSyncButtonXYFocus(true);
            setMenuButtonXYFocus(true);
        }

        /// <summary>
        /// Does nothing without a MainPage, its status bar, and the UltimateWired device. isEnable
        /// true links the sync button and the delete buttons to this page; false stores null in the
        /// sync button's up-link and in the delete buttons' down-links.
        /// </summary>
        private void setSyncButtonXYFocus(bool isEnable)
        {
            Debug.WriteLine("设置按键4");
            if (mainPage != null && mainPage.statusBarView != null && Tools.PIDVID.current_PID == Tools.PIDVID.UltimateWired_PID)
            {
                Debug.WriteLine("设置按键5");
                // Up from the sync button always goes to button3 when enabled.
                mainPage.statusBarView.getSyncButton.XYFocusUp = (isEnable ? button3 : null);
                // Each unclicked slot button links down to sync. This assignment does not depend
                // on isEnable.
                if (Tools.Const.click1 == 0)
                {
                    button1.XYFocusDown = mainPage.statusBarView.getSyncButton;
                }
                if (Tools.Const.click2 == 0)
                {
                    button2.XYFocusDown = mainPage.statusBarView.getSyncButton;
                }
                if (Tools.Const.click3 == 0)
                {
                    button3.XYFocusDown = mainPage.statusBarView.getSyncButton;
                }
                delete1.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
                delete2.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
                delete3.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
            }

        }
        /// <summary>
        /// Uses the same guard as setSyncButtonXYFocus. It sets the factory button's up-link to
        /// button3, or to null, and sets the delete buttons' down-links to the sync button, or to
        /// null.
        /// </summary>
        private void setFactorySettingsXYFocus(bool isEnable)
        {
            if (mainPage != null && mainPage.statusBarView != null && Tools.PIDVID.current_PID == Tools.PIDVID.UltimateWired_PID)
            {
                if (UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == BasicAdvanceUI.flag_enable)
                {
                    mainPage.statusBarView.getFactorybutton.XYFocusUp = (isEnable ? button3 : null);
                }
                else { 
                    mainPage.statusBarView.getFactorybutton.XYFocusUp = (isEnable ? button3 : null);
                }
                delete1.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
                delete2.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
                delete3.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;

            }
        }

        /// <summary>
        /// Links the six top menu buttons down to button1 and all three slot buttons up to the
        /// platform button. With false, all nine links become null. Only MainPage members are used
        /// here, so only mainPage is checked for null.
        /// </summary>
        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (mainPage != null && Tools.PIDVID.current_PID == Tools.PIDVID.UltimateWired_PID)
            {
                mainPage.getPlatformButton.XYFocusDown = (isEnable ? button1 : null);
                mainPage.getMappingButton.XYFocusDown = (isEnable ? button1 : null);
                mainPage.getSticksButton.XYFocusDown = (isEnable ? button1 : null);
                mainPage.getTriggerButton.XYFocusDown = (isEnable ? button1 : null);
                mainPage.getVibrationButton.XYFocusDown = (isEnable ? button1 : null);
                mainPage.getHeadsetButton.XYFocusDown = (isEnable ? button1 : null);
                button1.XYFocusUp = (isEnable ? mainPage.getPlatformButton : null);
                button2.XYFocusUp = (isEnable ? mainPage.getPlatformButton : null);
                button3.XYFocusUp = (isEnable ? mainPage.getPlatformButton : null);
                Debug.WriteLine("设置按键6");
            }

        }


        /// <summary>
        /// Runs when the configuration-read notice arrives, found through the name given to
        /// addNotice. For the UltimateWired device it hides the status bar's factory button. It
        /// then does the same redraw, highlight and delete-button checks as OnNavigatedTo.
        /// </summary>
        public void readCustomConfigDone(object parameter)
        {
            //read gamepad configuration finished
            if (Tools.PIDVID.current_PID == Tools.PIDVID.UltimateWired_PID)
            {
                // Opacity, IsEnabled, Visibility and a zero Width together keep the factory button
                // from showing, from taking input and from taking space.
                mainPage.statusBarView.getFactorybutton.Opacity = 0;
                mainPage.statusBarView.getFactorybutton.IsEnabled = false;
                mainPage.statusBarView.getFactorybutton.Visibility = Visibility.Collapsed;
                mainPage.statusBarView.getFactorybutton.Width = 0;
            }
            // InitPlat still checks isReadDone and the device before it draws anything.
            InitPlat();
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 0;
            // Same branch choice as OnNavigatedTo: a record cur_index of 0..2 selects that slot,
            // and any other value selects slot 1.
            if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 0)
            {
                Debug.WriteLine("添加通知1");
                button1.Focus(FocusState.Programmatic);
                clearfocus();
                this.plat1.Background = new SolidColorBrush(Tools.Const.PlatColor);
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat1 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform1_Selection.png"));
                image1.Source = bitmapImage_selectionplat1;
                this.delete1.Opacity = 1;
                Tools.Const.click1 = 1;
                profile1.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            }
            else if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 1)
            {
                button2.Focus(FocusState.Programmatic);
                clearfocus();
                this.plat2.Background = new SolidColorBrush(Tools.Const.PlatColor);
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat2 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform2_Selection.png"));
                image2.Source = bitmapImage_selectionplat2;
                this.delete2.Opacity = 1;
                Tools.Const.click2 = 1;
                profile2.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                profile1.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);

            }
            else if (UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 2)
            {
                button3.Focus(FocusState.Programmatic);
                clearfocus();
                this.plat3.Background = new SolidColorBrush(Tools.Const.PlatColor);
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat3 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform3_Selection.png"));
                image3.Source = bitmapImage_selectionplat3;
                this.delete3.Opacity = 1;
                Tools.Const.click3 = 1;
                profile3.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                profile1.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            }
            else
            {
                Debug.WriteLine("添加通知1");
                button1.Focus(FocusState.Programmatic);
                clearfocus();
                this.plat1.Background = new SolidColorBrush(Tools.Const.PlatColor);
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage_selectionplat1 = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/platform/platform1_Selection.png"));
                image1.Source = bitmapImage_selectionplat1;
                this.delete1.Opacity = 1;
                Tools.Const.click1 = 1;
                profile1.Foreground = new SolidColorBrush(Tools.Const.PlatClickColor);
                profile2.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
                profile3.Foreground = new SolidColorBrush(Tools.Const.PlatUnclickColor);
            }
            // Rebuilt after one click flag has been set, so the selected occupied slot links down
            // to its delete button.
            setProfileButtonXYFocus();

            // Disables the delete buttons of the other slots, based on Tools.Const.cur_index.
            if (Tools.Const.cur_index == 0)
            {
                delete2.IsEnabled = false;
                delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 1)
            {
                delete1.IsEnabled = false;
                delete3.IsEnabled = false;
            }
            if (Tools.Const.cur_index == 2)
            {
                delete1.IsEnabled = false;
                delete2.IsEnabled = false;
            }
        }

        /// <summary>
        /// Lets other code set isFirstFocus to true after the page has been created.
        /// </summary>
        public void loadFirstFocus()
        {
            this.isFirstFocus = true;
        }


        /// <summary>
        /// Turns empty slot 1 into an occupied, current slot. It sets the click flag and both
        /// current indices, prepares a UI refresh, enables the slot's flag, draws it as occupied
        /// and restores its name. It then enables the main page's tabs and posts
        /// Notification_setPlat last, after these changes.
        /// </summary>
        void create1_click()
        {
            Tools.Const.click1 = 1;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 0;
            UltimateWiredAdvance.setCurslot(0);
            Tools.Const.cur_index = 0;
            if (BasicAdvanceUI.isReadDone)
            {
                GamepadManager.PrepareRefreshUI();
            }
            // InitPlat, called a few lines below, draws from record1's flag, so it runs after this
            // setFlag.
            UltimateWiredAdvance.setFlag(0, BasicAdvanceUI.flag_enable);
            this.rl1.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 27, G = 27, B = 27 });
            this.delete1.Visibility = Visibility.Visible;
            this.delete1.Opacity = 1;
            this.InitPlat();
            // Replaces the empty-slot caption with the slot's name.
            this.profile1.Text = Strings.S_Strings.getPlat1();
            setProfileButtonXYFocus();
            showmain();
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat, null);
        }

        /// <summary>
        /// Clears slot 1. No slot is left clicked, and cur_index becomes 3, outside 0..2, so the
        /// index checks enable no delete button. The tab image goes back to the 0 variant,
        /// deleteCurslot removes the slot, the slot is drawn empty and the main page's tabs are
        /// disabled.
        /// </summary>
        private void delete1_click(object sender, RoutedEventArgs e)
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 0;
            Tools.Const.cur_index = 3;
            if (mainPage != null)
            {
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/tabBar/platform_Normal0.png"));
                mainPage.getplatImage.Source = bitmapImage;
            }
            // Index 0 is slot 1.
            UltimateWiredAdvance.deleteCurslot(0);
            this.delete1.Visibility = Visibility.Collapsed;
            this.rl1.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 16, G = 16, B = 16 });
            this.InitPlat();
            // The caption change is queued on the dispatcher, like InitPlat's updates.
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
            {
                this.profile1.Text = Strings.S_Strings.getEmptyPlat();
            });
            // No slot is current now, so mapping, sticks, trigger and vibration are disabled.
            hidemain();
            // Leaves no slot highlighted, with every delete button transparent and disabled.
            clearfocus();
            setProfileButtonXYFocus();
            // Tells listeners the slot set has changed, after all local updates.
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat, null);
        }


        /// <summary>
        /// Same as create1_click, for slot 2 (index 1).
        /// </summary>
        void create2_click()
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 1;
            Tools.Const.click3 = 0;
            UltimateWiredAdvance.setCurslot(1);
            Tools.Const.cur_index = 1;
            if (BasicAdvanceUI.isReadDone)
            {
                GamepadManager.PrepareRefreshUI();
            }
            UltimateWiredAdvance.setFlag(1, BasicAdvanceUI.flag_enable);
            this.rl2.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 27, G = 27, B = 27 });
            this.delete2.Visibility = Visibility.Visible;
            this.delete2.Opacity = 1;
            this.InitPlat();
            this.profile2.Text = Strings.S_Strings.getPlat2();
            setProfileButtonXYFocus();
            showmain();
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat, null);
        }

        /// <summary>
        /// Same as delete1_click, for slot 2. In addition, the queued update moves focus to button1
        /// if slot 1 is still occupied.
        /// </summary>
        private void delete2_click(object sender, RoutedEventArgs e)
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 0;
            Tools.Const.cur_index = 3;
            if (mainPage != null)
            {
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/tabBar/platform_Normal0.png"));
                mainPage.getplatImage.Source = bitmapImage;
            }
            UltimateWiredAdvance.deleteCurslot(1);
            this.delete2.Visibility = Visibility.Collapsed;
            this.rl2.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 16, G = 16, B = 16 });
            this.InitPlat();
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
            {
                this.profile2.Text = Strings.S_Strings.getEmptyPlat();
                // Checked when the queued delegate runs, not when it is queued.
                if (UltimateWiredAdvance.getFlag(0) == BasicAdvanceUI.flag_enable)
                {
                    button1.Focus(FocusState.Programmatic);
                }
            });
            hidemain();
            clearfocus();
            setProfileButtonXYFocus();
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat, null);
        }


        /// <summary>
        /// Same as create1_click, for slot 3 (index 2).
        /// </summary>
        void create3_click()
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 1;
            UltimateWiredAdvance.setCurslot(2);
            Tools.Const.cur_index = 2;
            if (BasicAdvanceUI.isReadDone)
            {
                GamepadManager.PrepareRefreshUI();
            }
            UltimateWiredAdvance.setFlag(2, BasicAdvanceUI.flag_enable);
            this.rl3.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 27, G = 27, B = 27 });
            this.delete3.Visibility = Visibility.Visible;
            this.delete3.Opacity = 1;
            this.InitPlat();
            this.profile3.Text = Strings.S_Strings.getPlat3();
            setProfileButtonXYFocus();
            showmain();
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat, null);
        }


        /// <summary>
        /// Same as delete2_click, for slot 3: after clearing it, focus goes to button1 if slot 1 is
        /// occupied.
        /// </summary>
        private void delete3_click(object sender, RoutedEventArgs e)
        {
            Tools.Const.click1 = 0;
            Tools.Const.click2 = 0;
            Tools.Const.click3 = 0;
            Tools.Const.cur_index = 3;
            if (mainPage != null)
            {
                Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new Uri(BaseUri, @"/Assets/XboxWired/tabBar/platform_Normal0.png"));
                mainPage.getplatImage.Source = bitmapImage;
            }
            UltimateWiredAdvance.deleteCurslot(2);
            this.delete3.Visibility = Visibility.Collapsed;
            this.rl3.Background = new SolidColorBrush(new Windows.UI.Color() { A = 255, R = 16, G = 16, B = 16 });
            this.InitPlat();
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
            {
                this.profile3.Text = Strings.S_Strings.getEmptyPlat();
                if (UltimateWiredAdvance.getFlag(0) == BasicAdvanceUI.flag_enable)
                {
                    button1.Focus(FocusState.Programmatic);
                }
            });
            hidemain();
            clearfocus();
            setProfileButtonXYFocus();
            Tools.NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat, null);
        }

        /// <summary>
        /// Enables the main page's mapping, sticks, trigger and vibration buttons and sets their
        /// images and labels to full opacity. Does nothing without a MainPage. The platform and
        /// headset buttons are not touched.
        /// </summary>
        private void showmain()
        {
            if (mainPage != null)
            {
                mainPage.getMappingButton.IsEnabled = true;
                mainPage.getSticksButton.IsEnabled = true;
                mainPage.getTriggerButton.IsEnabled = true;
                mainPage.getVibrationButton.IsEnabled = true;
                mainPage.getmappingImage.Opacity = 1;
                mainPage.getmappingTextBlock.Opacity = 1;
                mainPage.getsticksImage.Opacity = 1;
                mainPage.getsticksTextBlock.Opacity = 1;
                mainPage.gettriggerImage.Opacity = 1;
                mainPage.gettriggerTextBlock.Opacity = 1;
                mainPage.getvibrationImage.Opacity = 1;
                mainPage.getvibrationTextBlock.Opacity = 1;
            }
        }

        /// <summary>
        /// The inverse of showmain: disables the same four buttons and dims their images and labels
        /// to half opacity. Does nothing without a MainPage.
        /// </summary>
        private void hidemain()
        {
            if (mainPage != null)
            {
                mainPage.getMappingButton.IsEnabled = false;
                mainPage.getSticksButton.IsEnabled = false;
                mainPage.getTriggerButton.IsEnabled = false;
                mainPage.getVibrationButton.IsEnabled = false;
                mainPage.getmappingImage.Opacity = 0.5;
                mainPage.getmappingTextBlock.Opacity = 0.5;
                mainPage.getsticksImage.Opacity = 0.5;
                mainPage.getsticksTextBlock.Opacity = 0.5;
                mainPage.gettriggerImage.Opacity = 0.5;
                mainPage.gettriggerTextBlock.Opacity = 0.5;
                mainPage.getvibrationImage.Opacity = 0.5;
                mainPage.getvibrationTextBlock.Opacity = 0.5;
            }
        }
    }
}
