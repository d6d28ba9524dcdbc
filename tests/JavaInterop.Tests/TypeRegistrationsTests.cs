/*
 * Checks that once the Java packages are registered, Java class names in slash form map to the
 * managed types of the Mixpanel Android binding, and that unknown names map to none.
 */
using Java.Interop;
using Xunit;

namespace JavaInterop.Tests
{
    public class TypeRegistrationsTests
    {
        [Fact]
        public void RegisteredPackagesMapJavaClassesToBindingTypes()
        {
            // Must come first, because the lookups below find only what this call registers.
            __TypeRegistrations.RegisterPackages();

            Assert.Equal(typeof(Mixpanel.Android.BuildConfig), TypeManager.GetJavaToManagedType("com/mixpanel/android/BuildConfig"));
            // Nested Java classes use a dollar sign between outer and inner name; the managed type
            // is flattened here but nested for QuestionCard and Editor below.
            Assert.Equal(typeof(Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode), TypeManager.GetJavaToManagedType("com/mixpanel/android/java_websocket/framing/Framedata$Opcode"));
            Assert.Equal(typeof(Mixpanel.Android.MpMetrics.MPConfig), TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MPConfig"));
            Assert.Equal(typeof(Mixpanel.Android.Surveys.CardCarouselLayout.QuestionCard), TypeManager.GetJavaToManagedType("com/mixpanel/android/surveys/CardCarouselLayout$QuestionCard"));
            Assert.Equal(typeof(Mixpanel.Android.Util.StringUtils), TypeManager.GetJavaToManagedType("com/mixpanel/android/util/StringUtils"));
            Assert.Equal(typeof(Mixpanel.Android.ViewCrawler.ViewCrawler.Editor), TypeManager.GetJavaToManagedType("com/mixpanel/android/viewcrawler/ViewCrawler$Editor"));

            // An unknown class gives null, whether it sits in a registered package or outside all
            // of them.
            Assert.Null(TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/Unknown"));
            Assert.Null(TypeManager.GetJavaToManagedType("com/example/Unknown"));
        }
    }
}
