// Stand-in for MSAL.NET's (Microsoft.Identity.Client) exception types, as the app and the stand-in use them.
using System;

namespace Microsoft.Identity.Client
{
    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    /// <summary>
    /// A fault on the app's side, such as a malformed authority.
    /// </summary>
    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }

    /// <summary>
    /// No token can be had without the user: sign in interactively.
    /// </summary>
    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }
}
