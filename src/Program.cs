/*
 * Provides the application's entry point, which starts the XAML framework and creates the App
 * instance inside the startup callback.
 */
namespace UWPAdvance
{
    using System;
    using System.Diagnostics;
    using Windows.ApplicationModel;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Navigation;

    /// <summary>
    /// Program class
    /// </summary>
    public static class Program
    {
        [DebuggerNonUserCode]
        static void Main(string[] args)
        {
            // The lambda passed to Application.Start constructs App once the framework
            // initializes.
            Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }
}
