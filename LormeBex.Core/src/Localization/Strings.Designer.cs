namespace LormeBex.Core.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der Option /str erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LormeBex.Core.Localization.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string AcceptSettings {
            get {
                return ResourceManager.GetString("AcceptSettings", resourceCulture);
            }
        }
        public static string AckMessage {
            get {
                return ResourceManager.GetString("AckMessage", resourceCulture);
            }
        }
        public static string AddBuilding {
            get {
                return ResourceManager.GetString("AddBuilding", resourceCulture);
            }
        }
        public static string Admin {
            get {
                return ResourceManager.GetString("Admin", resourceCulture);
            }
        }
        public static string AdminOwner {
            get {
                return ResourceManager.GetString("AdminOwner", resourceCulture);
            }
        }
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        public static string ApplySettingsToOtherRooms {
            get {
                return ResourceManager.GetString("ApplySettingsToOtherRooms", resourceCulture);
            }
        }
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        public static string AprilShort {
            get {
                return ResourceManager.GetString("AprilShort", resourceCulture);
            }
        }
        public static string AugustShort {
            get {
                return ResourceManager.GetString("AugustShort", resourceCulture);
            }
        }
        public static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        public static string AutoHealMessage {
            get {
                return ResourceManager.GetString("AutoHealMessage", resourceCulture);
            }
        }
        public static string BasicSettings {
            get {
                return ResourceManager.GetString("BasicSettings", resourceCulture);
            }
        }
        public static string Bathroom {
            get {
                return ResourceManager.GetString("Bathroom", resourceCulture);
            }
        }
        public static string Bedroom {
            get {
                return ResourceManager.GetString("Bedroom", resourceCulture);
            }
        }
        public static string CalendarButtonActivate {
            get {
                return ResourceManager.GetString("CalendarButtonActivate", resourceCulture);
            }
        }
        public static string CalendarButtonChange {
            get {
                return ResourceManager.GetString("CalendarButtonChange", resourceCulture);
            }
        }
        public static string CalendarHeaderNormalTemperature {
            get {
                return ResourceManager.GetString("CalendarHeaderNormalTemperature", resourceCulture);
            }
        }
        public static string CalendarHeaderReducedTemperature {
            get {
                return ResourceManager.GetString("CalendarHeaderReducedTemperature", resourceCulture);
            }
        }
        public static string CalendarInfoText {
            get {
                return ResourceManager.GetString("CalendarInfoText", resourceCulture);
            }
        }
        public static string CalendarOptionAwayDayOfReturn {
            get {
                return ResourceManager.GetString("CalendarOptionAwayDayOfReturn", resourceCulture);
            }
        }
        public static string CalendarOptionAwayUnknownTime {
            get {
                return ResourceManager.GetString("CalendarOptionAwayUnknownTime", resourceCulture);
            }
        }
        public static string CalendarOptionCoolingDayOfReturn {
            get {
                return ResourceManager.GetString("CalendarOptionCoolingDayOfReturn", resourceCulture);
            }
        }
        public static string CalendarOptionCoolingUnknowTime {
            get {
                return ResourceManager.GetString("CalendarOptionCoolingUnknowTime", resourceCulture);
            }
        }
        public static string CalendarOptionPresentDayOfReturn {
            get {
                return ResourceManager.GetString("CalendarOptionPresentDayOfReturn", resourceCulture);
            }
        }
        public static string CalendarOptionPresentUnknownTime {
            get {
                return ResourceManager.GetString("CalendarOptionPresentUnknownTime", resourceCulture);
            }
        }
        public static string CalendarTitleAbwesend {
            get {
                return ResourceManager.GetString("CalendarTitleAbwesend", resourceCulture);
            }
        }
        public static string CalendarTitleAnwesend {
            get {
                return ResourceManager.GetString("CalendarTitleAnwesend", resourceCulture);
            }
        }
        public static string CalendarTitleCooling {
            get {
                return ResourceManager.GetString("CalendarTitleCooling", resourceCulture);
            }
        }
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        public static string ChangeTemperature {
            get {
                return ResourceManager.GetString("ChangeTemperature", resourceCulture);
            }
        }
        public static string CheckYourInternetConnection {
            get {
                return ResourceManager.GetString("CheckYourInternetConnection", resourceCulture);
            }
        }
        public static string Colder {
            get {
                return ResourceManager.GetString("Colder", resourceCulture);
            }
        }
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        public static string ConfirmManualModeDialog_Confirm {
            get {
                return ResourceManager.GetString("ConfirmManualModeDialog_Confirm", resourceCulture);
            }
        }
        public static string ConfirmManualModeDialog_Message {
            get {
                return ResourceManager.GetString("ConfirmManualModeDialog_Message", resourceCulture);
            }
        }
        public static string ConfirmManualModeDialog_Title {
            get {
                return ResourceManager.GetString("ConfirmManualModeDialog_Title", resourceCulture);
            }
        }
        public static string ConfirmNightSetbackDialog_Confirm {
            get {
                return ResourceManager.GetString("ConfirmNightSetbackDialog_Confirm", resourceCulture);
            }
        }
        public static string ConfirmNightSetbackDialog_Message {
            get {
                return ResourceManager.GetString("ConfirmNightSetbackDialog_Message", resourceCulture);
            }
        }
        public static string ConfirmNightSetbackDialog_Title {
            get {
                return ResourceManager.GetString("ConfirmNightSetbackDialog_Title", resourceCulture);
            }
        }
        public static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }
        public static string ContactButton {
            get {
                return ResourceManager.GetString("ContactButton", resourceCulture);
            }
        }
        public static string ContactService {
            get {
                return ResourceManager.GetString("ContactService", resourceCulture);
            }
        }
        public static string ContactTitle {
            get {
                return ResourceManager.GetString("ContactTitle", resourceCulture);
            }
        }
        public static string Cooling {
            get {
                return ResourceManager.GetString("Cooling", resourceCulture);
            }
        }
        public static string CoolingDisabledPopupMessage {
            get {
                return ResourceManager.GetString("CoolingDisabledPopupMessage", resourceCulture);
            }
        }
        public static string CoolingDisabledPopupOK {
            get {
                return ResourceManager.GetString("CoolingDisabledPopupOK", resourceCulture);
            }
        }
        public static string CoolingDisabledPopupTitle {
            get {
                return ResourceManager.GetString("CoolingDisabledPopupTitle", resourceCulture);
            }
        }
        public static string CoolingPopupButtonCancel {
            get {
                return ResourceManager.GetString("CoolingPopupButtonCancel", resourceCulture);
            }
        }
        public static string CoolingPopupButtonDeactivate {
            get {
                return ResourceManager.GetString("CoolingPopupButtonDeactivate", resourceCulture);
            }
        }
        public static string CoolingPopupMessage {
            get {
                return ResourceManager.GetString("CoolingPopupMessage", resourceCulture);
            }
        }
        public static string CoolingPopupTitle {
            get {
                return ResourceManager.GetString("CoolingPopupTitle", resourceCulture);
            }
        }
        public static string DateTodayLabel {
            get {
                return ResourceManager.GetString("DateTodayLabel", resourceCulture);
            }
        }
        public static string DateTomorrowLabel {
            get {
                return ResourceManager.GetString("DateTomorrowLabel", resourceCulture);
            }
        }
        public static string DecemberShort {
            get {
                return ResourceManager.GetString("DecemberShort", resourceCulture);
            }
        }
        public static string DefineDates {
            get {
                return ResourceManager.GetString("DefineDates", resourceCulture);
            }
        }
        public static string DeleteAccount {
            get {
                return ResourceManager.GetString("DeleteAccount", resourceCulture);
            }
        }
        public static string DeleteAccountWarningMessage {
            get {
                return ResourceManager.GetString("DeleteAccountWarningMessage", resourceCulture);
            }
        }
        public static string DeleteBuildingWarningMessage {
            get {
                return ResourceManager.GetString("DeleteBuildingWarningMessage", resourceCulture);
            }
        }
        public static string DemoModeMessage {
            get {
                return ResourceManager.GetString("DemoModeMessage", resourceCulture);
            }
        }
        public static string DiagnosticsMessageSubTitle {
            get {
                return ResourceManager.GetString("DiagnosticsMessageSubTitle", resourceCulture);
            }
        }
        public static string Dialog_RenameHeatingLoopsTitle {
            get {
                return ResourceManager.GetString("Dialog_RenameHeatingLoopsTitle", resourceCulture);
            }
        }
        public static string EmailAlreadyInvited {
            get {
                return ResourceManager.GetString("EmailAlreadyInvited", resourceCulture);
            }
        }
        public static string Energy {
            get {
                return ResourceManager.GetString("Energy", resourceCulture);
            }
        }
        public static string EnergyBoilerSubtitle {
            get {
                return ResourceManager.GetString("EnergyBoilerSubtitle", resourceCulture);
            }
        }
        public static string EnergyBoilerTitle {
            get {
                return ResourceManager.GetString("EnergyBoilerTitle", resourceCulture);
            }
        }
        public static string EnergyChartDay {
            get {
                return ResourceManager.GetString("EnergyChartDay", resourceCulture);
            }
        }
        public static string EnergyChartMonth {
            get {
                return ResourceManager.GetString("EnergyChartMonth", resourceCulture);
            }
        }
        public static string EnergyChartTitle {
            get {
                return ResourceManager.GetString("EnergyChartTitle", resourceCulture);
            }
        }
        public static string EnergyChartWeek {
            get {
                return ResourceManager.GetString("EnergyChartWeek", resourceCulture);
            }
        }
        public static string EnergyChartYear {
            get {
                return ResourceManager.GetString("EnergyChartYear", resourceCulture);
            }
        }
        public static string EnergyConsumption {
            get {
                return ResourceManager.GetString("EnergyConsumption", resourceCulture);
            }
        }
        public static string EnergySmartEnergySubtitle {
            get {
                return ResourceManager.GetString("EnergySmartEnergySubtitle", resourceCulture);
            }
        }
        public static string EnergySmartEnergyTitle {
            get {
                return ResourceManager.GetString("EnergySmartEnergyTitle", resourceCulture);
            }
        }
        public static string EnergyUpgradeToSmartEnergyButton {
            get {
                return ResourceManager.GetString("EnergyUpgradeToSmartEnergyButton", resourceCulture);
            }
        }
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        public static string ExitDemo {
            get {
                return ResourceManager.GetString("ExitDemo", resourceCulture);
            }
        }
        public static string ExternalInternetConnection {
            get {
                return ResourceManager.GetString("ExternalInternetConnection", resourceCulture);
            }
        }
        public static string FebruaryShort {
            get {
                return ResourceManager.GetString("FebruaryShort", resourceCulture);
            }
        }
        public static string FridayShort {
            get {
                return ResourceManager.GetString("FridayShort", resourceCulture);
            }
        }
        public static string GeneralDataErrorMessage {
            get {
                return ResourceManager.GetString("GeneralDataErrorMessage", resourceCulture);
            }
        }
        public static string GeneralDataErrorTitle {
            get {
                return ResourceManager.GetString("GeneralDataErrorTitle", resourceCulture);
            }
        }
        public static string HeatingLoop {
            get {
                return ResourceManager.GetString("HeatingLoop", resourceCulture);
            }
        }
        public static string HeatingLoop_AwayTemperature {
            get {
                return ResourceManager.GetString("HeatingLoop_AwayTemperature", resourceCulture);
            }
        }
        public static string HeatingLoop_NightSetbackTemperature {
            get {
                return ResourceManager.GetString("HeatingLoop_NightSetbackTemperature", resourceCulture);
            }
        }
        public static string HeatingLoop_OperatingMode {
            get {
                return ResourceManager.GetString("HeatingLoop_OperatingMode", resourceCulture);
            }
        }
        public static string HeatingLoop_OperatingModeManual {
            get {
                return ResourceManager.GetString("HeatingLoop_OperatingModeManual", resourceCulture);
            }
        }
        public static string HeatingLoop_OperatingModeSmart {
            get {
                return ResourceManager.GetString("HeatingLoop_OperatingModeSmart", resourceCulture);
            }
        }
        public static string HeatingLoop_SmartEcoMessage {
            get {
                return ResourceManager.GetString("HeatingLoop_SmartEcoMessage", resourceCulture);
            }
        }
        public static string HeatingLoop_SmartForcedMessage {
            get {
                return ResourceManager.GetString("HeatingLoop_SmartForcedMessage", resourceCulture);
            }
        }
        public static string HeatingLoop_SmartGridEco {
            get {
                return ResourceManager.GetString("HeatingLoop_SmartGridEco", resourceCulture);
            }
        }
        public static string HeatingLoop_SmartGridForced {
            get {
                return ResourceManager.GetString("HeatingLoop_SmartGridForced", resourceCulture);
            }
        }
        public static string HeatingLoop_SmartGridPush {
            get {
                return ResourceManager.GetString("HeatingLoop_SmartGridPush", resourceCulture);
            }
        }
        public static string HeatingLoop_SmartPushMessage {
            get {
                return ResourceManager.GetString("HeatingLoop_SmartPushMessage", resourceCulture);
            }
        }
        public static string HeatingLoops {
            get {
                return ResourceManager.GetString("HeatingLoops", resourceCulture);
            }
        }
        public static string HeatingLoopStatusCooling {
            get {
                return ResourceManager.GetString("HeatingLoopStatusCooling", resourceCulture);
            }
        }
        public static string HeatingLoopStatusHeating {
            get {
                return ResourceManager.GetString("HeatingLoopStatusHeating", resourceCulture);
            }
        }
        public static string HeatingLoopStatusReduced {
            get {
                return ResourceManager.GetString("HeatingLoopStatusReduced", resourceCulture);
            }
        }
        public static string HeatingLoopStatusStandby {
            get {
                return ResourceManager.GetString("HeatingLoopStatusStandby", resourceCulture);
            }
        }
        public static string HeatingLoopStatusWarmWater {
            get {
                return ResourceManager.GetString("HeatingLoopStatusWarmWater", resourceCulture);
            }
        }
        public static string HolidayAndReducedTemperature {
            get {
                return ResourceManager.GetString("HolidayAndReducedTemperature", resourceCulture);
            }
        }
        public static string HolidayOperation {
            get {
                return ResourceManager.GetString("HolidayOperation", resourceCulture);
            }
        }
        public static string HolidayPlanBuildinChooserHeader {
            get {
                return ResourceManager.GetString("HolidayPlanBuildinChooserHeader", resourceCulture);
            }
        }
        public static string HolidayPlanChangeDates {
            get {
                return ResourceManager.GetString("HolidayPlanChangeDates", resourceCulture);
            }
        }
        public static string HolidayPlanDeletePlan {
            get {
                return ResourceManager.GetString("HolidayPlanDeletePlan", resourceCulture);
            }
        }
        public static string HolidayPlaning {
            get {
                return ResourceManager.GetString("HolidayPlaning", resourceCulture);
            }
        }
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        public static string HomeBuilding {
            get {
                return ResourceManager.GetString("HomeBuilding", resourceCulture);
            }
        }
        public static string HomeBuildingAbwesend {
            get {
                return ResourceManager.GetString("HomeBuildingAbwesend", resourceCulture);
            }
        }
        public static string HomeBuildingAnwesend {
            get {
                return ResourceManager.GetString("HomeBuildingAnwesend", resourceCulture);
            }
        }
        public static string HomePage_ScanQrCodeGdiAlreadyAssigned {
            get {
                return ResourceManager.GetString("HomePage_ScanQrCodeGdiAlreadyAssigned", resourceCulture);
            }
        }
        public static string HomePageEmptyBuildingEmailSubject {
            get {
                return ResourceManager.GetString("HomePageEmptyBuildingEmailSubject", resourceCulture);
            }
        }
        public static string HomePageEmptyBuildingEmailText {
            get {
                return ResourceManager.GetString("HomePageEmptyBuildingEmailText", resourceCulture);
            }
        }
        public static string HomePageEmptyBuildingListEmailButton {
            get {
                return ResourceManager.GetString("HomePageEmptyBuildingListEmailButton", resourceCulture);
            }
        }
        public static string HomePageEmptyBuildingListText {
            get {
                return ResourceManager.GetString("HomePageEmptyBuildingListText", resourceCulture);
            }
        }
        public static string HomePageEmptyBuildingListTextFooter {
            get {
                return ResourceManager.GetString("HomePageEmptyBuildingListTextFooter", resourceCulture);
            }
        }
        public static string ImpressumTitle {
            get {
                return ResourceManager.GetString("ImpressumTitle", resourceCulture);
            }
        }
        public static string IncreaseTemperature {
            get {
                return ResourceManager.GetString("IncreaseTemperature", resourceCulture);
            }
        }
        public static string IncreaseTemperatureDialogMessage {
            get {
                return ResourceManager.GetString("IncreaseTemperatureDialogMessage", resourceCulture);
            }
        }
        public static string IncreaseTemperatureTip {
            get {
                return ResourceManager.GetString("IncreaseTemperatureTip", resourceCulture);
            }
        }
        public static string InternetConnectionText {
            get {
                return ResourceManager.GetString("InternetConnectionText", resourceCulture);
            }
        }
        public static string InternetConnectionTitle {
            get {
                return ResourceManager.GetString("InternetConnectionTitle", resourceCulture);
            }
        }
        public static string InvitationSent {
            get {
                return ResourceManager.GetString("InvitationSent", resourceCulture);
            }
        }
        public static string InviteUser {
            get {
                return ResourceManager.GetString("InviteUser", resourceCulture);
            }
        }
        public static string InviteUserSubtitle {
            get {
                return ResourceManager.GetString("InviteUserSubtitle", resourceCulture);
            }
        }
        public static string JanuaryShort {
            get {
                return ResourceManager.GetString("JanuaryShort", resourceCulture);
            }
        }
        public static string JulyShort {
            get {
                return ResourceManager.GetString("JulyShort", resourceCulture);
            }
        }
        public static string JuneShort {
            get {
                return ResourceManager.GetString("JuneShort", resourceCulture);
            }
        }
        public static string kWh {
            get {
                return ResourceManager.GetString("kWh", resourceCulture);
            }
        }
        public static string LAN {
            get {
                return ResourceManager.GetString("LAN", resourceCulture);
            }
        }
        public static string LanguageSettingsTitle {
            get {
                return ResourceManager.GetString("LanguageSettingsTitle", resourceCulture);
            }
        }
        public static string LeaveSettingAsIs {
            get {
                return ResourceManager.GetString("LeaveSettingAsIs", resourceCulture);
            }
        }
        public static string LegendInsideTemperature {
            get {
                return ResourceManager.GetString("LegendInsideTemperature", resourceCulture);
            }
        }
        public static string LegendOutsideTemperature {
            get {
                return ResourceManager.GetString("LegendOutsideTemperature", resourceCulture);
            }
        }
        public static string LegendTitle {
            get {
                return ResourceManager.GetString("LegendTitle", resourceCulture);
            }
        }
        public static string LegendWater {
            get {
                return ResourceManager.GetString("LegendWater", resourceCulture);
            }
        }
        public static string LivingRoom {
            get {
                return ResourceManager.GetString("LivingRoom", resourceCulture);
            }
        }
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        public static string LoginButton {
            get {
                return ResourceManager.GetString("LoginButton", resourceCulture);
            }
        }
        public static string ManageBuildings {
            get {
                return ResourceManager.GetString("ManageBuildings", resourceCulture);
            }
        }
        public static string ManualModeCoolingInfoDialog_Message {
            get {
                return ResourceManager.GetString("ManualModeCoolingInfoDialog_Message", resourceCulture);
            }
        }
        public static string ManualModeCoolingInfoDialog_Title {
            get {
                return ResourceManager.GetString("ManualModeCoolingInfoDialog_Title", resourceCulture);
            }
        }
        public static string ManualModeHeatingInfoDialog_Message {
            get {
                return ResourceManager.GetString("ManualModeHeatingInfoDialog_Message", resourceCulture);
            }
        }
        public static string ManualModeHeatingInfoDialog_Title {
            get {
                return ResourceManager.GetString("ManualModeHeatingInfoDialog_Title", resourceCulture);
            }
        }
        public static string ManualModeReminderDialog_ChangeSettings {
            get {
                return ResourceManager.GetString("ManualModeReminderDialog_ChangeSettings", resourceCulture);
            }
        }
        public static string ManualModeReminderDialog_MaintainMode {
            get {
                return ResourceManager.GetString("ManualModeReminderDialog_MaintainMode", resourceCulture);
            }
        }
        public static string ManualModeReminderDialog_Message {
            get {
                return ResourceManager.GetString("ManualModeReminderDialog_Message", resourceCulture);
            }
        }
        public static string ManualModeReminderDialog_Title {
            get {
                return ResourceManager.GetString("ManualModeReminderDialog_Title", resourceCulture);
            }
        }
        public static string ManualModeStandbyInfoDialog_Message {
            get {
                return ResourceManager.GetString("ManualModeStandbyInfoDialog_Message", resourceCulture);
            }
        }
        public static string ManualModeStandbyInfoDialog_Title {
            get {
                return ResourceManager.GetString("ManualModeStandbyInfoDialog_Title", resourceCulture);
            }
        }
        public static string MarchShort {
            get {
                return ResourceManager.GetString("MarchShort", resourceCulture);
            }
        }
        public static string MayShort {
            get {
                return ResourceManager.GetString("MayShort", resourceCulture);
            }
        }
        public static string Messages {
            get {
                return ResourceManager.GetString("Messages", resourceCulture);
            }
        }
        public static string MessagesEmptyListText {
            get {
                return ResourceManager.GetString("MessagesEmptyListText", resourceCulture);
            }
        }
        public static string MessagesFilterError {
            get {
                return ResourceManager.GetString("MessagesFilterError", resourceCulture);
            }
        }
        public static string MessagesFilterInformation {
            get {
                return ResourceManager.GetString("MessagesFilterInformation", resourceCulture);
            }
        }
        public static string MessagesFilterWarning {
            get {
                return ResourceManager.GetString("MessagesFilterWarning", resourceCulture);
            }
        }
        public static string MessageSubtitleWithContract {
            get {
                return ResourceManager.GetString("MessageSubtitleWithContract", resourceCulture);
            }
        }
        public static string MessageSubtitleWithoutContract {
            get {
                return ResourceManager.GetString("MessageSubtitleWithoutContract", resourceCulture);
            }
        }
        public static string MondayShort {
            get {
                return ResourceManager.GetString("MondayShort", resourceCulture);
            }
        }
        public static string MultiHeatingLoopDescription {
            get {
                return ResourceManager.GetString("MultiHeatingLoopDescription", resourceCulture);
            }
        }
        public static string NameOrSsid {
            get {
                return ResourceManager.GetString("NameOrSsid", resourceCulture);
            }
        }
        public static string Network {
            get {
                return ResourceManager.GetString("Network", resourceCulture);
            }
        }
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        public static string NoBuildingText {
            get {
                return ResourceManager.GetString("NoBuildingText", resourceCulture);
            }
        }
        public static string NormalOperation {
            get {
                return ResourceManager.GetString("NormalOperation", resourceCulture);
            }
        }
        public static string NormalTemperature {
            get {
                return ResourceManager.GetString("NormalTemperature", resourceCulture);
            }
        }
        public static string NovemberShort {
            get {
                return ResourceManager.GetString("NovemberShort", resourceCulture);
            }
        }
        public static string Now {
            get {
                return ResourceManager.GetString("Now", resourceCulture);
            }
        }
        public static string OctomberShort {
            get {
                return ResourceManager.GetString("OctomberShort", resourceCulture);
            }
        }
        public static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }
        public static string Office {
            get {
                return ResourceManager.GetString("Office", resourceCulture);
            }
        }
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        public static string OnboardingLearnMoreButton {
            get {
                return ResourceManager.GetString("OnboardingLearnMoreButton", resourceCulture);
            }
        }
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        public static string OverrideSetting {
            get {
                return ResourceManager.GetString("OverrideSetting", resourceCulture);
            }
        }
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        public static string PleaseScanWifiQrCode {
            get {
                return ResourceManager.GetString("PleaseScanWifiQrCode", resourceCulture);
            }
        }
        public static string ReducedOperation {
            get {
                return ResourceManager.GetString("ReducedOperation", resourceCulture);
            }
        }
        public static string ReducedTemperature {
            get {
                return ResourceManager.GetString("ReducedTemperature", resourceCulture);
            }
        }
        public static string ReduceTemperature {
            get {
                return ResourceManager.GetString("ReduceTemperature", resourceCulture);
            }
        }
        public static string RegisterButton {
            get {
                return ResourceManager.GetString("RegisterButton", resourceCulture);
            }
        }
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        public static string RemoveBuilding {
            get {
                return ResourceManager.GetString("RemoveBuilding", resourceCulture);
            }
        }
        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        public static string RenameBuilding {
            get {
                return ResourceManager.GetString("RenameBuilding", resourceCulture);
            }
        }
        public static string RetryButton {
            get {
                return ResourceManager.GetString("RetryButton", resourceCulture);
            }
        }
        public static string Room {
            get {
                return ResourceManager.GetString("Room", resourceCulture);
            }
        }
        public static string Rooms {
            get {
                return ResourceManager.GetString("Rooms", resourceCulture);
            }
        }
        public static string SaturdayShort {
            get {
                return ResourceManager.GetString("SaturdayShort", resourceCulture);
            }
        }
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        public static string SaveEnergyMessage {
            get {
                return ResourceManager.GetString("SaveEnergyMessage", resourceCulture);
            }
        }
        public static string ScanQrCodeHeaderText {
            get {
                return ResourceManager.GetString("ScanQrCodeHeaderText", resourceCulture);
            }
        }
        public static string ScanWifiQrCodeConfirmationText {
            get {
                return ResourceManager.GetString("ScanWifiQrCodeConfirmationText", resourceCulture);
            }
        }
        public static string SeptemberShort {
            get {
                return ResourceManager.GetString("SeptemberShort", resourceCulture);
            }
        }
        public static string ServiceContactEmail {
            get {
                return ResourceManager.GetString("ServiceContactEmail", resourceCulture);
            }
        }
        public static string SettingsPushPopupCancel {
            get {
                return ResourceManager.GetString("SettingsPushPopupCancel", resourceCulture);
            }
        }
        public static string SettingsPushPopupDescription {
            get {
                return ResourceManager.GetString("SettingsPushPopupDescription", resourceCulture);
            }
        }
        public static string SettingsPushPopupDisableDescription {
            get {
                return ResourceManager.GetString("SettingsPushPopupDisableDescription", resourceCulture);
            }
        }
        public static string SettingsPushPopupDisableTitle {
            get {
                return ResourceManager.GetString("SettingsPushPopupDisableTitle", resourceCulture);
            }
        }
        public static string SettingsPushPopupSettings {
            get {
                return ResourceManager.GetString("SettingsPushPopupSettings", resourceCulture);
            }
        }
        public static string SettingsPushPopupTitle {
            get {
                return ResourceManager.GetString("SettingsPushPopupTitle", resourceCulture);
            }
        }
        public static string ShouldApplySettingsToOtherRooms {
            get {
                return ResourceManager.GetString("ShouldApplySettingsToOtherRooms", resourceCulture);
            }
        }
        public static string ShouldCopySettingsToOtherHeatingLoops {
            get {
                return ResourceManager.GetString("ShouldCopySettingsToOtherHeatingLoops", resourceCulture);
            }
        }
        public static string ShouldLogoutDemoMessage {
            get {
                return ResourceManager.GetString("ShouldLogoutDemoMessage", resourceCulture);
            }
        }
        public static string ShouldLogoutMessage {
            get {
                return ResourceManager.GetString("ShouldLogoutMessage", resourceCulture);
            }
        }
        public static string ShouldSettingsApplyToOtherDays {
            get {
                return ResourceManager.GetString("ShouldSettingsApplyToOtherDays", resourceCulture);
            }
        }
        public static string ShouldUnassignUserMessage {
            get {
                return ResourceManager.GetString("ShouldUnassignUserMessage", resourceCulture);
            }
        }
        public static string ShouldUnassignUserTitle {
            get {
                return ResourceManager.GetString("ShouldUnassignUserTitle", resourceCulture);
            }
        }
        public static string SideMenuItemAccountSettings {
            get {
                return ResourceManager.GetString("SideMenuItemAccountSettings", resourceCulture);
            }
        }
        public static string SideMenuItemConfigureUsers {
            get {
                return ResourceManager.GetString("SideMenuItemConfigureUsers", resourceCulture);
            }
        }
        public static string SideMenuItemImpressum {
            get {
                return ResourceManager.GetString("SideMenuItemImpressum", resourceCulture);
            }
        }
        public static string SideMenuItemNotifications {
            get {
                return ResourceManager.GetString("SideMenuItemNotifications", resourceCulture);
            }
        }
        public static string SideMenuItemSignOut {
            get {
                return ResourceManager.GetString("SideMenuItemSignOut", resourceCulture);
            }
        }
        public static string SideMenuLanguage {
            get {
                return ResourceManager.GetString("SideMenuLanguage", resourceCulture);
            }
        }
        public static string SmartComfortButtonText {
            get {
                return ResourceManager.GetString("SmartComfortButtonText", resourceCulture);
            }
        }
        public static string SmartComfortCooling {
            get {
                return ResourceManager.GetString("SmartComfortCooling", resourceCulture);
            }
        }
        public static string SmartModeCoolingInfoDialog_Message {
            get {
                return ResourceManager.GetString("SmartModeCoolingInfoDialog_Message", resourceCulture);
            }
        }
        public static string SmartModeCoolingInfoDialog_Title {
            get {
                return ResourceManager.GetString("SmartModeCoolingInfoDialog_Title", resourceCulture);
            }
        }
        public static string SmartModeHeatingInfoDialog_Message {
            get {
                return ResourceManager.GetString("SmartModeHeatingInfoDialog_Message", resourceCulture);
            }
        }
        public static string SmartModeHeatingInfoDialog_Title {
            get {
                return ResourceManager.GetString("SmartModeHeatingInfoDialog_Title", resourceCulture);
            }
        }
        public static string SmartModeStandbyInfoDialog_Message {
            get {
                return ResourceManager.GetString("SmartModeStandbyInfoDialog_Message", resourceCulture);
            }
        }
        public static string SmartModeStandbyInfoDialog_Title {
            get {
                return ResourceManager.GetString("SmartModeStandbyInfoDialog_Title", resourceCulture);
            }
        }
        public static string StartDemo {
            get {
                return ResourceManager.GetString("StartDemo", resourceCulture);
            }
        }
        public static string SundayShort {
            get {
                return ResourceManager.GetString("SundayShort", resourceCulture);
            }
        }
        public static string TargetTemperatureInNormalOperation {
            get {
                return ResourceManager.GetString("TargetTemperatureInNormalOperation", resourceCulture);
            }
        }
        public static string TemperatureAdjustedMessage {
            get {
                return ResourceManager.GetString("TemperatureAdjustedMessage", resourceCulture);
            }
        }
        public static string TemperatureAdjustedMessageWarning {
            get {
                return ResourceManager.GetString("TemperatureAdjustedMessageWarning", resourceCulture);
            }
        }
        public static string TemperatureAdjustedTitle {
            get {
                return ResourceManager.GetString("TemperatureAdjustedTitle", resourceCulture);
            }
        }
        public static string TemperatureWillBeAdjustedMessage {
            get {
                return ResourceManager.GetString("TemperatureWillBeAdjustedMessage", resourceCulture);
            }
        }
        public static string TemperatureWillBeAdjustedTitle {
            get {
                return ResourceManager.GetString("TemperatureWillBeAdjustedTitle", resourceCulture);
            }
        }
        public static string ThursdayShort {
            get {
                return ResourceManager.GetString("ThursdayShort", resourceCulture);
            }
        }
        public static string TimeProgram {
            get {
                return ResourceManager.GetString("TimeProgram", resourceCulture);
            }
        }
        public static string TimeProgramInstruction {
            get {
                return ResourceManager.GetString("TimeProgramInstruction", resourceCulture);
            }
        }
        public static string TokenExpiredDialogMessage {
            get {
                return ResourceManager.GetString("TokenExpiredDialogMessage", resourceCulture);
            }
        }
        public static string TokenExpiredDialogTitle {
            get {
                return ResourceManager.GetString("TokenExpiredDialogTitle", resourceCulture);
            }
        }
        public static string TooCold {
            get {
                return ResourceManager.GetString("TooCold", resourceCulture);
            }
        }
        public static string TooWarm {
            get {
                return ResourceManager.GetString("TooWarm", resourceCulture);
            }
        }
        public static string TuesdayShort {
            get {
                return ResourceManager.GetString("TuesdayShort", resourceCulture);
            }
        }
        public static string UnassignUser {
            get {
                return ResourceManager.GetString("UnassignUser", resourceCulture);
            }
        }
        public static string Until {
            get {
                return ResourceManager.GetString("Until", resourceCulture);
            }
        }
        public static string UpgradeToSmartGuardButton {
            get {
                return ResourceManager.GetString("UpgradeToSmartGuardButton", resourceCulture);
            }
        }
        public static string UpsellEmailButton {
            get {
                return ResourceManager.GetString("UpsellEmailButton", resourceCulture);
            }
        }
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        public static string VacationBuilding {
            get {
                return ResourceManager.GetString("VacationBuilding", resourceCulture);
            }
        }
        public static string Warmer {
            get {
                return ResourceManager.GetString("Warmer", resourceCulture);
            }
        }
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        public static string WednesdayShort {
            get {
                return ResourceManager.GetString("WednesdayShort", resourceCulture);
            }
        }
        public static string WiFi {
            get {
                return ResourceManager.GetString("WiFi", resourceCulture);
            }
        }
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
