// Stand-in for Xamarin.Essentials' PhoneDialer: dialling hands the number to the device
// (DeviceHandoff kind "call").
namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            DeviceHandoff.Hand("call", number);
        }
    }
}
