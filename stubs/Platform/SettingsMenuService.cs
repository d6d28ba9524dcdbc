// Stand-in for the Android app's side menu (ISettingsMenuService): writes each time the menu opens or closes, and
// hands the opening and closing on to the screen (the host's presenter).
namespace Stubs.Platform
{
    using System;
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class SettingsMenuService : ISettingsMenuService
    {
        private readonly TextWriter _output;
        private readonly Action _show;
        private readonly Action _hide;

        /// <param name="output">Where the menu changes are written.</param>
        /// <param name="show">Opens the menu on the screen.</param>
        /// <param name="hide">Closes the menu on the screen.</param>
        public SettingsMenuService(TextWriter output, Action show, Action hide)
        {
            _output = output;
            _show = show;
            _hide = hide;
        }

        public void MenuShow()
        {
            _output.WriteLine("[menu] shown");
            _show();
        }

        public void MenuHide()
        {
            _output.WriteLine("[menu] hidden");
            _hide();
        }
    }
}
