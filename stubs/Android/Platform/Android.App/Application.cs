// Stands in for android.app.Application: the app object; Application.Context is the app context.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        static Context context;

        /// <summary>
        /// The base context stays null; Android attaches one before OnCreate on a real Application.
        /// </summary>
        public Application() : base((Context)null)
        {
            context = this;
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            context = this;
        }

        /// <summary>The running app's Application object.</summary>
        public static Context Context
        {
            get => context;
            internal set => context = value;
        }

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }
    }
}
