using System.Globalization;
using System.Linq;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace LormeBex.Core
{
    public partial class App
    {
        /// <summary>
        /// A language the user chose in the settings wins over the given culture. Supported
        /// languages are set as their neutral culture, e.g. de-CH as de.
        /// </summary>
        public static void SetLocale(CultureInfo cultureInfo)
        {
            var chosenLanguage = Preferences.Get(Constants.LanguagePreferenceKey, null);
            var culture = chosenLanguage != null ? new CultureInfo(chosenLanguage) : cultureInfo;
            culture = SupportedLanguages.FirstOrDefault(language => language.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName) ?? culture;

            Strings.Culture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
