/*
 * Defines the supported text languages. Each has a display name, an analyzer name and a field
 * suffix. Each language is exposed as a static property, and GetAll finds them by reflection. None
 * stands for "no language" and GetAll leaves it out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Jalrelix
{
	public class Language
	{
		/// <summary>
		/// Lets NoLanguage be built without values, so None has null Name, Analyzer and
		/// FieldSuffix.
		/// </summary>
		internal Language()
		{
		}

		public Language(string name, string analyzer, string fieldSuffix)
		{
			Name = name;
			Analyzer = analyzer;
			FieldSuffix = fieldSuffix;
		}

		public string Analyzer { get; set; }
		public string FieldSuffix { get; set; }
		public string Name { get; set; }

		internal class NoLanguage : Language { }

		/// <summary>
		/// Every read of these properties creates a new instance. Language does not override
		/// Equals, so two reads of the same language are never reference-equal; compare Name or
		/// another field instead.
		/// </summary>
		public static Language None { get { return new NoLanguage(); } }

		public static Language Arabic { get { return new Language("Arabic", "arabic", "ar"); } }

		public static Language Armenian { get { return new Language("Armenian", "armenian", "hy"); } }
		public static Language Basque { get { return new Language("Basque", "basque", "eu"); } }
		public static Language Brazilian { get { return new Language("Brazilian", "brazilian", "br"); } }
		public static Language Bulgarian { get { return new Language("Bulgarian", "bulgarian", "bg"); } }
		public static Language Catalan { get { return new Language("Catalan", "catalan", "ca"); } }
		public static Language Chinese { get { return new Language("Chinese", "chinese", "zh"); } }
		public static Language Cjk { get { return new Language("Cjk", "cjk", "cjk"); } }
		public static Language Czech { get { return new Language("Czech", "czech", "cz"); } }
		public static Language Danish { get { return new Language("Danish", "danish", "da"); } }
		public static Language Dutch { get { return new Language("Dutch", "dutch", "nl"); } }
		public static Language English { get { return new Language("English", "english", "en"); } }
		public static Language Finnish { get { return new Language("Finnish", "finnish", "fi"); } }
		public static Language French { get { return new Language("French", "french", "fr"); } }
		public static Language Galician { get { return new Language("Galician", "galician", "gl"); } }
		public static Language German { get { return new Language("German", "german", "de"); } }
		public static Language Greek { get { return new Language("Greek", "greek", "el"); } }
		public static Language Hindi { get { return new Language("Hindi", "hindi", "hi"); } }
		public static Language Hungarian { get { return new Language("Hungarian", "hungarian", "hu"); } }
		public static Language Indonesian { get { return new Language("Indonesian", "indonesian", "id"); } }
		public static Language Italian { get { return new Language("Italian", "italian", "it"); } }
		public static Language Norwegian { get { return new Language("Norwegian", "norwegian", "no"); } }
		public static Language Persian { get { return new Language("Persian", "persian", "fa"); } }
		public static Language Portuguese { get { return new Language("Portuguese", "portuguese", "pt"); } }
		public static Language Romanian { get { return new Language("Romanian", "romanian", "ro"); } }
		public static Language Russian { get { return new Language("Russian", "russian", "ru"); } }
		public static Language Spanish { get { return new Language("Spanish", "spanish", "es"); } }
		public static Language Swedish { get { return new Language("Swedish", "swedish", "sv"); } }
		public static Language Turkish { get { return new Language("Turkish", "turkish", "tr"); } }
		public static Language Thai { get { return new Language("Thai", "thai", "th"); } }

		/// <summary>
		/// Scans the public properties, keeps those whose getter returns Language and calls each
		/// getter. Instance properties such as Name return string, so they are filtered out. Adding
		/// another static Language property makes it appear here automatically.
		/// </summary>
		public static IEnumerable<Language> GetAll()
		{
			var type = typeof(Language);
			var properties = type.GetProperties();
			foreach (var property in properties)
			{
				if (property.GetGetMethod().ReturnType == typeof(Language) && property.GetGetMethod().ReturnType == typeof(Language))
				{
					// These getters are static, so the target passed to Invoke is ignored.
					var language = (Language) property.GetGetMethod().Invoke(type, new object[0]);

					// An exact type check, so None is skipped but any other subclass would still
					// be returned.
					if (language.GetType() == typeof (NoLanguage))
					{
						continue;
					}

					yield return language;
				}
			}
		}

	}
}
