namespace LormeBex.Core.Model
{
    /// <summary>
    /// The signed-in user as a successful sign-in returns it.
    /// </summary>
    public class UserContext
    {
        public string UserIdentifier { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string AccessToken { get; set; }
    }
}
