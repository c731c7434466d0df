// Stands in for androidx.appcompat.app.AppCompatDialogFragment: a dialog fragment whose dialog is an
// AppCompatDialog.
using System;
using Android.OS;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public AppCompatDialogFragment()
        {
        }

        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(RequireContext(), Theme);
    }
}
