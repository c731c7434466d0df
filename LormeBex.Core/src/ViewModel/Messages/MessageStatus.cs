using System;

namespace LormeBex.Core.ViewModel.Messages;

/// <summary>
/// Flag values 1, 2 and 4 combine, and All adds them to 7.
/// </summary>
[Flags]
public enum MessageStatus : long
{
    Error = 1,
    Warning = 2,
    Information = 4,

    All = Error + Warning + Information
}
