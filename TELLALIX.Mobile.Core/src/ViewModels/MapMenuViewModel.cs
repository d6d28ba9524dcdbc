/*
 * Map menu screen view model that adds nothing to BaseViewModel.
 */
namespace TELLALIX.Mobile.Core.ViewModels
{
    public class MapMenuViewModel : BaseViewModel
    {
        public MapMenuViewModel()
        {
        }
    }
}
