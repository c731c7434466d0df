/*
 * Display model for one system message. It builds a title from the texts for the current language,
 * a subtitle that depends on status and contract, a date string in local time, and a secondary
 * note for errors and warnings that were acknowledged or healed on their own.
 */
using System;
using System.Collections.Generic;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;

namespace LormeBex.Core.ViewModel.Messages
{
    public class SystemMessage :BaseMessage
    {
        public bool HasContract { get; set; }

        public bool IsLegacySmartGuardDevice { get; set; }

        public MessageStatus Status { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// A Date whose Kind is Unspecified is treated as UTC before it is converted to local time;
        /// for example 10:00 Unspecified on a device at UTC+2 is shown as 12:00:00.
        /// </summary>
        public string DateString => (Date.Kind != DateTimeKind.Unspecified ? Date : DateTime.SpecifyKind(Date, DateTimeKind.Utc)).ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss");

        public bool AutoHeal { get; set; }

        public bool Ack { get; set; }

        public Dictionary<string, string> Texts { get; set; }

        public string UserName { get; set; }

        public string Subtitle
        {
            get
            {
                // Information messages get no subtitle at all; for other statuses the text depends
                // on the contract.
                if (Status == MessageStatus.Information)
                {
                    return string.Empty;
                }

                if (HasContract || IsLegacySmartGuardDevice)
                {
                    return Strings.MessageSubtitleWithContract;
                }

                return Strings.MessageSubtitleWithoutContract;
            }
        }

        public string Title
        {
            get
            {
                // Looks up the text by the two-letter code of the UI culture, such as "en"; if
                // that language is missing, UserName is shown instead.
                if (Texts.TryGetValue(Strings.Culture.TwoLetterISOLanguageName, out var message))
                {
                    return message;
                }

                return UserName;
            }
        }

        /// <summary>
        /// True only for errors or warnings that have been acknowledged or healed on their own;
        /// SubMessage supplies the text.
        /// </summary>
        public bool ShouldShowSubMessage => (Status == MessageStatus.Error || Status == MessageStatus.Warning) && (Ack || AutoHeal);

        public string SubTitle => Strings.DiagnosticsMessageSubTitle;

        public string SubMessage
        {
            get
            {
                // Ack takes precedence, so a message that is both acknowledged and auto-healed
                // shows the acknowledgement text.
                if (Ack)
                {
                    return Strings.AckMessage;
                }

                if (AutoHeal)
                {
                    return Strings.AutoHealMessage;
                }

                return string.Empty;
            }
        }
    }
}
