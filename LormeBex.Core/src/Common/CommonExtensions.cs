using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Messages;
using Serilog;

namespace LormeBex.Core.Common
{
    public static class CommonExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> self) => self == null || !self.Any();

        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> self) => self ?? Enumerable.Empty<T>();

        public static void Apply<T>(this IEnumerable<T> self, Action<T> action)
        {
            foreach (var item in self)
            {
                action(item);
            }
        }

        public static void Apply<T>(this T self, Action<T> action) where T : class
        {
            action(self);
        }

        /// <summary>
        /// The elements from start up to, not including, endExclusive.
        /// </summary>
        public static T[] Slice<T>(this T[] source, int start, int endExclusive) => source[start..endExclusive];

        public static double Clamp(this double self, double min, double max) => Math.Min(Math.Max(self, min), max);

        /// <summary>
        /// Runs the task without awaiting it; a failure is logged instead of lost.
        /// </summary>
        public static async void SafeFireAndForget(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "Task failed");
            }
        }

        /// <summary>
        /// Today and tomorrow by name, other days as day and month, e.g. 11.05.; DateTime.MinValue,
        /// which marks no date, gives an empty label.
        /// </summary>
        public static string GetFormatedDateLabel(this DateTime self)
        {
            if (self == DateTime.MinValue)
            {
                return string.Empty;
            }
            if (self.Date == DateTime.Today)
            {
                return Strings.DateTodayLabel;
            }
            if (self.Date == DateTime.Today.AddDays(1))
            {
                return Strings.DateTomorrowLabel;
            }
            return self.ToString("dd.MM.", Strings.Culture);
        }

        /// <summary>
        /// Error, warning and information records; any other record type gives All.
        /// </summary>
        public static MessageStatus GetMessageStatusByLogType(this string recordType)
        {
            return Enum.GetValues<MessageStatus>().FirstOrDefault(status => status != MessageStatus.All
                && string.Equals(status.ToString(), recordType, StringComparison.OrdinalIgnoreCase), MessageStatus.All);
        }
    }
}
