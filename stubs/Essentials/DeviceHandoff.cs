// Stand-in for the phone's side of Xamarin.Essentials' Email, PhoneDialer (and the Android
// stand-in's intents, notifications, Wi-Fi joins): what the app hands to the device is recorded
// here, for the host to print and the tests to read.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class DeviceHandoff
    {
        private static readonly List<(string Kind, string What)> HandedItems = new List<(string Kind, string What)>();

        /// <summary>
        /// Raised after an item is recorded, with its kind and what was handed.
        /// </summary>
        public static event Action<string, string> Handed;

        /// <summary>
        /// A copy of everything handed so far, oldest first.
        /// </summary>
        public static IReadOnlyList<(string Kind, string What)> Items
        {
            get
            {
                lock (HandedItems)
                {
                    return HandedItems.ToArray();
                }
            }
        }

        public static void Hand(string kind, string what)
        {
            lock (HandedItems)
            {
                HandedItems.Add((kind, what));
            }

            Handed?.Invoke(kind, what);
        }
    }
}
