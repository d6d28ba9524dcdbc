// Stand-in for the Android app's side menu (ISettingsMenuService): writes each time the menu opens or closes.
namespace Stubs.Platform
{
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class SettingsMenuService : ISettingsMenuService
    {
        private readonly TextWriter _output;

        /// <param name="output">Where the menu changes are written.</param>
        public SettingsMenuService(TextWriter output)
        {
            _output = output;
        }

        public void MenuShow()
        {
            _output.WriteLine("[menu] shown");
        }

        public void MenuHide()
        {
            _output.WriteLine("[menu] hidden");
        }
    }
}
