/*
 * Sends form-style POST requests to a base address and converts between JSON text and
 * data-contract objects. loadNewFirmwareVersion builds request parameters from the current
 * controller type and the given version, then posts them on a separate thread. When the reply
 * reports success and lists at least one entry, it broadcasts that first entry through
 * NoticeTools. StatisticsFirmware posts a download count on a background thread and ignores the
 * reply. Post routes every request through CommonHttpRequest with the POST method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using System.Runtime.Serialization.Json;
using UWPAdvance.HID;
using UWPAdvance.Ohter;

namespace UWPAdvance.Tools
{
    public sealed partial class HttpTools
    {
        private string BaseUri = null;
        public HttpTools(string baseUri)
        {
            BaseUri = baseUri;
        }
        public string Post(string uri, Dictionary<string, string> param)
        {
            // Passes an empty first argument and the POST method; the result is a string whose
            // length callers check for an empty reply.
            return CommonHttpRequest("", uri, "POST", param);
        }
        public static T JsonToObject<T>(string jsonText)
        {
            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(T));
            // The text is encoded as UTF-8 bytes before deserializing; a null jsonText throws
            // here.
            MemoryStream MStream = new MemoryStream(Encoding.UTF8.GetBytes(jsonText));
            T obj = (T)jsonSerializer.ReadObject(MStream);
            MStream.Dispose();
            return obj;
        }

        public static string ObjectToJSON<T>(T obj)
        {
            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(T));
            string ret = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                jsonSerializer.WriteObject(ms, obj);
                // Rewinding is needed because WriteObject leaves the position at the end, so
                // ReadToEnd would otherwise return an empty string.
                ms.Position = 0;
                using (StreamReader sr = new StreamReader(ms))
                {
                    ret = sr.ReadToEnd();
                }
            }
            return ret;
        }
        public void loadNewFirmwareVersion(float version, float beta)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();

            // The type value comes from PIDVID.getType, so it depends on which controller is
            // currently connected.
            param["type"] = PIDVID.getType().ToString();
            // Floats are formatted with the current culture, so the text can differ between
            // machines with different regional settings.
            param["version"] = version.ToString();
            param["beta"] = beta.ToString();

            param["isLoadBeta"] = "1";

            ParameterizedThreadStart ts = new ParameterizedThreadStart(loadNewVersion);
            // A foreground thread keeps the process alive until the request finishes.
            Thread thread = new Thread(ts) { IsBackground = false };
            thread.Start(param); //开启线程
            return;
        }

        private void loadNewVersion(object msg)
        {
            Dictionary<string, string> param = (Dictionary<string, string>)msg;
            String result = Post("firmware/loadNewVersion", param);

            // An empty reply ends the work with nothing posted.
            if (result.Length == 0)
                return;

            try
            {
                FirmwareMessage firmwareMessage = HttpTools.JsonToObject<FirmwareMessage>(result);
                System.Diagnostics.Debug.WriteLine("Message:  " + firmwareMessage.msgState.ToString());
                // Only msgState 1 with at least one list entry leads to a notice; every other
                // reply is only logged.
                if (firmwareMessage.msgState == 1)
                {
                    if (firmwareMessage.list.Count >= 1)
                    {
                        System.Diagnostics.Debug.WriteLine("list:" + firmwareMessage.list[0].fileURL);

                        //在这里弹出更新固件菜单

                        NoticeTools.Instance.postNotice(SHNotificationString.Notification_NewFirmwareUpdate, firmwareMessage.list[0]);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(" loadNewFirmwareVersionE : " + e.Message);
            }
        }

        public static void StatisticsFirmware(bool isDownload, int id)
        {
            // Nothing is sent when isDownload is false.
            if (!isDownload)
                return;
            System.Diagnostics.Debug.WriteLine("StatisticsFirmware");
            ParameterizedThreadStart ts = new ParameterizedThreadStart(StatisticsFirmwareThread);
            Thread thread = new Thread(ts) { IsBackground = true };
            thread.Start(id); //开启线程
        }
        private static void StatisticsFirmwareThread(object msg)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            HttpTools request = new HttpTools(Const.loadVersionAddress);
            param["id"] = msg.ToString();
            // The id is sent as its ToString text, and type is always the string "1"; the reply is
            // not parsed.
            param["type"] = 1.ToString();
            String result = request.Post("firmware/StatisticsFirmware", param);
            if (result.Length == 0)
                return;
        }

    }
}
