// Stand-in for MahApps.Metro (not served by NuGet here): the window type and the dispatcher
// extension the program uses, written from how the program calls them.
using System;
using System.Windows;
using System.Windows.Threading;

namespace MahApps.Metro
{
    // Only keeps the namespace MahApps.Metro in existence, so `using MahApps.Metro;` compiles.
    internal static class NamespaceKeeper { }
}

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window { }

    public static class DispatcherObjectExtensions
    {
        // Runs the action on the object's dispatcher: directly when already on its thread.
        public static void Invoke(this DispatcherObject dispatcherObject, Action invokeAction)
        {
            if (dispatcherObject.CheckAccess())
                invokeAction();
            else
                dispatcherObject.Dispatcher.Invoke(invokeAction);
        }
    }
}
