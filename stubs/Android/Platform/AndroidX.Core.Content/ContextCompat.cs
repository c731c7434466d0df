// Stands in for androidx.core.content.ContextCompat: hands on to the context.
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.GetColor(id);

        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);

        /// <summary>
        /// The colour becomes a single-colour list used for every state. AndroidX instead loads the
        /// resource's full ColorStateList, selectors included.
        /// </summary>
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => Android.Content.Res.ColorStateList.ValueOf(new Android.Graphics.Color(context.GetColor(id)));

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}
