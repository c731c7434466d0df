// Stands in for androidx.drawerlayout.widget.DrawerLayout: the first child is the content, a child with
// android:layout_gravity start/left/end/right is the drawer. Open()/Close() tell the drawer listeners
// at once; while open the stand-in phone shows the drawer over the content.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.CustomView.Widget;

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup, IOpenable
    {
        public const int StateIdle = 0;
        public const int StateDragging = 1;
        public const int StateSettling = 2;
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
        bool open;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool IsOpen => open;

        public int LockMode { get; private set; }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;

        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        /// <summary>The drawer child (the one with a start/end layout gravity), else the last child.</summary>
        internal View DrawerView => Children.FirstOrDefault(c => c.LayoutParameters is LayoutParams lp && lp.Gravity != GravityFlags.NoGravity)
            ?? (ChildCount > 1 ? GetChildAt(ChildCount - 1) : null);

        public void Open() => SetOpen(true);

        public void Close() => SetOpen(false);

        /// <summary>
        /// The gravity or view argument is ignored because one open flag covers every drawer.
        /// AndroidX tracks each drawer separately.
        /// </summary>
        public void OpenDrawer(int gravity) => SetOpen(true);

        public void OpenDrawer(View drawerView) => SetOpen(true);

        public void OpenDrawer(GravityFlags gravity) => SetOpen(true);

        public void CloseDrawer(int gravity) => SetOpen(false);

        public void CloseDrawer(View drawerView) => SetOpen(false);

        public void CloseDrawer(GravityFlags gravity) => SetOpen(false);

        public void CloseDrawers() => SetOpen(false);

        public bool IsDrawerOpen(int drawerGravity) => open;

        public bool IsDrawerOpen(GravityFlags drawerGravity) => open;

        public bool IsDrawerOpen(View drawer) => open;

        public bool IsDrawerVisible(int drawerGravity) => open;

        /// <summary>
        /// The mode is only stored. AndroidX also closes an open drawer when it is locked closed.
        /// </summary>
        public void SetDrawerLockMode(int lockMode) => LockMode = lockMode;

        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);

        public void RemoveDrawerListener(IDrawerListener listener) => listeners.Remove(listener);

        public void SetStatusBarBackground(int resId)
        {
        }

        public void SetStatusBarBackgroundColor(int color)
        {
        }

        /// <summary>
        /// Listeners hear settling, a slide straight to 0 or 1, then opened or closed and idle, all
        /// at once. AndroidX animates the drawer and reports the intermediate offsets over time.
        /// </summary>
        void SetOpen(bool value)
        {
            // Here a locked-closed drawer blocks Open. AndroidX still lets the app open such a
            // drawer programmatically.
            if (open == value || (value && LockMode == LockModeLockedClosed))
            {
                return;
            }

            open = value;
            var drawer = DrawerView;
            foreach (var listener in listeners.ToArray())
            {
                listener.OnDrawerStateChanged(StateSettling);
                listener.OnDrawerSlide(drawer, value ? 1f : 0f);
            }

            foreach (var listener in listeners.ToArray())
            {
                if (value)
                {
                    listener.OnDrawerOpened(drawer);
                }
                else
                {
                    listener.OnDrawerClosed(drawer);
                }

                listener.OnDrawerStateChanged(StateIdle);
            }

            if (value)
            {
                DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer));
            }
            else
            {
                DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer));
            }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, int gravity) : base(width, height)
            {
                Gravity = (GravityFlags)gravity;
            }

            public GravityFlags Gravity { get; set; }
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);

            void OnDrawerOpened(View drawerView);

            void OnDrawerSlide(View drawerView, float slideOffset);

            void OnDrawerStateChanged(int newState);
        }

        public class SimpleDrawerListener : Java.Lang.Object, IDrawerListener
        {
            public virtual void OnDrawerClosed(View drawerView)
            {
            }

            public virtual void OnDrawerOpened(View drawerView)
            {
            }

            public virtual void OnDrawerSlide(View drawerView, float slideOffset)
            {
            }

            public virtual void OnDrawerStateChanged(int newState)
            {
            }
        }

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }
    }
}
