using System;

namespace LormeBex.Core.UI
{
    /// <summary>
    /// Reported for a building the app cannot show, such as one without heating loops.
    /// </summary>
    public class IllegalBuildingException : Exception
    {
        public IllegalBuildingException(string message) : base(message)
        {
        }
    }
}
