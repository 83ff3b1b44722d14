// Stand-in for the Java class com.almeno.core.AndroidHelper: the locale language from this machine's culture; a toast is printed.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// com.almeno.core.AndroidHelper on this machine.
    /// </summary>
    internal sealed class JavaAndroidHelper
    {
        /// <summary>The language code of the current culture, as Locale.getLanguage gives it ("en", "zh", ...).</summary>
        public static string GetLocaleLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public static void Toast(string message, int duration)
        {
            Console.Out.WriteLine("Toast: " + message);
        }
    }
}
