/*
 * Lazily created singleton that queues actions onto the main view's UI dispatcher so that code on
 * background threads can touch the UI.
 */
using System;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace UWPAdvance.Tools
{
    public sealed class MainThread
    {

        private static MainThread instance = null;
        private static readonly object padlock = new object();

        private MainThread() { }

        public static MainThread Instance
        {
            get
            {

                // Creation is done under a lock so that callers on several threads get the same
                // instance.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new MainThread();
                    }
                    return instance;
                }

            }
        }


        /// <summary>
        /// Async void, so callers do not wait; the action runs later on the UI thread at the given
        /// priority, which defaults to Normal.
        /// </summary>
        public async void Invoke(Action action, CoreDispatcherPriority Priority = CoreDispatcherPriority.Normal ) {

            //主线程调用
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
            Priority,
            new DispatchedHandler(
            () =>
            {
                action();
            }));

        }
 
    }
}
