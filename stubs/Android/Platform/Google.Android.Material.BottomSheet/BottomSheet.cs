// Stands in for com.google.android.material.bottomsheet: a bottom sheet dialog (a dialog whose Behavior
// keeps the sheet state; hiding the sheet cancels the dialog) and its dialog fragment.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetBehavior : AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.Behavior
    {
        public const int StateDragging = 1;
        public const int StateSettling = 2;
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;
        public const int StateHalfExpanded = 6;
        public const int PeekHeightAuto = -1;

        readonly List<BottomSheetCallback> callbacks = new List<BottomSheetCallback>();
        int state = StateCollapsed;

        public BottomSheetBehavior()
        {
        }

        public BottomSheetBehavior(Context context, IAttributeSet attrs)
        {
        }

        /// <summary>The sheet's view (the dialog's content), for the callbacks.</summary>
        internal View Sheet { get; set; }

        /// <summary>Told when the sheet is hidden (the dialog cancels itself).</summary>
        internal Action Hidden { get; set; }

        public bool SkipCollapsed { get; set; }

        public bool Hideable { get; set; } = true;

        public bool Draggable { get; set; } = true;

        public bool FitToContents { get; set; } = true;

        public int PeekHeight { get; set; } = PeekHeightAuto;

        public float HalfExpandedRatio { get; set; } = 0.5f;

        public bool ShapeAnimationsDisabled { get; private set; }

        public int State
        {
            get => state;
            set
            {
                if (state == value)
                {
                    return;
                }

                state = value;
                foreach (var callback in callbacks.ToArray())
                {
                    callback.OnStateChanged(Sheet, value);
                }

                if (value == StateHidden)
                {
                    Hidden?.Invoke();
                }
            }
        }

        public void DisableShapeAnimations() => ShapeAnimationsDisabled = true;

        public void AddBottomSheetCallback(BottomSheetCallback callback) => callbacks.Add(callback);

        public void RemoveBottomSheetCallback(BottomSheetCallback callback) => callbacks.Remove(callback);

        public void SetBottomSheetCallback(BottomSheetCallback callback)
        {
            callbacks.Clear();
            if (callback != null)
            {
                callbacks.Add(callback);
            }
        }

        public static BottomSheetBehavior From(View view)
        {
            if (view.LayoutParameters is AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.LayoutParams lp && lp.Behavior is BottomSheetBehavior behavior)
            {
                return behavior;
            }

            throw new Java.Lang.IllegalArgumentException("The view is not associated with BottomSheetBehavior");
        }

        /// <summary>
        /// This stub never calls OnSlide; the library calls it while the sheet is dragged or
        /// animated.
        /// </summary>
        public abstract class BottomSheetCallback : Java.Lang.Object
        {
            public abstract void OnSlide(View bottomSheet, float slideOffset);

            public abstract void OnStateChanged(View bottomSheet, int newState);
        }
    }

    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        public BottomSheetDialog(Context context) : this(context, 0)
        {
        }

        public BottomSheetDialog(Context context, int theme) : base(context, theme)
        {
            Behavior = new BottomSheetBehavior();
            Behavior.Hidden = () =>
            {
                if (IsShowing)
                {
                    Cancel();
                }
            };
        }

        public BottomSheetBehavior Behavior { get; }

        public bool DismissWithAnimation { get; set; }

        protected override void OnStart()
        {
            base.OnStart();
            // Callbacks get the window's decor view here, not the sheet container that the library
            // passes.
            Behavior.Sheet = Window.DecorView;
            if (Behavior.State == BottomSheetBehavior.StateHidden)
            {
                Behavior.State = BottomSheetBehavior.StateCollapsed;
            }
        }
    }

    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        public BottomSheetDialogFragment()
        {
        }

        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(RequireContext(), Theme);

        public void DismissWithAnimation() => Dismiss();
    }
}
