using System;

namespace LormeBex.Core.UI
{
    /// <summary>
    /// The checked state a switch reports to a command.
    /// </summary>
    public class MTCheckedChangeEventArgs : EventArgs
    {
        public MTCheckedChangeEventArgs(bool isChecked)
        {
            IsChecked = isChecked;
        }

        public bool IsChecked { get; }
    }
}
