/*
 * Formats a color as "#RRGGBB" and drops alpha, so R=255, G=0, B=16 gives "#FF0010".
 */
using System.Drawing;
namespace LormeBex.Core.Common.Extensions
{
    public static class ColorExtensions
    {
        public static string ToHex(this Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }
    }
}
