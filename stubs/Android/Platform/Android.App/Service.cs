// Stands in for android.app.Service: a context without a screen (the app's services derive from it).
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public abstract class Service : ContextWrapper
    {
        protected Service() : base(Application.Context)
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Application Application => Application.Context as Application;

        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public void StopSelf()
        {
        }
    }
}
