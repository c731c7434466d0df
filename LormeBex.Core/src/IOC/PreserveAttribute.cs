/*
 * Marker attribute with two public boolean flags, AllMembers and Conditional; nothing in it reads
 * them.
 */
using System;

namespace LormeBex.Core.IOC
{
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
