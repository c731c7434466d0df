using System;
using FluentResults;

namespace LormeBex.Core.Service.Api
{
    /// <summary>
    /// A failed backend call; the exception (often a Refit ApiException) stays readable through
    /// ExceptionalError.Exception.
    /// </summary>
    public class ApiError : ExceptionalError
    {
        public ApiError(Exception exception) : base(exception)
        {
        }
    }
}
