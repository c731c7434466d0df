/*
 * Serilog helpers: one writes an exception at a chosen level, Fatal by default, and returns it for
 * the caller to throw; the others tag the logger with a source type.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Refit;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace LormeBex.Core.Logging
{
    public static class LoggingExtensions
    {
        /// <summary>
        /// Log and rethrow the exception with custom error message
        /// </summary>
        /// <returns>The original exception</returns>
        public static Exception LogAndRethrow(this ILogger logger, Exception ex, Func<string> messageFormatter, LogEventLevel level = LogEventLevel.Fatal)
        {
            // The message delegate runs only when the level is enabled, so formatting is skipped
            // otherwise. A null message is logged as empty.
            if (logger.IsEnabled(level))
                logger.Write(level, ex, messageFormatter() ?? "");

            // Nothing is thrown here, so the caller must throw the returned exception itself.
            return ex;
        }

        public static ILogger ForSource<T>(this ILogger logger) => logger.ForContext<T>();

        public static ILogger ForSource(this ILogger logger, Type source) => logger.ForContext(source);
    }
}
