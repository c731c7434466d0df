// Stands in for android.content.Intent: an action, a target activity type, data, flags and extras.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Categories are kept in a list, so adding the same one twice stores it twice, where Android
    /// keeps a set and adds it once.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        /// <summary>
        /// The package context is ignored and only the type is kept, where Android builds a
        /// component name from both.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Intent other)
        {
            // A null source gives an empty intent here, where Android's copy constructor throws.
            if (other == null)
            {
                return;
            }

            Action = other.Action;
            Data = other.Data;
            Flags = other.Flags;
            ComponentType = other.ComponentType;
            categories.AddRange(other.categories);
            if (other.extras != null)
            {
                extras = new Bundle(other.extras);
            }
        }

        /// <summary>The activity type this intent names (stand-in for its component).</summary>
        public Type ComponentType { get; set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; set; }

        public ICollection<string> Categories => categories;

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetClass(Context packageContext, Type type)
        {
            ComponentType = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Bundle Writable => extras ?? (extras = new Bundle());

        public Intent PutExtra(string name, string value)
        {
            Writable.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            Writable.PutBoolean(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Writable.PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            Writable.PutLong(name, value);
            return this;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            Writable.PutBundle(name, value);
            return this;
        }

        public Intent PutExtras(Bundle bundle)
        {
            if (bundle != null)
            {
                Writable.PutAll(bundle);
            }

            return this;
        }

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);

        public string GetStringExtra(string name) => extras?.GetString(name);

        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);

        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);

        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);

        public override string ToString() => $"Intent {{ act={Action} cmp={ComponentType?.Name} dat={DataString} }}";
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x00008000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000,
    }
}
