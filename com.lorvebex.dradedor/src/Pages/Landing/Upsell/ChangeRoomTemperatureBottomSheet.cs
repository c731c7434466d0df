/*
 * Lets the user shift the set temperature of each loop in a room by an offset and then apply the
 * offsets. BindViewModel builds one slider per entry in ViewModel.Loops, registers this sheet as
 * each slider's change listener and keeps the sliders in loop order. Every slider change re-runs
 * EvaluateSliderValues, which asks the view model for the combined mode and shows a warning or
 * energy tip, and it also enables Activate. Activate sends the values in the same order to
 * OnActivate and dismisses the sheet.
 */
using System;
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Slider;
using Java.Lang.Reflect;
using Java.Util;
using System.Collections.Generic;
using System.Linq;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.Button;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Landing.Rooms;

namespace com.lorvebex.dradedor.Pages.Landing.Upsell;

[Register("com.lorvebex.dradedor.Pages.Landing.Rooms.ChangeRoomTemperatureBottomSheet")]
public class ChangeRoomTemperatureBottomSheet : BaseBottomSheet<ChangeRoomTemperatureViewModel>,
    IBaseOnChangeListener
{
    [InjectView(Resource.Id.title)] private TextView title;

    [InjectView(Resource.Id.slidersContainer)]
    private LinearLayout sliderContainer;

    [InjectView(Resource.Id.messageText)] private TextView messageText;

    [InjectView(Resource.Id.messageContainer)]
    private LinearLayout messageView;

    [InjectView(Resource.Id.messageIcon)] private ImageView messageIcon;

    [InjectView(Resource.Id.activateButton)]
    private Button activateButton;
    
    private List<Slider> sliders = new();

    public ChangeRoomTemperatureBottomSheet() : base(Resource.Layout.changeIndividualRoomTemperature)
    {
    }

    public override int Theme => Resource.Style.Theme_MatterIoT_BottomSheet;

    protected override void BindViewModel()
    {
        base.BindViewModel();

        title.Text = ViewModel.Title;

        foreach (Device loop in ViewModel.Loops)
        {
            // Per-loop titles are shown only when the room has more than one loop.
            var (view, slider) = CreateSlider(loop, ViewModel.Loops.Count > 1);
            sliderContainer.AddView(view);

            // The change listener is added by finding addOnChangeListener on BaseSlider through
            // Java reflection and invoking it with this sheet. If no method of that name is found,
            // the call is skipped, and that slider's moves neither update the message nor enable
            // Activate.
            var addOnChangeListenerMethod = Java.Lang.Class
                .ForName("com.google.android.material.slider.BaseSlider")
                .GetDeclaredMethods()
                .FirstOrDefault(x => x.Name == "addOnChangeListener");

            addOnChangeListenerMethod?.Invoke(slider, this);
            sliders.Add(slider);
        }

        // Runs once before any move so the message matches the loops' current offsets.
        EvaluateSliderValues();
    }

    private void EvaluateSliderValues()
    {
        // Get combined temperature mode (all loops)
        ChangeRoomTemperatureViewModel.RoomTemperatureChangeMode mode =
            ViewModel.GetTemperatureModeFromValues(sliders.Select(d => d.Value));

        if (mode == ChangeRoomTemperatureViewModel.RoomTemperatureChangeMode.Default)
        {
            // Invisible rather than Gone keeps the message's space reserved in the layout.
            messageView.Visibility = ViewStates.Invisible;
        }
        else
        {
            messageView.Visibility = ViewStates.Visible;
        }

        bool heating = mode == ChangeRoomTemperatureViewModel.RoomTemperatureChangeMode.Increase;
        // Every mode other than Increase, including Default, gets the energy-saving text; it is
        // only hidden, not cleared, when unchanged.
        messageText.Text = heating ? Strings.IncreaseTemperatureTip : Strings.SaveEnergyMessage;

        int icon = heating ? Resource.Drawable.ic_warning : Resource.Drawable.ic_energy_small;
        messageIcon.SetImageResource(icon);

        if (heating)
        {
            // A tint list with one empty state set matches every view state, so the icon takes the
            // orange_500 color in all states; other modes clear the tint and show the icon's own
            // colors.
            messageIcon.ImageTintList = new Android.Content.Res.ColorStateList(new[]
            {
                new int[] { }
            }, new[]{
                ContextCompat.GetColor(Xamarin.Essentials.Platform.CurrentActivity, Resource.Color.orange_500)
            });
        }
        else
        {
            messageIcon.ImageTintList = null;
        }
    }

    private (View View, Slider slider) CreateSlider(Device loop, bool hasMultipleLoops)
    {
        // Inflated without attaching; the caller adds the returned view to sliderContainer.
        var view = sliderContainer.Inflate(Resource.Layout.component_slider_custom, false);
        var sliderTextStart = view.FindViewById<TextView>(Resource.Id.sliderTextStart);
        var sliderTextMiddle = view.FindViewById<TextView>(Resource.Id.sliderTextMiddle);
        var sliderTextEnd = view.FindViewById<TextView>(Resource.Id.sliderTextEnd);
        var sliderTextIndividualZone = view.FindViewById<TextView>(Resource.Id.sliderTextIndividualZone);
        var sliderTitle = view.FindViewById<TextView>(Resource.Id.sliderTitle);
        var lowerText = view.FindViewById<TextView>(Resource.Id.lower_text);
        var slider = view.FindViewById<Slider>(Resource.Id.slider);
        
        var min = -5;
        var max = 5;
        slider.ValueFrom = min;
        slider.ValueTo = max;
        slider.StepSize = 0.5f;

        // Range and step are set first, so the loop's current offset, for example 1.5, sits on the
        // -5 to +5 scale in 0.5 steps.
        slider.Value = loop.CurrentSetTemperatureOffsetValue;

        // Set ranges
        string unitRange1 = "-5";

        string unitRange2 = "+5";

        // These end labels are fixed strings matching min and max above, so changing the range
        // means changing both.
        sliderTextStart.Text = unitRange1.WithCelsiusSymbol();
 
        sliderTextMiddle.Visibility = ViewStates.Gone;

        sliderTextEnd.Text = unitRange2.WithCelsiusSymbol();

        // lowerText carries the Warmer caption and the zone text carries the Colder one.
        lowerText.Text = Strings.Warmer;
        lowerText.SetIsVisible(true);
        sliderTextIndividualZone.Text = Strings.Colder;
        sliderTextIndividualZone.SetIsVisible(true);

        if (hasMultipleLoops)
        {
            sliderTitle.Text = loop.InstanceName;
            sliderTitle.SetIsVisible(true);
        }

        return (view, slider: slider);
    }

    protected override void SetupUI()
    {
        base.SetupUI();
    
        activateButton.Text = Strings.CalendarButtonActivate;
        // Stays disabled until the first slider change reaches OnValueChange.
        activateButton.Enabled = false;
        activateButton.Click += ActivateButton_Click;
    }

    private void ActivateButton_Click(object sender, EventArgs e)
    {
        // Values are read in the order the sliders were added, which matches ViewModel.Loops.
        var valueList = sliders.Select(d => d.Value).ToList();
        ViewModel.OnActivate(valueList);
        Dismiss();
    }

    [InjectOnClick(Resource.Id.closeView)]
    void OnClose(object sender, EventArgs args)
    {
        Dismiss();
    }

    public void OnValueChange(Java.Lang.Object p0, float p1, bool p2)
    {
        // The arguments are ignored and every slider is re-read; any reported change, even back to
        // the starting value, enables Activate.
        EvaluateSliderValues();
        activateButton.Enabled = true;
    }
}
