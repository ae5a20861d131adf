using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// Fired with the language code once that language's translations are in use.
    /// </summary>
    public class LanguageChangedSignal : Signal<LanguageChangedSignal, string>
    {
    }
}
