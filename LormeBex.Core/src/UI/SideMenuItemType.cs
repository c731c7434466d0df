/*
 * UNDEFINED comes last with value 16, after sixteen entries, and TIME_PROGRAM is the zero default.
 */
namespace LormeBex.Core.UI;
public enum SideMenuItemType
{
    TIME_PROGRAM,
    HOME,
    PROFILE,
    UI_TEST,
    ADD_BUILDING,
    TIMER,
    SETTINGS,
    NOTIFICATIONS,
    CONFIGURE_USERS,
    WLAN_SETTINGS,
    IMPRESSUM,
    AGB,
    SECURITY_SETTINGS,
    ACCOUNT_SETTINGS,
    LANGUAGE_SETTINGS,
    SIGN_OUT,
    UNDEFINED
}
