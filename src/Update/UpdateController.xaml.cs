/*
 * Offers a newer firmware and drives the update. setFirmware fills the offer, and okButton_Click
 * saves the file to LocalFolder under its fileName before starting the update on one of three
 * routes. Later steps come as notifications: gamepadInfoDone reads the file, readFileAsyncDone
 * reads the serial, UpdateFirmwareing shows progress, and UpdateFirmwareDone switches back to the
 * app. isUpdate is the state they share: boot-device arrival and removal count only while it is
 * set, and showResult clears it.
 */
using System;
using System.Net.Http;
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Ohter;
using UWPAdvance.Strings;
using UWPAdvance.Tools;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace UWPAdvance.Update
{
    /// <summary>
    /// 新固件提示与升级界面
    /// </summary>
    public sealed partial class UpdateController : UserControl
    {
        /// <summary>
        /// Set by setFirmware. okButton_Click and gamepadInfoDone both read it, so setFirmware must
        /// run first.
        /// </summary>
        private Firmware firmware;
        private bool isUpdate = false;//已确认升级，直到完成或失败

        /// <summary>
        /// Each notification is registered with this control and the name of the public handler
        /// method below.
        /// </summary>
        public UpdateController()
        {
            this.InitializeComponent();
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_findBootDevice, this, "findBootDevice");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_gamepadInfoDone, this, "gamepadInfoDone");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_readFileAsyncDone, this, "readFileAsyncDone");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_readFileAsyncError, this, "readFileAsyncError");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_UpdateFirmwareing, this, "UpdateFirmwareing");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_UpdateFirmwareDone, this, "UpdateFirmwareDone");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_removeBootDevice, this, "removeBootDevice");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_getVersionInBoot, this, "getVersionInBoot");
        }

        /// <summary>
        /// Resets the dialog to its offer state each time it is called, including clearing the
        /// status text left by an earlier attempt.
        /// </summary>
        public void setFirmware(Firmware firmware)
        {
            this.firmware = firmware;
            versionTextBlock.Text = "V" + firmware.version.ToString();
            // The Chinese readme is shown only when Tools.Language.isCN() is true; any other
            // language gets readme_en.
            readmeTextBlock.Text = Tools.Language.isCN() ? firmware.readme : firmware.readme_en;
            statusTextBlock.Text = "";
            okButton.Content = S_Strings.getUpdate();
            noButton.Content = S_Strings.getLater();
            okButton.Visibility = Visibility.Visible;
            noButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Both buttons are hidden first, so a second click cannot start a parallel download.
        /// </summary>
        private async void okButton_Click(object sender, RoutedEventArgs e)
        {
            okButton.Visibility = Visibility.Collapsed;
            noButton.Visibility = Visibility.Collapsed;
            statusTextBlock.Text = S_Strings.getDownloading();
            try
            {//下载固件到 LocalFolder，readFileAsync 按 fileName 读取
                using HttpClient client = new HttpClient();
                // The whole file is read into memory before anything is written to disk.
                byte[] data = await client.GetByteArrayAsync(firmware.fileURL);
                // ReplaceExisting overwrites an earlier copy with the same name, so readFileAsync
                // later reads this download.
                StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync(firmware.fileName, CreationCollisionOption.ReplaceExisting);
                await FileIO.WriteBytesAsync(file, data);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("下载固件失败 : " + ex.Message);
                showResult(S_Strings.getUpdateFail());
                return;
            }
            // Reported after the file is saved but before flashing, so a flash that later fails is
            // still counted.
            HttpTools.StatisticsFirmware(true, firmware.id);
            // Set only after a successful download, so a boot device that appears during the
            // download is ignored.
            isUpdate = true;
            statusTextBlock.Text = S_Strings.getUpdating();
            // A controller already in boot mode goes straight to reading its info. The two jieJi
            // PIDs get their own update command. Any other controller is told to enter boot, and
            // findBootDevice then continues with the same info read.
            if (XControllerUpdate.isBoot())
                SHBootChannel.read_Gamepad_info();//已在boot模式
            else if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
                SHCustomChannel.Send_Update_Jieji();
            else
                SHCustomChannel.Enter_Boot();
        }

        /// <summary>
        /// Hides the control without touching isUpdate.
        /// </summary>
        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Ends the update and leaves only the OK button; okButton stays collapsed.
        /// </summary>
        private void showResult(string text)
        {
            isUpdate = false;
            statusTextBlock.Text = text;
            noButton.Content = S_Strings.getOk();
            noButton.Visibility = Visibility.Visible;
        }

        public void findBootDevice(object parameter)
        {
            if (isUpdate)
                SHBootChannel.read_Gamepad_info();
        }

        public void gamepadInfoDone(object parameter)
        {//先读 gamepad_Info，再按其 pid 取升级块
            XControllerUpdate.readFileAsync(firmware.fileName);
        }

        public void readFileAsyncDone(object parameter)
        {
            System.Diagnostics.Debug.WriteLine("开始升级 : " + parameter);
            SHBootChannel.read_Serial();
        }

        public void readFileAsyncError(object parameter)
        {
            showResult(S_Strings.getUpdateFail());
        }

        public void UpdateFirmwareing(object parameter)
        {
            // The parameter must be a boxed int; any other type throws here.
            statusTextBlock.Text = S_Strings.getUpdating() + (int)parameter + "%";
        }

        public void UpdateFirmwareDone(object parameter)
        {
            SHBootChannel.changeApp();
            showResult(S_Strings.getUpdateDone());
        }

        /// <summary>
        /// Because showResult clears isUpdate, a removal after UpdateFirmwareDone is not reported
        /// as a failure.
        /// </summary>
        public void removeBootDevice(object parameter)
        {
            if (isUpdate)
                showResult(S_Strings.getUpdateFail());
        }

        public void getVersionInBoot(object parameter)
        {
            BasicAdvanceUI.RefreshGamepadVersion();
        }
    }
}
