/*
 * Name-based publish/subscribe registry. Each subscriber registers an object and the name of one
 * of its public methods that takes a single object parameter. postNotice finds every active entry
 * with a matching name, resolves the method by reflection and queues the call on the UI thread
 * through MainThread. Removal only flags an entry; flagged entries are purged at the start of the
 * next postNotice. All list access is serialized by myLock, but the handlers themselves run later,
 * outside the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UWPAdvance.Tools
{
    //管理器
    //EventManager

    /*
     注册：  NoticeTools.Instance.addNotice(SHNotificationString.Notification_FinishedPollingSpeed, this, "updatePlotMark");
     发送: NoticeTools.Instance.postNotice(SHNotificationString.Notification_FinishedPollingSpeed, null); 
     */
    public sealed class NoticeTools
    {
        private static NoticeTools instance = null;
        private static readonly object padlock = new object();
        private static readonly object myLock = new object();
     
        /// <summary>
        /// Each entry is a dictionary with keys Name, obj, method and isRemove.
        /// </summary>
        ArrayList notices = new ArrayList();
        /// <summary>
        /// Reused scratch list of matches for the current post; it is only touched under myLock.
        /// </summary>
        ArrayList notices_tmp = new ArrayList();
        private NoticeTools() { }

        public static NoticeTools Instance
        {
            get
            {

                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new NoticeTools();
                    }
                    return instance;
                }

            }
        }
        //添加消息
        public void addNotice(string noticeName, object obj, string method)
        {
            // Duplicates are not checked, so registering the same name, object and method twice
            // makes each post call the method twice.
            Dictionary<string, object> dit = new Dictionary<string, object>();
            dit.Add("Name", noticeName);
            dit.Add("obj", obj);
            dit.Add("method", method);
            dit.Add("isRemove", false);

            lock (myLock)
            {
                notices.Add(dit);
            }
        }

        public void removeNotice(string noticeName, object obj)
        {
            lock (myLock)
            {
                foreach (Dictionary<string, object> m in notices)
                {
                    // Objects are compared by reference, and only the first active match is
                    // flagged, so a duplicate registration needs one remove call per copy.
                    if (((string)m["Name"]).Equals(noticeName) && m["obj"] == obj && !(bool)m["isRemove"])
                    {
                        m["isRemove"] = true;
                        return;
                    }
                }
            }
        }
        public void postNotice(string noticeName, object parameter)
        {
            lock (myLock)
            {
                // Walking backwards lets RemoveAt drop flagged entries without shifting the
                // indices still to be visited.
                for (int i = notices.Count - 1; i >= 0; i--)
                {
                    Dictionary<string, object> dit = (Dictionary<string, object>)(notices[i]);
                    if ((bool)dit["isRemove"])
                        notices.RemoveAt(i);
                }
                // Matches are copied out first so that the dispatch loop does not enumerate the
                // list being changed.
                notices_tmp.Clear();
                try
                {
                    foreach (Dictionary<string, object> m in notices)
                    {
                        string _name = (string)m["Name"];
                        bool isRemove = (bool)m["isRemove"];
                        if (_name.Equals(noticeName) && !isRemove)
                        {
                            notices_tmp.Add(m);
                        }

                    }
                }
                catch (Exception e)
                {
                   System.Diagnostics.Debug.WriteLine("发送错误  : " + e.Message);
                }
                try
                {
                    foreach (Dictionary<string, object> m in notices_tmp)
                    {
                        if (((string)m["Name"]).Equals(noticeName))
                        {
                            object obj = m["obj"];
                            string strmethod = (string)m["method"];
                                System.Reflection.MethodInfo methodInfo = getMethodFromObj(obj, strmethod);

                            System.Diagnostics.Debug.WriteLine("通知：obj:" + obj + "---method:" + strmethod);

                            // Example: after addNotice("X", page, "update"), postNotice("X", 5)
                            // queues page.update(5) on the UI thread.
                            MainThread.Instance.Invoke(new System.Action(() =>
                                   {
                                    // A missing or mismatched method name resolves to null and is
                                    // skipped without any log.
                                    if (methodInfo != null)
                                           methodInfo.Invoke(obj, new object[] { parameter });

                                   }), Windows.UI.Core.CoreDispatcherPriority.Normal);

                        }
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("notices_tmp 发送错误  : " + e.Message);
                }
            }

        }

        public System.Reflection.MethodInfo getMethodFromObj(object obj, string strmethod)
        {
            // Matches only a public method named strmethod with exactly one parameter of type
            // object; a null obj throws here and is caught by the dispatch loop's handler.
            System.Reflection.MethodInfo methodInfo = obj.GetType().GetMethod(strmethod, new Type[] { typeof(object) });

            return methodInfo;
        }
    }
}
