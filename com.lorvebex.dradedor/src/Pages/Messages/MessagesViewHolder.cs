/*
 * Binds one SystemMessage to a list row: a title, an HTML-formatted subtitle, a date, a status
 * icon chosen by the message status, and an acknowledgement block shown only when the message asks
 * for it. Holders are reused across rows, so Bind resets each view it sets, including the subtitle
 * click listener and the icon tint. Taps on a non-empty subtitle reach OnClick, which invokes the
 * action set through OnSubtitleClick and passes the holder itself.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Text;
using GalaSoft.MvvmLight.Helpers;
using Java.Lang;
using LormeBex.Core.ViewModel.Messages;
using Xamarin.Essentials;
using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages.Messages
{
    
    class MessagesViewHolder : Common.BaseViewHolder<SystemMessage>, View.IOnClickListener
    {
        [InjectView(Resource.Id.message_title)]
        private TextView text_title;

        [InjectView(Resource.Id.message_subtitle)]
        private TextView text_subtitle;
       
        [InjectView(Resource.Id.message_date)]
        private TextView text_date;
        
        [InjectView(Resource.Id.image_status)]
        private ImageView img_status;
        
        [InjectView(Resource.Id.message_ack)]
        private View ackView;
        
        [InjectView(Resource.Id.ack_date)]
        private TextView ack_text_date;

        [InjectView(Resource.Id.ack_title)]
        private TextView ack_text_title;

        [InjectView(Resource.Id.ack_subtitle)]
        private TextView ack_text_subtitle;

        /// <summary>
        /// Held as a WeakAction so the holder does not keep the subscriber's target alive;
        /// OnSubtitleClick is set-only, and each assignment replaces the previous action.
        /// </summary>
        private WeakAction<object> _onActionButton;
        
        public Action<object> OnSubtitleClick
        {
            set => _onActionButton = new WeakAction<object>(value);
        }

        #region Constructor

        public MessagesViewHolder(View itemView) : base(itemView)
        {
        }

        #endregion

        #region Main methods

        public override void Bind(SystemMessage message)
        {
            text_title.Text = message.Title;

            // An empty or whitespace-only subtitle is collapsed to zero height and loses its click
            // listener, so a recycled holder does not show or react to an earlier message's
            // subtitle.
            if (string.IsNullOrWhiteSpace(message.Subtitle))
            {
                text_subtitle.Text = string.Empty;
                text_subtitle.SetMaxHeight(0);
                text_subtitle.SetOnClickListener(null);
            }
            else
            {
                // HTML treats a newline as a space, so each "\n" becomes "<br/>" to keep line
                // breaks; "Line1\nLine2" therefore renders on two lines.
                text_subtitle.TextFormatted = HtmlCompat.FromHtml(message.Subtitle.Replace("\n", "<br/>"), HtmlCompat.FromHtmlModeCompact);
                // Restores a usable height after a previous bind may have set it to 0 for an empty
                // subtitle.
                text_subtitle.SetMaxHeight(1000);
                text_subtitle.SetOnClickListener(this);
            }
            
            text_date.Text = message.DateString;
            img_status.SetImageResource(GetStatusImage(message));
            if (message.Status == MessageStatus.Information)
            {
                // A single state with an empty spec matches every view state, so information messages
                // always get this tint; other statuses reset it to null so a reused holder does
                // not keep it.
                img_status.ImageTintList = new ColorStateList(new[] { new int[] { } },
                                                      new[] { ContextCompat.GetColor(Platform.CurrentActivity, Resource.Color.colorImage246171) });
            }
            else
            {
                img_status.ImageTintList = null;
            }
            
            // The acknowledgement texts are filled whether or not the block is visible, and its
            // date reuses the message's DateString.
            ackView.SetIsVisible(message.ShouldShowSubMessage);
            ack_text_title.Text = message.SubTitle;
            ack_text_subtitle.Text = message.SubMessage;
            ack_text_subtitle.SetMaxHeight(1000);
            ack_text_date.Text = message.DateString;
        }

        #endregion

        #region Private methods

        private int GetStatusImage(SystemMessage message)
        {
            switch (message.Status)
            {
                case MessageStatus.Error: return Resource.Drawable.ic_error;
                case MessageStatus.Warning: return Resource.Drawable.ic_alert_circle;
                case MessageStatus.Information: return Resource.Drawable.ic_success;
            }
            // Any status other than Error, Warning or Information shows no image.
            return 0;
        }

        #endregion

        public void OnClick(View v)
        {
            // The action receives this holder, not the clicked view v; if no action was set,
            // nothing happens.
            _onActionButton?.ExecuteWithObject(this);
        }
    }
}
