namespace LormeBex.Core.IOC
{
    /// <summary>
    /// Static access to the resolver the app sets up in App.Init.
    /// </summary>
    public static class Resolver
    {
        private static IResolver _resolver;

        public static void SetResolver(IResolver resolver)
        {
            _resolver = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            return _resolver.Resolve<T>();
        }
    }
}
