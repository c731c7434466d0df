/*
 * AWAY and OFF are aliases of REDUCED (0). NORMAL is 1, unknown is 3, and 2 has no name.
 */
namespace LormeBex.Core.Model
{
    public enum OperatingMode
    {
        REDUCED,
        NORMAL,
        unknown = 3,
        AWAY = REDUCED,
        OFF = REDUCED
    }
}
