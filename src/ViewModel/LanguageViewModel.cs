/*
 * Models one language as a bindable view model built from its English name. The constructor trims
 * the name and looks it up in a static table of English names and native names, using a custom
 * string comparer. On a match it keeps the table's own spelling of the key as Name and the mapped
 * value as NativeName. Name is fixed after construction, while NativeName stays writable and
 * raises change notifications through MvvmLight's Set.
 */
using System;
using GalaSoft.MvvmLight;
using WelriTro.X.Common.Comparers;
using WelriTro.X.Common.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace WelriTro.X.Common.ViewModel
{
    /// <summary>
    /// A ViewModel representing a language.
    /// </summary>
    public class LanguageViewModel : ViewModelBase, INamed
    {
        /// <summary>
        /// Backing field for Name, written only by the constructor, so Name never changes after the
        /// object is built.
        /// </summary>
        private string name;
        /// <summary>
        /// Backing field for NativeName; it stays null when the constructor finds no table entry
        /// for the name.
        /// </summary>
        private string nativeName;

        /// <summary>
        /// English name of Language. E.g. English.
        /// </summary>
        public String Name
        {
            get { return name; }
            // Set stores the value and raises PropertyChanged only when the value differs; nothing
            // in this class calls this private setter.
            private set { Set(ref name, value); }
        }
        /// <summary>
        /// Native name of Language. E.g. Deutsch.
        /// </summary>
        public String NativeName
        {
            get { return nativeName; }
            // Public setter, so callers can change NativeName later and any bound view is
            // notified.
            set { Set(ref nativeName, value); }
        }

        /// <summary>
        /// Static table shared by all instances; keys are compared with the given comparer, so both
        /// lookup and key recovery in the constructor follow that comparer's idea of equality.
        /// </summary>
        private static readonly Dictionary<String, String> englishToNative =
            new Dictionary<string, string>(new Comparers.StringComparer(false))
            {
                {"Afrikaans", ""},
                {"Albanian","Gjuha Shqipe"},
                {"Amharic", ""},
                {"Arabic", "العَرَبِيَّة\u200E\u200E"},
                {"Armenian",""},
                {"Azerbaijani", ""},
                {"Basque", ""},
                {"Belarusian", ""},
                {"Bengali", ""},
                {"Bosnian", ""},
                {"Bulgarian", "български"},
                {"Catalan", ""},
                {"Cebuano", ""},
                {"Chichewa",""},
                {"Chinese", "中文"},
                {"Corsican",""},
                {"Croatian",""},
                {"Czech",""},
                {"Danish",""},
                {"Dutch","Nederlands"},
                {"English","English" },
                {"Esperanto", ""},
                {"Estonian", ""},
                {"Farsi", "فارسی"},
                {"Filipino", ""},
                {"Finnish", ""},
                {"French", "Français"},
                {"Frisian", ""},
                {"Galician", ""},
                {"Georgian", ""},
                {"German","Deutsch"},
                {"Greek","Ελληνικά"},
                {"Gujarati",""},
                {"Haitian Creole", ""},
                {"Hausa", ""},
                {"Hawaiian",""},
                {"Hebrew","עִברִית"},
                {"Hindi","हिन्दी"},
                {"Hmong", ""},
                {"Hungarian","Magyar"},
                {"Icelandic", ""},
                {"Igbo", ""},
                {"Indonesian", ""},
                {"Irish", ""},
                {"Italian","Italiano"},
                {"Japanese",""},
                {"Javanese", ""},
                {"Kannada", ""},
                {"Kazakh",""},
                {"Khmer",""},
                {"Korean",""},
                {"Kurdish (Kurmanji)",""},
                {"Kyrgyz","" },
                {"Lao", ""},
                {"Latin",""},
                {"Latvian",""},
                {"Lithuanian",""},
                {"Luxembourgish",""},
                {"Macedonian",""},
                {"Malagasy", ""},
                {"Malay",""},
                {"Malayalam", ""},
                {"Maltese", ""},
                {"Maori", ""},
                {"Marathi", ""},
                {"Mongolian",""},
                {"Myanmar (Burmese)",""},
                {"Nepali", ""},
                {"Norwegian",""},
                {"Pashto", "پښتو"},
                {"Persian",""},
                {"Polish","Polskie"},
                {"Portuguese","Português"},
                {"Punjabi", ""},
                {"Romanian",""},
                {"Russian","Русский"},
                {"Samoan",""},
                {"Scots Gaelic",""},
                {"Serbian",""},
                {"Sesotho",""},
                {"Shona",""},
                {"Sindhi",""},
                {"Sinhala", ""},
                {"Slovak",""},
                {"Slovenian",""},
                {"Somali", ""},
                {"Spanish","Español"},
                {"Sundanese", ""},
                {"Swahili",""},
                {"Swedish","Svenska"},
                {"Tajik",""},
                {"Tamil",""},
                {"Telugu", ""},
                {"Thai",""},
                {"Turkish","Türkçe"},
                {"Turkmen","Türkmen"},
                {"Ukrainian",""},
                {"Urdu",""},
                {"Uzbek",""},
                {"Vietnamese","Tiếng Việt"},
                {"Welsh",""},
                {"Xhosa",""},
                {"Yiddish",""},
                {"Yoruba",""},
                {"Zulu",""}
            };

        /// <summary>
        /// Creates a language from its English name.
        /// </summary>
        public LanguageViewModel(String name)
        {
            // Rejects null, empty and whitespace-only names before trimming, so the lookup always
            // gets a non-empty key.
            if (String.IsNullOrWhiteSpace(name))
            { throw new ArgumentException("name"); }
            // Trimming first means input with extra spaces around a name, such as a tab before it,
            // still matches the table.
            name = name.Trim();
            string nativeName;
            // Unknown names are accepted: the lookup simply fails, NativeName stays null and the
            // trimmed input becomes Name.
            if (englishToNative.TryGetValue(name, out nativeName))
            {
                // Uses the property rather than the field, which raises a change notification that
                // nothing can be listening to yet.
                NativeName = nativeName;
                // Replaces the input with the key as stored in the table, so two inputs the
                // comparer treats as equal give the same Name; keys are unique under that
                // comparer, so Single finds the one key that TryGetValue matched.
                name = englishToNative.Keys.Single(k => englishToNative.Comparer.Equals(k, name));
            }            
            // Writes the field directly because the parameter name hides it; no change
            // notification is raised here.
            this.name = name;
        }

    }
}
