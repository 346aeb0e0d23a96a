using System;
using Framework;
using Framework.Localization;

namespace IXSARIA 
{
	[Serializable]
	public class LinkManager : Manager<LinkManager> 
	{
		
		#region Constants

		private const string TERMS_OF_USE_EN = 	"http://www.kidsportal.example/en-us/terms";
		private const string TERMS_OF_USE_DE = 	"http://www.kidsportal.example/de-de/terms"; 
		private const string TERMS_OF_USE_ES_MX = "http://www.kidsportal.example/es-mx/terms";
		private const string TERMS_OF_USE_ES_ES = "http://www.kidsportal.example/es-es/terms";
		private const string TERMS_OF_USE_FR = 	"http://www.kidsportal.example/fr-fr/terms";
		private const string TERMS_OF_USE_JA = 	"http://www.kidsportal.example/ja-jp/terms";
		private const string TERMS_OF_USE_IT = 	"http://www.kidsportal.example/it-it/terms";
		private const string TERMS_OF_USE_PT_BR = "http://www.kidsportal.example/pt-br/terms";
		private const string TERMS_OF_USE_RU = 	"http://www.kidsportal.example/ru-ru/terms";
		private const string TERMS_OF_USE_ZH = 	"http://www.kidsportal.example/en-us/terms";
		
		
		private const string PRIVACY_EN = 		"http://www.kidsportal.example/privacy-policy";
		private const string PRIVACY_DE = 		"http://www.kidsportal.example/de-de/privacy-policy";
		private const string PRIVACY_ES_MX = 	"http://www.kidsportal.example/es-es/privacy-policy";
		private const string PRIVACY_ES_ES = 	"http://www.kidsportal.example/es-es/privacy-policy";
		private const string PRIVACY_FR = 		"http://www.kidsportal.example/fr-fr/privacy-policy";
		private const string PRIVACY_JA = 		"http://www.kidsportal.example/ja-jp/privacy-policy";
		private const string PRIVACY_IT = 		"http://www.kidsportal.example/it-it/privacy-policy";
		private const string PRIVACY_PT_BR = 	"http://www.kidsportal.example/pt-br/privacy-policy";
		private const string PRIVACY_RU = 		"http://www.kidsportal.example/ru-ru/privacy-policy";
		private const string PRIVACY_ZH =		"http://www.kidsportal.example/privacy-policy";
		
		private const string CUSTOMER_SERVICE =	"mailto:support@kidsportal.example";
		
		private const string STORE_IOS =		"itms-apps://itunes.apple.com/us/app/APP_NAME/idAPP_ID?ls=1&mt=8";
		private const string STORE_ANDROID =	"market://play.google.com/store/apps/details?id=APP_PACKAGE_ID";

		#endregion

		#region Properties

		public string privacyPolicyLink
		{
			get
			{
				switch(LocalizationManager.Language)
				{
				case "de":		return PRIVACY_DE;
				case "en":		return PRIVACY_EN;
				case "es_MX":	return PRIVACY_ES_MX;
				case "es_ES":	return PRIVACY_ES_ES;
				case "fr":		return PRIVACY_FR;
				case "ja":		return PRIVACY_JA;
				case "it":		return PRIVACY_IT;
				case "pt_BR":	return PRIVACY_PT_BR;
				case "ru":		return PRIVACY_RU;
				case "zh":		return PRIVACY_ZH;
				default:		return PRIVACY_EN;
				}
			}
		}
		
		public string storeLink
		{
			get
			{
				#if UNITY_EDITOR
				return STORE_ANDROID;
				#elif UNITY_ANDROID
				return STORE_ANDROID;
				#elif UNITY_IPHONE
				return STORE_IOS;
				#else
				return STORE_ANDROID;
				#endif
			}
		}

		public string termsOfUseLink
		{
			get
			{
				switch(LocalizationManager.Language)
				{
				case "de":		return TERMS_OF_USE_DE;
				case "en":		return TERMS_OF_USE_EN;
				case "es_MX":	return TERMS_OF_USE_ES_MX;
				case "es_ES":	return TERMS_OF_USE_ES_ES;
				case "fr":		return TERMS_OF_USE_FR;
				case "ja":		return TERMS_OF_USE_JA;
				case "it":		return TERMS_OF_USE_IT;
				case "pt_BR":	return TERMS_OF_USE_PT_BR;
				case "ru":		return TERMS_OF_USE_RU;
				case "zh":		return TERMS_OF_USE_ZH;
				default:		return TERMS_OF_USE_EN;
				}
			}
		}
		
		public string customerServiceLink
		{
			get
			{
				return CUSTOMER_SERVICE;
			}
		}
		
		#endregion
	}
}
