// Stand-in for Xamarin.Essentials' DeviceInfo: the device is an Android phone.
namespace Xamarin.Essentials
{
    public enum DevicePlatform
    {
        Android,
        iOS,
        UWP
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}
