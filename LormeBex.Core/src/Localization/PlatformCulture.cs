using System;

namespace LormeBex.Core.Localization
{
    /// <summary>
    /// A platform locale tag such as "gsw-CH" or "zh_CN"; the language code is the part before
    /// the first '-' or '_', e.g. "gsw".
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (string.IsNullOrEmpty(platformCultureString))
                throw new ArgumentException("A culture tag is required", nameof(platformCultureString));

            LanguageCode = platformCultureString.Replace("_", "-").Split('-')[0];
        }

        public string LanguageCode { get; }
    }
}
