/*
 * Platform host hooks that fill the dependency container and supply the Serilog logger and current
 * culture.
 */
using Serilog;
using System.Globalization;
using LormeBex.Core.IOC;
namespace LormeBex.Core
{
    public interface IAppHost
    {
        void RegisterDependencies(IDependencyContainer container);
        ILogger CreateLogger();
        CultureInfo GetCurrentCultureInfo();
    }
}
