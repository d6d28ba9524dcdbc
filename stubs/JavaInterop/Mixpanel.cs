// Stand-in for the Mixpanel Android binding library's types, which are not rebuilt: placeholders with
// the names its type registration (JavaInterop/src/__TypeRegistrations.cs) maps Java classes to.
namespace Mixpanel.Android {

	public class BuildConfig { }
}

namespace Com.Mixpanel.Android.Java_websocket.Framing {

	public class FramedataOpcode { }
}

namespace Mixpanel.Android.MpMetrics {

	public class GCMReceiver {
		public class NotificationData { }
	}

	public class InAppFragment {
		public class SineBounceInterpolator { }
	}

	public class InAppNotification {
		public class Type { }
	}

	public class InstallReferrerReceiver { }

	/// <summary>
	/// Empty apart from its nested names. The binding's MixpanelAPI carries the tracking calls,
	/// such as GetInstance and Track, and none of them exist here.
	/// </summary>
	public class MixpanelAPI {
		public class PeopleImpl { }
		public class SupportedUpdatesListener { }
		public class UnsupportedUpdatesFromMixpanel { }
		public class UnsupportedUpdatesListener { }
	}

	public class MPConfig { }

	public class ResourceReader {
		public class Drawables { }
		public class Ids { }
	}

	public class Survey {
		public class Question { }
		public class QuestionType { }
	}
}

namespace Mixpanel.Android.Surveys {

	public class AlwaysSubmittableEditText { }

	public class CardCarouselLayout {
		public class Direction { }
		public class QuestionCard { }
		public class UnrecognizedAnswerTypeException { }
	}

	public class FadeOnPressButton { }

	public class FadingImageView { }

	public class MiniCircleImageView { }

	public class SurveyChoiceView {
		public class SetCheckAnimation { }
	}
}

namespace Mixpanel.Android.Util {

	public class ActivityImageUtils { }

	public class Base64Coder { }

	public class HttpService { }

	public class ImageStore {
		public class CantGetImageException { }
	}

	public class JSONUtils { }

	public class RemoteServiceServiceUnavailableException { }

	public class StackBlurManager { }

	public class StringUtils { }
}

namespace Mixpanel.Android.ViewCrawler {

	public class ViewCrawler {
		public class Editor { }
		public class EmulatorConnector { }
		public class LifecycleCallbacks { }
		public class VariantChange { }
		public class VariantTweak { }
		public class ViewCrawlerHandler { }
	}
}
