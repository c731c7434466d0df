/*
 * Provides a horizontally scrolling row of 24 numbered toggle buttons for editing a day's slots,
 * paired with a separate TimeProgramView that owns the slot state. Setup builds a label row above
 * a button row. Each button click toggles the matching slot in TimeProgramView and copies its
 * state back to the button's Selected flag. SetSlots pushes new slots into TimeProgramView,
 * mirrors them onto the buttons, and then, after a short delay, scrolls to the button just before
 * TimeProgramView.FirstIndex. Every scroll reports the visible slot range to TimeProgramView for
 * its position overlay.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Utils;
using Xamarin.Essentials;
using Button = Android.Widget.Button;
using GalaSoft.MvvmLight.Helpers;
using System;
using Path = System.IO.Path;
using View = Android.Views.View;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    [Register("com.app.androidstudio.TimeProgramEditorView")]
    public class TimeProgramEditorView : HorizontalScrollView
    {
        /// <summary>
        /// Horizontal pitch in dp used for the scroll maths: the 44 dp button width from Setup plus
        /// the 2 dp SlotSpacing margin.
        /// </summary>
        private const float SlotWidth = 46f;
        private const float SlotHeight = 33f;
        private const float LabelToSlotSpacing = 4f;
        private const float SlotSpacing = 2f;
        /// <summary>
        /// Sets both the number of labels and buttons built in Setup and the range SetSlots
        /// iterates over.
        /// </summary>
        private const int NumberOfTimeSlots = 24;
        
        private readonly List<Button> _buttons = new List<Button>();
        private LinearLayout buttonLinearLayout;
        private TimeProgramView _timeProgramView; 

        /// <summary>
        /// Must be assigned before SetSlots has any effect and before any scroll; assigning null
        /// throws, because the setter turns on the overlay straight away.
        /// </summary>
        public TimeProgramView TimeProgramView
        {
            get => _timeProgramView;
            set
            {
                _timeProgramView = value;
                _timeProgramView.EnablePositionRectOverlay = true;
            }
        }
        
        public TimeProgramEditorView(Context context) : base(context)
        {
            Setup();
        }

        public TimeProgramEditorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Setup();
        }

        public TimeProgramEditorView(Context context, IAttributeSet attrs, int styleDef) : base(context, attrs, styleDef)
        {
            Setup();
        }

        /// <summary>
        /// Wraps an existing Java peer and does not call Setup, so no child views or buttons are
        /// created on this path.
        /// </summary>
        public TimeProgramEditorView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public void SetSlots(bool[] slots)
        {
            if (_timeProgramView == null)
                return;
            
            _timeProgramView.SetSlots(slots);
            for (var i = 0; i < NumberOfTimeSlots; i++)
            {
                // Reads each state back from TimeProgramView instead of indexing slots directly,
                // so the buttons show whatever TimeProgramView actually holds.
                var isEaseModeEnabled = _timeProgramView.IsSlotEnabled(i);

                var button = _buttons[i];
                button.Selected = isEaseModeEnabled;
            }

            // Scrolling is deferred by 10 ms and then posted to the main thread, where view
            // offsets are read and ScrollTo is called.
            Task.Run(async () =>
            {
                await Task.Delay(10);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Targets the button one before FirstIndex, so one slot shows to the left of
                    // it; an index of 0 or less clamps to the first button.
                    var firstViewIndex = _timeProgramView.FirstIndex - 1;
                    if (firstViewIndex < 0)
                    {
                        firstViewIndex = 0;
                    }
                    
                    var view = _buttons.ElementAtOrDefault(firstViewIndex);
                    if (view != null)
                    {
                        var localVisibleRect = new Rect();
                        view.GetDrawingRect(localVisibleRect);
                        // Converts the button's own drawing rect into buttonLinearLayout
                        // coordinates, giving its Left offset within the row.
                        buttonLinearLayout.OffsetDescendantRectToMyCoords(view, localVisibleRect);
                        // Example at a density where ToPx returns its input: button 4 has Left 4 ×
                        // (44 + 2) = 184, so with zero padding positionX is 186.
                        var positionX = localVisibleRect.Left + 2f.ToPx() + PaddingStart;
                        // A non-positive position, or a target at the row's left edge, scrolls to
                        // 1 pixel instead of 0.
                        if (positionX <= 0 || localVisibleRect.Left == 0)
                        {
                            positionX = 1;
                        }
                        ScrollTo((int) positionX, 0);
                    }
                });

            });
        }

        protected override void OnScrollChanged(int scrollX, int scrollY, int oldl, int oldt)
        {
            base.OnScrollChanged(scrollX, scrollY, oldl, oldt);
            // Subtracts the start padding so scrollX counts from the first button.
            scrollX -= PaddingStart;
            var scrollRange = SlotWidth.ToPx();
            // Example with a 46 px pitch: scrollX 100 and Width 300 give a first index of
            // floor(100 / 46) = 2 and a last index of floor(400 / 46) = 8. Near the end of the row
            // the last index can exceed 23.
            var firstVisibleIndex = (int) Math.Floor(scrollX / scrollRange);
            var lastVisibleIndex = (int) Math.Floor((scrollX + Width) / scrollRange);
            _timeProgramView.UpdatePositionRectOverlay(firstVisibleIndex, lastVisibleIndex);
        }

        private void Setup()
        {
            var pixButtonWidth = 44f.ToPx();
            
            var loopContainer = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical
            };
            var containerLayoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);


            var labelsLinearLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal
            };
            
            // Shifting the label row by half a button width centres each label on the right edge
            // of its button; for example, label "1" sits at the end of the first slot.
            var labelsLinearLayoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                MarginStart = (int)(pixButtonWidth / 2f)
            };
            
            buttonLinearLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal
            };

            var linearLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // The top margin separates the button row from the labels by LabelToSlotSpacing.
            linearLayoutParams.SetMargins(0, (int)LabelToSlotSpacing.ToPx(), 0, 0);

            AddView(loopContainer, containerLayoutParams);
            loopContainer.AddView(labelsLinearLayout, labelsLinearLayoutParams);
            loopContainer.AddView(buttonLinearLayout, linearLayoutParams);

            for (int i = 0; i < NumberOfTimeSlots; i++)
            {
                var textView = (TextView)View.Inflate(Context, Resource.Layout.label_time_program_slot_item, null);
                textView.Text = (i + 1).ToString();
                textView.Gravity = GravityFlags.Center;
                var labelsLayoutParams = new LinearLayout.LayoutParams((int)pixButtonWidth, ViewGroup.LayoutParams.WrapContent)
                {
                    MarginEnd = (int)SlotSpacing.ToPx()
                };

                labelsLinearLayout.AddView(textView, labelsLayoutParams);
                
                var button = (Button)View.Inflate(Context, Resource.Layout.button_slot_item, null);
                var buttonLayoutParams = new LinearLayout.LayoutParams((int)pixButtonWidth, (int)SlotHeight.ToPx())
                {
                    MarginEnd = (int)SlotSpacing.ToPx()
                };
                buttonLinearLayout.AddView(button, buttonLayoutParams);
                button.Click += ButtonOnClick;
                _buttons.Add(button);
            }
        }

        private void ButtonOnClick(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }
            
            // The position in _buttons equals the slot index, because Setup adds the buttons in
            // slot order.
            var index = _buttons.IndexOf(button);
            _timeProgramView.ToggleSlot(index);
            // Reads the state back after toggling instead of inverting Selected, which keeps the
            // button in step with TimeProgramView.
            var newSelected = _timeProgramView.IsSlotEnabled(index); 
            button.Selected = newSelected;
        }
    }
}
