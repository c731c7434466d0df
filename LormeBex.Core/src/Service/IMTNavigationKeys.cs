//
// Summary:
//     Valid values for the navigation key
namespace LormeBex.Core.Service
{
    /// <summary>
    /// Every value comes from nameof, so it equals the constant's own name: for example,
    /// OnboardingPageKey is "OnboardingPageKey". Renaming a constant therefore changes the key
    /// string too, and anything matching on the old text stops matching.
    /// </summary>
    public static class IMTNavigationKeys
    {
        /// <summary>
        /// Because these are const, their strings are copied into the assemblies that use them. A
        /// changed value only takes effect in those assemblies after they are rebuilt.
        /// </summary>
        public const string OnboardingPageKey = nameof(OnboardingPageKey);
        public const string InviteUsersPageKey = nameof(InviteUsersPageKey);
        public const string ContactPageKey = nameof(ContactPageKey);
        public const string LandingPageKey = nameof(LandingPageKey);
        public const string RoomsPageKey = nameof(RoomsPageKey);
        public const string EnergyPageKey = nameof(EnergyPageKey);
        public const string MessagesPageKey = nameof(MessagesPageKey);
        public const string ImpressumPageKey = nameof(ImpressumPageKey);
        public const string LanguageSettingsPageKey = nameof(LanguageSettingsPageKey);
        /// <summary>
        /// The value is exactly the identifier, so "InviteUsersModalPageKey" and
        /// "InviteUsersPageKey" are distinct keys.
        /// </summary>
        public const string InviteUsersModalPageKey = nameof(InviteUsersModalPageKey);
        public const string UpgradeModalPageKey = nameof(UpgradeModalPageKey);
        public const string EnergyInfoModalPageKey = nameof(EnergyInfoModalPageKey);
        public const string CalendarOperatingModeModalPageKey = nameof(CalendarOperatingModeModalPageKey);
        public const string NoCalendarOperatingModeModalPageKey = nameof(NoCalendarOperatingModeModalPageKey);
        public const string MultiHeatingLoopsModeModalPageKey = nameof(MultiHeatingLoopsModeModalPageKey);
        public const string ChangeRoomTemperatureModalPageKey = nameof(ChangeRoomTemperatureModalPageKey);
        /// <summary>
        /// ScanQrCode, HolidayPlanningBuildingSelector and EditHolidayPlan have no PageKey suffix.
        /// Their values are still exactly these names, so any comparison must use the same
        /// unsuffixed text.
        /// </summary>
        public const string ScanQrCode = nameof(ScanQrCode);
        public const string RoomDetailsPageKey = nameof(RoomDetailsPageKey);
        public const string NetworkConfigurationModalPageKey = nameof(NetworkConfigurationModalPageKey);
        public const string HolidayPlanningBuildingSelector = nameof(HolidayPlanningBuildingSelector);
        public const string EditHolidayPlan = nameof(EditHolidayPlan);
        public const string TimeProgramPageKey = nameof(TimeProgramPageKey);
        public const string EditTimeProgramPageKey = nameof(EditTimeProgramPageKey);
        public const string EditTimeProgramDayChooserPageKey = nameof(EditTimeProgramDayChooserPageKey);
        public const string TimeProgramLoopChooserModalPageKey = nameof(TimeProgramLoopChooserModalPageKey);
        public const string HeatingLoopTemperatureChangePageKey = nameof(HeatingLoopTemperatureChangePageKey);
        public const string SmartComfortTemperatureChangePageKey = nameof(SmartComfortTemperatureChangePageKey);
        /// <summary>
        /// Like every other constant here, the value is the identifier text
        /// "RoomTimeProgramPageKey".
        /// </summary>
        public const string RoomTimeProgramPageKey = nameof(RoomTimeProgramPageKey);
    }
}
