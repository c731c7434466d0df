/*
 * Helpers for Android views used by the app's pages: visibility switching, inflating, theme
 * lookups, child enumeration, window insets, small animations, room icons and underlined text. The
 * inset path runs from DoOnApplyWindowInsets, which snapshots the view's padding in a
 * ViewPaddingState and wraps the caller's action in an ApplyWindowInsets listener, to
 * RequestApplyInsetsWhenAttached. That method asks for insets at once, or adds a
 * RequestApplyInsetsListener that asks when the view attaches. The room icon lookups return
 * drawable ids, with 0 meaning no icon, and SmartComfortDetailsTabFragment hides its status image
 * on 0.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using AndroidX.Core.View;
using AndroidX.Transitions;
using LormeBex.Core.ViewModel.Rooms;
using Org.Threeten.BP;

namespace com.lorvebex.dradedor.Utils
{
    /// <summary>
    /// Callback that ApplyWindowInsets forwards to; whatever it returns is handed back to Android
    /// as the insets that are passed on.
    /// </summary>
    public delegate WindowInsetsCompat ApplyWindowInsetsHandler(View view, WindowInsetsCompat insets);

    public static class Extensions
    {
        /// <summary>
        /// True only for Visible; Invisible and Gone both count as not visible, so
        /// SetIsVisible(view, false) leaves an Invisible view as it is.
        /// </summary>
        public static bool IsVisible(this View view)
        {
            return view.Visibility == ViewStates.Visible;
        }

        public static void SetIsVisible(this View view, bool visible)
        {
            // Null views are ignored. Visibility is written only when it changes. Hiding uses
            // Gone, so the view frees its layout space.
            if (view != null && view.IsVisible() != visible)
                view.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The group supplies the context and the layout parameters. With attachToRoot false, the
        /// default, the inflated view is returned unattached and the caller must add it.
        /// </summary>
        public static View Inflate(this ViewGroup viewGroup, int layoutResId, bool attachToRoot = false)
        {
            return LayoutInflater.FromContext(viewGroup.Context).Inflate(layoutResId, viewGroup, attachToRoot);
        }

        /// <summary>
        /// The true argument makes the theme follow references, so an attribute that points at a
        /// drawable yields that drawable's id.
        /// </summary>
        public static int ResolveResourceAttribute(this Context self, int attrId)
        {
            var typedValue = new TypedValue();
            if (self.Theme.ResolveAttribute(attrId, typedValue, true))
                return typedValue.ResourceId;
            // 0 means the attribute did not resolve to a resource.
            return 0;
        }

        /// <summary>
        /// Only direct children are visited, not deeper descendants, and they are yielded lazily as
        /// the caller iterates.
        /// </summary>
        public static IEnumerable<TView> OfType<TView>(this ViewGroup viewGroup) where TView : View
        {
            // ChildCount is read again on every step, so children added or removed during
            // enumeration change how many are visited.
            var index = 0;
            while (index < viewGroup.ChildCount)
            {
                if (viewGroup.GetChildAt(index++) is TView view)
                    yield return view;
            }
        }

        /// <summary>
        /// Runs the action on each direct child in index order. It returns the same group so calls
        /// can be chained.
        /// </summary>
        public static ViewGroup ForEach(this ViewGroup viewGroup, Action<View> action)
        {
            var index = 0;
            while (index < viewGroup.ChildCount)
                action(viewGroup.GetChildAt(index++));
            return viewGroup;
        }

        /// <summary>
        /// The day is dropped, so every date of one month gives an equal YearMonth.
        /// </summary>
        public static YearMonth YearMonth(this LocalDate date)
        {
            return Org.Threeten.BP.YearMonth.Of(date.Year, date.Month);
        }

        /// <summary>
        /// Setting this listener replaces any inset listener the view already had. The action may
        /// run many times, for example on rotation or when the keyboard opens.
        /// </summary>
        public static void DoOnApplyWindowInsets(this View self, Action<View, WindowInsetsCompat, ViewPaddingState> action)
        {
            // The padding is captured once, here, so each inset pass works from the original
            // padding and not from padding already changed.
            var paddingState = new ViewPaddingState(self);
            ViewCompat.SetOnApplyWindowInsetsListener(self, new ApplyWindowInsets((view, insets) =>
            {
                action(view, insets, paddingState);
                // Insets are returned unconsumed so child views still receive them.
                return insets;
            }));
            // Insets are dispatched only to attached views. A view that is not attached yet asks
            // once it becomes attached.
            self.RequestApplyInsetsWhenAttached();
        }

        /// <summary>
        /// The listener added here is never removed, so every later attach of the view requests
        /// insets again.
        /// </summary>
        public static void RequestApplyInsetsWhenAttached(this View self)
        {
            if (self.IsAttachedToWindow)
            {
                self.RequestApplyInsets();
                return;
            }

            self.AddOnAttachStateChangeListener(new RequestApplyInsetsListener());
        }

        /// <summary>
        /// BeginDelayedTransition records the current state, so the visibility change that follows
        /// is animated by the Fade. The Fade targets only this view, over duration milliseconds
        /// (400 by default).
        /// </summary>
        public static void FadeVisibility(this View self, bool visibility, int duration = 400)
        {
            var transition = new Fade().SetDuration(duration).AddTarget(self);
            TransitionManager.BeginDelayedTransition(self.Parent as ViewGroup, transition);
            // Hiding uses Invisible, not Gone, so the layout does not shift while it fades.
            self.Visibility = visibility ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Garage, HobbyRoom, Library and WashRoom share one generic icon. The detail tab calls
        /// this again whenever RoomType changes.
        /// </summary>
        public static int GetRoomIcon(this Room room)
        {
            switch (room.RoomType)
            {
                case Room.RoomTypes.Bathroom:
                    return Resource.Drawable.ic_room_type_bathroom;
                case Room.RoomTypes.Bedroom:
                    return Resource.Drawable.ic_room_type_bedroom;
                case Room.RoomTypes.WineCellar:
                    return Resource.Drawable.ic_room_type_cellar;
                case Room.RoomTypes.LivingRoom:
                    return Resource.Drawable.ic_room_type_living;
                case Room.RoomTypes.Garage:
                case Room.RoomTypes.HobbyRoom:
                case Room.RoomTypes.Library:
                case Room.RoomTypes.WashRoom:
                    return Resource.Drawable.ic_room_type_other;
                case Room.RoomTypes.Work:
                    return Resource.Drawable.ic_room_type_office;
                default:
                    // 0 means no icon for room types not listed here.
                    return 0;
            }
        }

        /// <summary>
        /// Unknown and every other status map to the same drawable, so this never returns 0.
        /// </summary>
        public static int GetRoomIconForStatus(this Room room)
        {
            switch (room.Status)
            {
                case Room.RoomStatus.Unknown:
                    return Resource.Drawable.ic_room_state_ok;
                default:
                    return Resource.Drawable.ic_room_state_ok;
            }
        }

        /// <summary>
        /// Density is the screen's scale against the 160 dpi baseline. The result is not rounded.
        /// </summary>
        public static float ToPx(this float dp)
        {
            // Example: 16dp on a density 2.75 screen gives 44px.
            return Xamarin.Essentials.Platform.AppContext.Resources.DisplayMetrics.Density * dp;
        }

        public static void ZoomInZoomOut(this View v)
        {
            // Presses the view down to half alpha and 95% scale over 150 ms, then restores it over
            // another 150 ms.
            var zoomOut = new AnimatorSet();
            zoomOut.SetInterpolator(new AccelerateInterpolator());
            zoomOut.SetDuration(150);
            zoomOut.PlayTogether(
                ObjectAnimator.OfFloat(v, "alpha", 0.5f),
                ObjectAnimator.OfFloat(v, "scaleX", 0.95f),
                ObjectAnimator.OfFloat(v, "scaleY", 0.95f));
            // The zoom-in set is built only when the zoom-out ends, so the two halves run one
            // after the other. Each call starts new animators, so quick repeated taps can overlap.
            zoomOut.AnimationEnd += (sender, args) =>
            {
                var zoomIn = new AnimatorSet();
                zoomIn.SetInterpolator(new DecelerateInterpolator());
                zoomIn.SetDuration(150);
                zoomIn.PlayTogether(
                    ObjectAnimator.OfFloat(v, "alpha", 1f),
                    ObjectAnimator.OfFloat(v, "scaleX", 1f),
                    ObjectAnimator.OfFloat(v, "scaleY", 1f));
                zoomIn.Start();
            };
            zoomOut.Start();
        }

        /// <summary>
        /// The span covers the whole string from 0 to Length with no flags. The change-temperature
        /// button uses it for its text.
        /// </summary>
        public static SpannableString Underline(this string text)
        {
            var spannable = new SpannableString(text);
            spannable.SetSpan(new UnderlineSpan(), 0, text.Length, 0);
            return spannable;
        }

        /// <summary>
        /// A snapshot of all six padding values. The closure in DoOnApplyWindowInsets holds this
        /// struct by value, so later padding changes do not alter it. Start and End are the
        /// direction-relative paddings, which swap sides in right-to-left layouts.
        /// </summary>
        public struct ViewPaddingState
        {
            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
            public int Start { get; }
            public int End { get; }

            public ViewPaddingState(View view)
            {
                Left = view.PaddingLeft;
                Top = view.PaddingTop;
                Right = view.PaddingRight;
                Bottom = view.PaddingBottom;
                Start = view.PaddingStart;
                End = view.PaddingEnd;
            }
        }

        /// <summary>
        /// Bridges the C# delegate to the Java listener interface. Deriving from Java.Lang.Object
        /// lets Android hold and call it.
        /// </summary>
        private class ApplyWindowInsets : Java.Lang.Object, IOnApplyWindowInsetsListener
        {
            private readonly ApplyWindowInsetsHandler handler;

            public ApplyWindowInsets(ApplyWindowInsetsHandler handler)
            {
                this.handler = handler;
            }

            public WindowInsetsCompat OnApplyWindowInsets(View view, WindowInsetsCompat insets)
            {
                return handler(view, insets);
            }
        }

        /// <summary>
        /// Requests insets each time the view attaches; detaching does nothing.
        /// </summary>
        private class RequestApplyInsetsListener : Java.Lang.Object, View.IOnAttachStateChangeListener
        {
            public void OnViewAttachedToWindow(View attachedView)
            {
                attachedView.RequestApplyInsets();
            }

            public void OnViewDetachedFromWindow(View detachedView)
            {
            }
        }
    }
}
