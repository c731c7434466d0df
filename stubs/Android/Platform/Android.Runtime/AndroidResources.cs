// Stands in for Android's own resource and manifest constants (Android.Resource, Android.Manifest) that
// the app names: the framework values.
namespace Android
{
    public static class Resource
    {
        public static class Attribute
        {
            public const int StateChecked = 16842912;
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
            public const int StateSelected = 16842913;
            public const int StateFocused = 16842908;
            public const int ColorPrimary = 16843827;
            public const int SelectableItemBackground = 16843534;
        }

        public static class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
        }

        public static class Style
        {
            public const int ThemeBlackNoTitleBarFullScreen = 16973831;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string Camera = "android.permission.CAMERA";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string ChangeWifiState = "android.permission.CHANGE_WIFI_STATE";
            public const string Internet = "android.permission.INTERNET";
        }
    }
}
