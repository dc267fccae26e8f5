/*
 * Reports the active language as a short code and the device language as a name, each narrowed to
 * Chinese, English or Spanish with English as the fallback.
 */
using UnityEngine;
using Lean;

namespace com.sytelor
{
	public class LanguageManager : Singleton<LanguageManager>
	{
		/// <summary>
		/// Maps LeanLocalization's current language name to a LanguageType member's name; any
		/// unlisted language, or a missing instance, yields the en code.
		/// </summary>
		public string CurrentLanguageAbbr
		{
			get
			{
				if (null != LanguageManager.Instance)
				{
					string languageAbbr;
					switch (LeanLocalization.CurrentLanguage)
					{
						case "Chinese":
							languageAbbr = LanguageType.zh.ToString();
							break;
						case "English":
							languageAbbr = LanguageType.en.ToString();
							break;
						case "Spanish":
							languageAbbr = LanguageType.es.ToString();
							break;
						default:
							languageAbbr = LanguageType.en.ToString();
							break;
					}
				
					return languageAbbr;
			
				}
			    return LanguageType.en.ToString();
			}
		}
		
		public string SystemLanguage
		{
			get
			{
				if (null != LanguageManager.Instance)
				{
					string systemLanguage;
					// All three Chinese variants collapse to the plain Chinese name, so callers
					// see no simplified or traditional split, and unlisted languages report
					// English.
					switch (Application.systemLanguage)
					{
					    case UnityEngine.SystemLanguage.ChineseSimplified:
					    case UnityEngine.SystemLanguage.ChineseTraditional:
					    case UnityEngine.SystemLanguage.Chinese:
						    systemLanguage = UnityEngine.SystemLanguage.Chinese.ToString();
						    break;
					    case UnityEngine.SystemLanguage.English:
						    systemLanguage = UnityEngine.SystemLanguage.English.ToString();
						    break;
					    case UnityEngine.SystemLanguage.Spanish:
						    systemLanguage = UnityEngine.SystemLanguage.Spanish.ToString();
						    break;
					    default:
						    systemLanguage = UnityEngine.SystemLanguage.English.ToString();
						    break;
					}
					
					return systemLanguage;
				}
			    return UnityEngine.SystemLanguage.English.ToString();   
			}
		}			
	}
}
