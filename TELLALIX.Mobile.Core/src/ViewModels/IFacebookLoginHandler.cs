/*
 * View model contract for Facebook login: its data, a command to run it, and a settable validation
 * summary.
 */
using System.Windows.Input;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public interface IFacebookLoginHandler
    {
        FacebookData FacebookData { get; set; }

        ICommand FacebookAuthenticationCommand { get; }

        string ValidationSummary { get; set; }
    }
}
