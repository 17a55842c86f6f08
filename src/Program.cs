namespace UWPAdvance
{
    using global::System;
    using global::System.Diagnostics;
    using global::Windows.ApplicationModel;
    using global::Windows.UI.Xaml;
    using global::Windows.UI.Xaml.Controls;
    using global::Windows.UI.Xaml.Navigation;

    /// <summary>
    /// Program class
    /// </summary>
    public static class Program
    {
        [DebuggerNonUserCode]
        static void Main(string[] args)
        {
            global::Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }
}
