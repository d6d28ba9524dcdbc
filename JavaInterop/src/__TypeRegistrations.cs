/*
 * Maps Java class names in six Java packages to the managed types that wrap them, so the interop
 * runtime can find the right .NET type for a Java object. RegisterPackages gives the runtime two
 * arrays that line up by position: package paths, and one lookup delegate per package. Each
 * delegate builds its package's "javaName:managedName" table the first time it runs and keeps it
 * in a static field. It then passes that table and the requested Java name to Lookup, which turns
 * a matching managed name into a Type, or returns null. A table stays null until a name in its
 * package is requested.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using Java.Interop;


namespace Java.Interop {

	internal class __TypeRegistrations {

		/// <summary>
		/// Each field stays null until its package's lookup method first runs, and from then on
		/// holds that method's table for later calls.
		/// </summary>
		static string[] package_com_mixpanel_android_mappings;
		static string[] package_com_mixpanel_android_java_websocket_framing_mappings;
		static string[] package_com_mixpanel_android_mpmetrics_mappings;
		static string[] package_com_mixpanel_android_surveys_mappings;
		static string[] package_com_mixpanel_android_util_mappings;
		static string[] package_com_mixpanel_android_viewcrawler_mappings;

		/// <summary>
		/// Only silences a code-analysis complexity warning for this method and has no effect at
		/// run time.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static void RegisterPackages ()
		{
			// The two arrays pair up by index: the path at index i is resolved by the converter at
			// index i. For example, the fifth path, ".../util", goes with
			// lookup_com_mixpanel_android_util_package. A new package needs an entry at the same
			// position in both arrays.
			global::Java.Interop.TypeManager.RegisterPackages (
					new[]{
						"com/mixpanel/android",
						"com/mixpanel/android/java_websocket/framing",
						"com/mixpanel/android/mpmetrics",
						"com/mixpanel/android/surveys",
						"com/mixpanel/android/util",
						"com/mixpanel/android/viewcrawler",
					},
					new Converter<string, Type>[]{
						lookup_com_mixpanel_android_package,
						lookup_com_mixpanel_android_java_websocket_framing_package,
						lookup_com_mixpanel_android_mpmetrics_package,
						lookup_com_mixpanel_android_surveys_package,
						lookup_com_mixpanel_android_util_package,
						lookup_com_mixpanel_android_viewcrawler_package,
					}
			);
		}

		/// <summary>
		/// Shared by every per-package lookup method. It finds the Java name in the given table and
		/// resolves the managed type name recorded there.
		/// </summary>
		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string t = global::Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
			// Without this check, Type.GetType would receive null and throw ArgumentNullException
			// instead of reporting "no mapping".
			if (t == null)
				return null;
			// Type.GetType(string) returns null rather than throwing when it cannot find the name,
			// so a table hit whose managed name does not resolve also yields null.
			return global::System.Type.GetType (t);
		}

		/// <summary>
		/// klass is a slash-separated Java name, such as "com/mixpanel/android/BuildConfig", and is
		/// compared against the text before the colon in each entry.
		/// </summary>
		static global::System.Type lookup_com_mixpanel_android_package (string klass)
		{
			// The table is built on first use, so packages that are never queried never allocate
			// their arrays.
			if (package_com_mixpanel_android_mappings == null) {
				package_com_mixpanel_android_mappings = new string[]{
					"com/mixpanel/android/BuildConfig:Mixpanel.Android.BuildConfig",
				};
			}
			// Returns null for any name other than the single entry in this table.
			return Lookup (package_com_mixpanel_android_mappings, klass);
		}

		static global::System.Type lookup_com_mixpanel_android_java_websocket_framing_package (string klass)
		{
			if (package_com_mixpanel_android_java_websocket_framing_mappings == null) {
				// The nested Java class Framedata$Opcode maps to the flat managed name
				// FramedataOpcode. The text after the colon, not the Java nesting, decides which
				// managed type is looked up.
				package_com_mixpanel_android_java_websocket_framing_mappings = new string[]{
					"com/mixpanel/android/java_websocket/framing/Framedata$Opcode:Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode",
				};
			}
			// A null result means the name is not in this package's table, or the managed type
			// could not be resolved.
			return Lookup (package_com_mixpanel_android_java_websocket_framing_mappings, klass);
		}

		static global::System.Type lookup_com_mixpanel_android_mpmetrics_package (string klass)
		{
			if (package_com_mixpanel_android_mpmetrics_mappings == null) {
				// The largest table, with 19 entries. Java nested classes use '$', as in
				// GCMReceiver$NotificationData, and their managed names are written with '/'
				// between outer and inner type.
				package_com_mixpanel_android_mpmetrics_mappings = new string[]{
					"com/mixpanel/android/mpmetrics/GCMReceiver:Mixpanel.Android.MpMetrics.GCMReceiver",
					"com/mixpanel/android/mpmetrics/GCMReceiver$NotificationData:Mixpanel.Android.MpMetrics.GCMReceiver/NotificationData",
					"com/mixpanel/android/mpmetrics/InAppFragment:Mixpanel.Android.MpMetrics.InAppFragment",
					"com/mixpanel/android/mpmetrics/InAppFragment$SineBounceInterpolator:Mixpanel.Android.MpMetrics.InAppFragment/SineBounceInterpolator",
					"com/mixpanel/android/mpmetrics/InAppNotification:Mixpanel.Android.MpMetrics.InAppNotification",
					"com/mixpanel/android/mpmetrics/InAppNotification$Type:Mixpanel.Android.MpMetrics.InAppNotification/Type",
					"com/mixpanel/android/mpmetrics/InstallReferrerReceiver:Mixpanel.Android.MpMetrics.InstallReferrerReceiver",
					"com/mixpanel/android/mpmetrics/MixpanelAPI:Mixpanel.Android.MpMetrics.MixpanelAPI",
					"com/mixpanel/android/mpmetrics/MixpanelAPI$PeopleImpl:Mixpanel.Android.MpMetrics.MixpanelAPI/PeopleImpl",
					"com/mixpanel/android/mpmetrics/MixpanelAPI$SupportedUpdatesListener:Mixpanel.Android.MpMetrics.MixpanelAPI/SupportedUpdatesListener",
					"com/mixpanel/android/mpmetrics/MixpanelAPI$UnsupportedUpdatesFromMixpanel:Mixpanel.Android.MpMetrics.MixpanelAPI/UnsupportedUpdatesFromMixpanel",
					"com/mixpanel/android/mpmetrics/MixpanelAPI$UnsupportedUpdatesListener:Mixpanel.Android.MpMetrics.MixpanelAPI/UnsupportedUpdatesListener",
					"com/mixpanel/android/mpmetrics/MPConfig:Mixpanel.Android.MpMetrics.MPConfig",
					"com/mixpanel/android/mpmetrics/ResourceReader:Mixpanel.Android.MpMetrics.ResourceReader",
					"com/mixpanel/android/mpmetrics/ResourceReader$Drawables:Mixpanel.Android.MpMetrics.ResourceReader/Drawables",
					"com/mixpanel/android/mpmetrics/ResourceReader$Ids:Mixpanel.Android.MpMetrics.ResourceReader/Ids",
					"com/mixpanel/android/mpmetrics/Survey:Mixpanel.Android.MpMetrics.Survey",
					"com/mixpanel/android/mpmetrics/Survey$Question:Mixpanel.Android.MpMetrics.Survey/Question",
					"com/mixpanel/android/mpmetrics/Survey$QuestionType:Mixpanel.Android.MpMetrics.Survey/QuestionType",
				};
			}
			// Resolves through the same Lookup path as the other packages.
			return Lookup (package_com_mixpanel_android_mpmetrics_mappings, klass);
		}

		static global::System.Type lookup_com_mixpanel_android_surveys_package (string klass)
		{
			if (package_com_mixpanel_android_surveys_mappings == null) {
				// Ten entries. Nested types such as CardCarouselLayout$Direction follow the same
				// '$' to '/' pattern as the mpmetrics table.
				package_com_mixpanel_android_surveys_mappings = new string[]{
					"com/mixpanel/android/surveys/AlwaysSubmittableEditText:Mixpanel.Android.Surveys.AlwaysSubmittableEditText",
					"com/mixpanel/android/surveys/CardCarouselLayout:Mixpanel.Android.Surveys.CardCarouselLayout",
					"com/mixpanel/android/surveys/CardCarouselLayout$Direction:Mixpanel.Android.Surveys.CardCarouselLayout/Direction",
					"com/mixpanel/android/surveys/CardCarouselLayout$QuestionCard:Mixpanel.Android.Surveys.CardCarouselLayout/QuestionCard",
					"com/mixpanel/android/surveys/CardCarouselLayout$UnrecognizedAnswerTypeException:Mixpanel.Android.Surveys.CardCarouselLayout/UnrecognizedAnswerTypeException",
					"com/mixpanel/android/surveys/FadeOnPressButton:Mixpanel.Android.Surveys.FadeOnPressButton",
					"com/mixpanel/android/surveys/FadingImageView:Mixpanel.Android.Surveys.FadingImageView",
					"com/mixpanel/android/surveys/MiniCircleImageView:Mixpanel.Android.Surveys.MiniCircleImageView",
					"com/mixpanel/android/surveys/SurveyChoiceView:Mixpanel.Android.Surveys.SurveyChoiceView",
					"com/mixpanel/android/surveys/SurveyChoiceView$SetCheckAnimation:Mixpanel.Android.Surveys.SurveyChoiceView/SetCheckAnimation",
				};
			}
			// Names outside this table, including other surveys classes, give null.
			return Lookup (package_com_mixpanel_android_surveys_mappings, klass);
		}

		static global::System.Type lookup_com_mixpanel_android_util_package (string klass)
		{
			if (package_com_mixpanel_android_util_mappings == null) {
				// Nine entries. RemoteService$ServiceUnavailableException maps to the flat managed
				// name RemoteServiceServiceUnavailableException, and RemoteService itself has no
				// entry here.
				package_com_mixpanel_android_util_mappings = new string[]{
					"com/mixpanel/android/util/ActivityImageUtils:Mixpanel.Android.Util.ActivityImageUtils",
					"com/mixpanel/android/util/Base64Coder:Mixpanel.Android.Util.Base64Coder",
					"com/mixpanel/android/util/HttpService:Mixpanel.Android.Util.HttpService",
					"com/mixpanel/android/util/ImageStore:Mixpanel.Android.Util.ImageStore",
					"com/mixpanel/android/util/ImageStore$CantGetImageException:Mixpanel.Android.Util.ImageStore/CantGetImageException",
					"com/mixpanel/android/util/JSONUtils:Mixpanel.Android.Util.JSONUtils",
					"com/mixpanel/android/util/RemoteService$ServiceUnavailableException:Mixpanel.Android.Util.RemoteServiceServiceUnavailableException",
					"com/mixpanel/android/util/StackBlurManager:Mixpanel.Android.Util.StackBlurManager",
					"com/mixpanel/android/util/StringUtils:Mixpanel.Android.Util.StringUtils",
				};
			}
			// The returned Type comes from the managed name after the colon of the matching entry.
			return Lookup (package_com_mixpanel_android_util_mappings, klass);
		}

		static global::System.Type lookup_com_mixpanel_android_viewcrawler_package (string klass)
		{
			if (package_com_mixpanel_android_viewcrawler_mappings == null) {
				// Seven entries: ViewCrawler and six of its nested classes, each written with '/'
				// on the managed side.
				package_com_mixpanel_android_viewcrawler_mappings = new string[]{
					"com/mixpanel/android/viewcrawler/ViewCrawler:Mixpanel.Android.ViewCrawler.ViewCrawler",
					"com/mixpanel/android/viewcrawler/ViewCrawler$Editor:Mixpanel.Android.ViewCrawler.ViewCrawler/Editor",
					"com/mixpanel/android/viewcrawler/ViewCrawler$EmulatorConnector:Mixpanel.Android.ViewCrawler.ViewCrawler/EmulatorConnector",
					"com/mixpanel/android/viewcrawler/ViewCrawler$LifecycleCallbacks:Mixpanel.Android.ViewCrawler.ViewCrawler/LifecycleCallbacks",
					"com/mixpanel/android/viewcrawler/ViewCrawler$VariantChange:Mixpanel.Android.ViewCrawler.ViewCrawler/VariantChange",
					"com/mixpanel/android/viewcrawler/ViewCrawler$VariantTweak:Mixpanel.Android.ViewCrawler.ViewCrawler/VariantTweak",
					"com/mixpanel/android/viewcrawler/ViewCrawler$ViewCrawlerHandler:Mixpanel.Android.ViewCrawler.ViewCrawler/ViewCrawlerHandler",
				};
			}
			// Like the other lookups, it returns null when the Java name is not in this package's
			// table.
			return Lookup (package_com_mixpanel_android_viewcrawler_mappings, klass);
		}
	}
}
