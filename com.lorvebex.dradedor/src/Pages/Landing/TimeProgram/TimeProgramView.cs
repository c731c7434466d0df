/*
 * Draws a 24-hour time program as a horizontal bar of hourly slots and lets callers read, toggle
 * or replace the slot states. The bar fills the middle third of the view's height between fixed
 * side margins, with rounded outer ends, and enabled slots use a different fill paint from the
 * others. Vertical markers with hour labels mark the first and last slots whose value is false. An
 * optional outlined rectangle highlights a slot range set through UpdatePositionRectOverlay, and
 * every state change calls Invalidate so the next draw shows it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using com.lorvebex.dradedor.Utils;
using Xamarin.Essentials;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    [Register("com.app.androidstudio.TimeProgramView")]
    public class TimeProgramView : View
    {
	    public bool EnablePositionRectOverlay { get; set; }

	    public bool[] Slots => _slots;
	    
	    /// <summary>
	    /// Gives the index of the first slot whose value is false, or -1 when every slot is true,
	    /// in which case Draw places no start marker.
	    /// </summary>
	    public int FirstIndex => Array.FindIndex(_slots, d => !d);
	    /// <summary>
	    /// Searches from the end in the same way as FirstIndex; with false values at 6 through 17,
	    /// the labels read 6:00 and 18:00.
	    /// </summary>
	    private int LastIndex => Array.FindLastIndex(_slots, d => !d);

	    ///////////////////////////////////////////////////////////////////////////
	    
	    public bool IsSlotEnabled(int index)
	    {
		    if (index < 0 || index > 23)
		    {
			    return false;
		    }

		    return _slots[index];
	    }

	    public void ToggleSlot(int index)
	    {
		    if (index < 0 || index > 23)
		    {
			    return;
		    }

		    _slots[index] = !_slots[index];
		    Invalidate();
	    }

	    public void SetSlots(bool[] slots)
	    {
		    // Copies exactly 24 values into the existing array; a shorter array throws
		    // IndexOutOfRangeException, and any extra entries are ignored.
		    for (var i = 0; i < 24; i++)
		    {
			    _slots[i] = slots[i];
		    }
		    Invalidate();
	    }

	    public void UpdatePositionRectOverlay(int startIndex, int endIndex)
	    {
		    // Both ends are clamped to 0..23 so the overlay stays on the bar; for example, (-2,
		    // 30) becomes (0, 23).
		    if (startIndex < 0)
		    {
			    startIndex = 0;
		    }
		    if (startIndex > 23)
		    {
			    startIndex = 23;
		    }
		    if (endIndex < 0)
		    {
			    endIndex = 0;
		    }
		    if (endIndex > 23)
		    {
			    endIndex = 23;
		    }
		    _positionRectStart = startIndex;
		    _positionRectEnd = endIndex;
		    Invalidate();
	    }

	    private void Setup()
	    {
		    var colorPrimaryLight = new Color(ContextCompat.GetColor(Platform.CurrentActivity, Resource.Color.color_secondary));
		    var colorSecondaryLight = new Color(ContextCompat.GetColor(Platform.CurrentActivity, Resource.Color.color_gray_light));
		    var colorPrimaryDark = new Color(ContextCompat.GetColor(Platform.CurrentActivity, Resource.Color.color_white));
		    
		    overlayPaint.Color = colorPrimaryDark;
		    overlayPaint.SetStyle(Paint.Style.Stroke);
		    overlayPaint.StrokeWidth = 1f.ToPx();
		    overlayPaint.Flags = PaintFlags.AntiAlias;
		    slotColorLight.Color = colorSecondaryLight;
		    slotColorLight.SetStyle(Paint.Style.FillAndStroke);
		    slotColorLight.Flags = PaintFlags.AntiAlias;
		    slotColorLight.StrokeWidth = 1f;
		    slotColorDark.Color = colorPrimaryLight;
		    slotColorDark.SetStyle(Paint.Style.FillAndStroke);
		    slotColorDark.Flags = PaintFlags.AntiAlias;
		    slotColorDark.StrokeWidth = 1f;
		    markerPaint.Color = colorPrimaryLight;
		    markerPaint.SetStyle(Paint.Style.Fill);
		    markerPaint.Flags = PaintFlags.AntiAlias;
		    leftTextPaint.Color = colorPrimaryDark;
		    leftTextPaint.TextSize = textSize.ToPx();
		    leftTextPaint.TextAlign = Paint.Align.Left;
		    leftTextPaint.Flags = PaintFlags.AntiAlias;
		    rightTextPaint.Color = colorPrimaryDark; ;
		    rightTextPaint.TextSize = textSize.ToPx();
		    rightTextPaint.TextAlign = Paint.Align.Right;
		    rightTextPaint.Flags = PaintFlags.AntiAlias;
		    // AddRoundRect takes radii as x/y pairs for top-left, top-right, bottom-right and
		    // bottom-left, so the first array rounds only the left end and the second only the
		    // right end.
		    _leftCorners = new[] { cornerRadius.ToPx(),cornerRadius.ToPx(),0f,0f,0f,0f,cornerRadius.ToPx(),cornerRadius.ToPx()}; 
		    _rightCorners = new[] { 0f, 0f, cornerRadius.ToPx(), cornerRadius.ToPx(), cornerRadius.ToPx(), cornerRadius.ToPx(), 0f, 0f };
	    }

	    private static string GetTimeStringAtIndex(int index)
	    {
		    // Index 24 comes in for the end label of the last slot, which gives "24:00".
		    return $"{index}:00";
	    }

	    public override void Draw(Canvas canvas)
	    {
		    base.Draw(canvas);

		    var width = Width;
		    var height = Height;

		    // Each slot gets an equal share of the width left after both margins; if the margin
		    // converts to 53 px, a 1066 px view gives (1066 - 106) / 24 = 40 px, so slot 5 spans x
		    // 253 to 293.
		    var slotWidth = (width - horizontalMargins.ToPx() * 2) / 24;
		    // The height is split into thirds, with the start label at the top, the bar in the
		    // middle third and the end label in the bottom third.
		    var slotHeight = height / 3f;

		    var first = FirstIndex;
		    var last = LastIndex;
		    
		    for (int i = 0; i < 24; i++)
		    {
			    bool isEnabled = _slots[i];
			    
			    var startX = (slotWidth * i) + horizontalMargins.ToPx();
			    var startY = slotHeight;
			    var endX = slotWidth + startX;
			    var endY = startY + slotHeight;

			    Paint currentPaint = isEnabled ? slotColorLight : slotColorDark;

			    roundedCornersPath.Reset();

			    // Only the two outer slots get rounded corners, and the inner slots are plain
			    // rectangles so neighbouring slots join with no gaps.
			    if (i == 0)
			    {
				    roundedCornersPath.AddRoundRect(startX,startY,endX,endY,_leftCorners,Path.Direction.Cw);
				    canvas.DrawPath(roundedCornersPath,currentPaint);
			    } 
			    else if (i == 23)
			    {
				    roundedCornersPath.AddRoundRect(startX, startY, endX, endY, _rightCorners, Path.Direction.Cw);
				    canvas.DrawPath(roundedCornersPath, currentPaint);
			    }
			    else
			    {
				    canvas.DrawRect(startX, startY, endX, endY, currentPaint);	
			    }

			    if (i == first)
			    {
				    var startX0 = (slotWidth * i) + horizontalMargins.ToPx();
				    // The start marker runs from the top down to the middle of the bar.
				    canvas.DrawRect(startX0, 0f, startX0 + markerWidth.ToPx(), slotHeight * 1.5f,markerPaint);
				    var text0 = GetTimeStringAtIndex(i);
				    var textX0 = startX0 + 4f.ToPx();
				    var textY0 = textSize.ToPx();
				    canvas.DrawText(text0, textX0, textY0, leftTextPaint);
			    }

			    if (i == last)
			    {
				    // The end marker sits at the slot's right edge, inset by its own width, and
				    // runs from the middle of the bar to the bottom.
				    var startX1 = (slotWidth * i) + slotWidth - markerWidth.ToPx() + horizontalMargins.ToPx();
				    var text1 = GetTimeStringAtIndex(i + 1);
				    var textX1 = startX1 - 3f.ToPx();
				    var textY1 = 16f.ToPx() + slotHeight * 2;
				    canvas.DrawText(text1, textX1, textY1, rightTextPaint);
				    canvas.DrawRect(startX1, slotHeight * 1.5f, startX1 + markerWidth.ToPx(), slotHeight * 3f,markerPaint);
			    }
		    }

		    if (EnablePositionRectOverlay)
		    {
			    var startX = (slotWidth * _positionRectStart) + horizontalMargins.ToPx();
			    // The end uses _positionRectEnd + 1 so the outline covers the end slot's full
			    // width; a start of 2 and end of 4 outlines slots 2 through 4.
			    var endX = (slotWidth * (_positionRectEnd + 1)) + horizontalMargins.ToPx();
			    canvas.DrawRect(startX, slotHeight, endX, slotHeight * 2, overlayPaint);
		    }
	    }

	    
	    private int _positionRectStart;
	    private int _positionRectEnd;
	    private float[] _rightCorners;
	    private float[] _leftCorners;

	    private const float textSize = 13;
	    private const float markerWidth = 2f;
	    private const float horizontalMargins = 26.5f;
        /// <summary>
        /// The array holds one entry per hour, and the fixed 23 and 24 bounds in the checks and
        /// loops rely on this length.
        /// </summary>
        private readonly bool[] _slots = new bool[24];
        private Paint slotColorLight = new Paint();
        private Paint slotColorDark = new Paint();
        private Paint overlayPaint = new Paint();
        private Path roundedCornersPath = new Path();
	    private TextPaint leftTextPaint = new TextPaint();
	    private TextPaint rightTextPaint = new TextPaint();
	    private TextPaint markerPaint = new TextPaint();
	    private const float cornerRadius = 4f;

		///////////////////////////////////////////////////////////////////////////

        public TimeProgramView(Context context) : base(context)
        {
            Setup();
        }

        public TimeProgramView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Setup();
        }

        public TimeProgramView(Context context, IAttributeSet attrs, int styleDef) : base(context, attrs, styleDef)
        {
            Setup();
        }

        public TimeProgramView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
