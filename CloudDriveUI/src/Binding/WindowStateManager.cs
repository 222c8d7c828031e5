/*
 * Remembers each named WPF window's or WinForms form's size, WPF position and window state across
 * runs, keyed by the control's Name in Settings.Main.Item. Register applies any saved values and
 * hooks the control's events. While the control is open, the handlers copy its Normal-state bounds
 * into the shared sizes and positions dictionaries, under the lock on syncRoot. On closing, those
 * remembered bounds are copied into the settings, and the settings are saved. Because bounds are
 * recorded only in the Normal state, closing while maximized still stores the last restored size
 * rather than the maximized one.
 */
using CloudDriveUI;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace Binding
{
    internal sealed class WindowStateManager
    {
        /// <summary>
        /// Creates the lock object and the two empty per-name caches once, before any Register call
        /// can use them.
        /// </summary>
        static WindowStateManager()
        {
            WindowStateManager.syncRoot = RuntimeHelpers.GetObjectValue(new object());
            WindowStateManager.sizes = new Dictionary<string, global::System.Windows.Size>();
            WindowStateManager.positions = new Dictionary<string, global::System.Windows.Point>();
        }

        /// <summary>
        /// Applies the saved size, then the fallback width and height (only when both are given),
        /// then the position if restorePosition is set, and then the saved state. Any failure,
        /// including an empty name, is caught and traced as a warning, so this overload never
        /// throws to its caller.
        /// </summary>
        public static void Register(global::System.Windows.Window window, double? width = null, double? height = null, bool restorePosition = false)
        {
            try
            {
                // All persisted data is keyed by Name, so two windows sharing a name overwrite
                // each other's settings.
                Window target = window;
                if (Operators.CompareString(target.Name, "", false) != 0)
                {
                    global::System.Windows.Size size;
                    if (Settings.Main.Item.Sizes.TryGetValue(target.Name, out size))
                    {
                        target.Width = size.Width;
                        target.Height = size.Height;
                    }
                    else
                    {
                        if (width != null && height != null)
                        {
                            target.Width = width.Value;
                            target.Height = height.Value;
                        }
                    }
                    if (restorePosition)
                    {
                        Point point;
                        // A saved position is used only if at least 16 units of the window stay on
                        // the virtual screen. For example, with a screen 1920 wide starting at 0,
                        // X = 1910 is rejected because it is greater than 1904. X = -500 with
                        // width 600 is kept because 100 is not less than 16.
                        if (Settings.Main.Item.Positions.TryGetValue(target.Name, out point) && !(point.X + target.Width < SystemParameters.VirtualScreenLeft + 16.0) && !(point.Y + target.Height < SystemParameters.VirtualScreenTop + 16.0) && !(point.X > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - 16.0) && !(point.Y > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight - 16.0))
                        {
                            // Without Manual, a WindowStartupLocation such as CenterScreen would
                            // override the Left and Top set next.
                            target.WindowStartupLocation = WindowStartupLocation.Manual;
                            target.Left = point.X;
                            target.Top = point.Y;
                        }
                    }
                    WindowState windowState;
                    if (Settings.Main.Item.WindowStates.TryGetValue(target.Name, out windowState))
                    {
                        target.WindowState = windowState;
                    }
                    target.Closing += OnWindowClosing;
                    target.SizeChanged += OnWindowSizeChanged;
                    target.LocationChanged += OnWindowLocationChanged;
                    // The caches are seeded only in the Normal state. For a window opened
                    // maximized they stay empty until it is restored, and closing it then leaves
                    // the previously saved size untouched.
                    if (target.WindowState == WindowState.Normal)
                    {
                        object obj = WindowStateManager.syncRoot;
                        ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                        bool flag = false;
                        try
                        {
                            Monitor.Enter(obj, ref flag);
                            WindowStateManager.sizes[target.Name] = new global::System.Windows.Size(target.Width, target.Height);
                            WindowStateManager.positions[target.Name] = new Point(target.Left, target.Top);
                        }
                        finally
                        {
                            if (flag)
                            {
                                Monitor.Exit(obj);
                            }
                        }
                    }
                    target = null;
                }
                else
                {
                    // This throw lands in the catch below, so an unnamed window is simply not
                    // tracked.
                    throw new InvalidOperationException("Window must have a unique name in order to preserve state.");
                }
            }
            catch (Exception ex)
            {
                // Sets and then clears the Visual Basic Err state around the trace.
                ProjectData.SetProjectError(ex);
                Trace.TraceWarning("Error registering window for size change notifications. " + ex.Message);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Unsubscribes all three handlers first, so the window no longer refers back to this
        /// static class. Cached bounds take priority, and the window's current bounds are used only
        /// when nothing is cached and it is Normal.
        /// </summary>
        private static void OnWindowClosing(object sender, CancelEventArgs e)
        {
            Window window = sender as Window;
            if (window != null)
            {
                window.Closing -= OnWindowClosing;
                window.SizeChanged -= OnWindowSizeChanged;
                window.LocationChanged -= OnWindowLocationChanged;
                object obj = WindowStateManager.syncRoot;
                ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                bool flag = false;
                try
                {
                    Monitor.Enter(obj, ref flag);
                    global::System.Windows.Size size;
                    if (WindowStateManager.sizes.TryGetValue(window.Name, out size))
                    {
                        Settings.Main.Item.Sizes[window.Name] = size;
                    }
                    else if (window.WindowState == WindowState.Normal)
                    {
                        Settings.Main.Item.Sizes[window.Name] = new global::System.Windows.Size(window.Width, window.Height);
                    }
                    Point point;
                    if (WindowStateManager.positions.TryGetValue(window.Name, out point))
                    {
                        Settings.Main.Item.Positions[window.Name] = point;
                    }
                    else if (window.WindowState == WindowState.Normal)
                    {
                        Settings.Main.Item.Positions[window.Name] = new Point(window.Left, window.Top);
                    }
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
                // A minimized state is never stored, so the next run does not open minimized and
                // instead keeps the previously saved state.
                if (window.WindowState != WindowState.Minimized)
                {
                    Settings.Main.Item.WindowStates[window.Name] = window.WindowState;
                }
                // Saves all settings on every close, including the entries of other windows.
                Settings.Main.Item.Save();
            }
        }

        /// <summary>
        /// Ignores size changes while maximized or minimized, so the cache always holds the
        /// restored size.
        /// </summary>
        private static void OnWindowSizeChanged(object sender, global::System.Windows.SizeChangedEventArgs e)
        {
            Window window = sender as Window;
            if (window != null && window.WindowState == WindowState.Normal)
            {
                object obj = WindowStateManager.syncRoot;
                ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                bool flag = false;
                try
                {
                    Monitor.Enter(obj, ref flag);
                    WindowStateManager.sizes[window.Name] = new global::System.Windows.Size(window.Width, window.Height);
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores moves outside the Normal state. Maximizing can move Left and Top, and recording
        /// that would lose the restored position.
        /// </summary>
        private static void OnWindowLocationChanged(object sender, EventArgs e)
        {
            Window window = sender as Window;
            if (window != null && window.WindowState == WindowState.Normal)
            {
                object obj = WindowStateManager.syncRoot;
                ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                bool flag = false;
                try
                {
                    Monitor.Enter(obj, ref flag);
                    WindowStateManager.positions[window.Name] = new Point(window.Left, window.Top);
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the WPF overload, this one has no try/catch, so an empty name or an oversized
        /// value throws to the caller. Positions are neither restored nor tracked for forms.
        /// </summary>
        public static void Register(Form form, double? width = null, double? height = null)
        {
            Form target = form;
            if (Operators.CompareString(target.Name, "", false) == 0)
            {
                throw new InvalidOperationException("Window must have a unique name in order to preserve state.");
            }
            global::System.Windows.Size size;
            if (Settings.Main.Item.Sizes.TryGetValue(target.Name, out size))
            {
                // Math.Round rounds halves to even, so a stored width of 100.5 becomes 100 and
                // 101.5 becomes 102. The checked cast throws OverflowException for values outside
                // the int range.
                target.Width = checked((int)Math.Round(size.Width));
                target.Height = checked((int)Math.Round(size.Height));
            }
            else
            {
                if (width != null && height != null)
                {
                    target.Width = checked((int)Math.Round(width.Value));
                    target.Height = checked((int)Math.Round(height.Value));
                }
            }
            FormWindowState windowState;
            if (Settings.Main.Item.WindowStates.TryGetValue(target.Name, out windowState))
            {
                // Forms and WPF windows share the saved states, which rely on WindowState and
                // FormWindowState sharing the values Normal 0, Minimized 1 and Maximized 2.
                target.WindowState = windowState;
            }
            // Explicit delegates: the compiler's shared cache of method-group delegates holds the
            // WPF handler types too, which do not load where WPF is absent (Mono).
            target.Closing += new CancelEventHandler(OnFormClosing);
            target.SizeChanged += new EventHandler(OnFormSizeChanged);
            // As with WPF windows, only a Normal form seeds the size cache.
            if (target.WindowState == FormWindowState.Normal)
            {
                object obj = WindowStateManager.syncRoot;
                ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                bool flag = false;
                try
                {
                    Monitor.Enter(obj, ref flag);
                    WindowStateManager.sizes[target.Name] = new global::System.Windows.Size((double)target.Width, (double)target.Height);
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
            target = null;
        }

        /// <summary>
        /// Form sizes are whole pixels, widened to double so that they share the dictionary and the
        /// settings with WPF sizes.
        /// </summary>
        private static void OnFormSizeChanged(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form != null && form.WindowState == FormWindowState.Normal)
            {
                object obj = WindowStateManager.syncRoot;
                ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                bool flag = false;
                try
                {
                    Monitor.Enter(obj, ref flag);
                    WindowStateManager.sizes[form.Name] = new global::System.Windows.Size((double)form.Width, (double)form.Height);
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Only the size and the state are persisted for forms. As with windows, the cached size is
        /// preferred over the current bounds.
        /// </summary>
        private static void OnFormClosing(object sender, CancelEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Closing -= new CancelEventHandler(OnWindowClosing);
                object obj = WindowStateManager.syncRoot;
                ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                bool flag = false;
                try
                {
                    Monitor.Enter(obj, ref flag);
                    global::System.Windows.Size size;
                    if (WindowStateManager.sizes.TryGetValue(form.Name, out size))
                    {
                        Settings.Main.Item.Sizes[form.Name] = size;
                    }
                    else if (form.WindowState == FormWindowState.Normal)
                    {
                        Settings.Main.Item.Sizes[form.Name] = new global::System.Windows.Size((double)form.Width, (double)form.Height);
                    }
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(obj);
                    }
                }
                // Skipping Minimized keeps the earlier saved state for the next run.
                if (form.WindowState != FormWindowState.Minimized)
                {
                    Settings.Main.Item.WindowStates[form.Name] = form.WindowState;
                }
                Settings.Main.Item.Save();
            }
        }

        /// <summary>
        /// Guards both dictionaries, since every register, change and closing path reads or writes
        /// them.
        /// </summary>
        private static object syncRoot;

        /// <summary>
        /// Holds the last Normal-state size per window name, kept between Register and closing.
        /// </summary>
        private static Dictionary<string, global::System.Windows.Size> sizes;

        /// <summary>
        /// Holds the last Normal-state top-left point per WPF window name. Forms never add entries
        /// here.
        /// </summary>
        private static Dictionary<string, Point> positions;
    }
}
