/*
 * Control kinds for a configuration variable; Unknown comes first, so it is zero.
 */
namespace LormeBex.Core.Service.Api.Response;

public enum ConfigurationVariableType
{
    Unknown,
    Slider,
    ComboBox,
    TimeProgram
}
