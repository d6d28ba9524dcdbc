/*
 * Wraps one MapSearchFilter as a bindable map filter entry. The constructor derives a display name
 * and an icon name once, from the filter's AtlasPlaceFilter when there is one, and uses the image
 * factory only to ask whether the place image has a drawable. IsActive is not copied. It reads and
 * writes the wrapped MapSearchFilter directly, so anything else holding the same filter object
 * sees the toggle. ToggleIsActiveCommand flips that flag through the setter so a change notice is
 * raised.
 */
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class MapFilterViewModel : MvxNotifyPropertyChanged
    {
        private readonly MapSearchFilter _mapSearchFilter;
        private readonly ICommand _toggleIsActiveCommand;
        private readonly IAtlasLocationImageFactory _imageFactory;

        private string _name = string.Empty;
        /// <summary>
        /// Default icon; it stays in place when the filter has no AtlasPlaceFilter, because
        /// InitProperties only sets IconName in that branch.
        /// </summary>
        private string _iconName = "hotel";

        public MapFilterViewModel(MapSearchFilter mapSearchFilter, IAtlasLocationImageFactory imageFactory)
        {
            // parameter checks
            mapSearchFilter.ThrowIfNull("mapSearchFilter");

            // set properties
            _mapSearchFilter = mapSearchFilter;
            _imageFactory = imageFactory;

            // set commands
            _toggleIsActiveCommand = new MvxCommand(DoToggleIsActive);

            // Runs after _imageFactory is assigned, because InitProperties calls the factory.
            InitProperties(_mapSearchFilter);
        }

        public ICommand ToggleIsActiveCommand { get { return _toggleIsActiveCommand; } }

        public MapSearchFilter MapSearchFilter { get { return _mapSearchFilter; } }

        public string Name { get { return _name; } }

        public string Tag { get { return _mapSearchFilter.Tag; } }

        public string IconName
        {
            get { return _iconName; }
            set
            {
                _iconName = value;
                RaisePropertyChanged(() => IconName);
                RaisePropertyChanged(() => IsActive);
            }
        }

        public bool HasIcon
        {
            get
            {
                // The default "hotel" makes this true unless InitProperties sets IconName to an
                // empty or whitespace type.
                return !string.IsNullOrWhiteSpace(IconName);
            }
        }

        public bool IsActive
        {
            get { return _mapSearchFilter.IsActive; }
            set
            {
                _mapSearchFilter.IsActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        private void DoToggleIsActive()
        {
            // Goes through the setter so the flag reaches the wrapped filter and the change notice
            // fires.
            IsActive = !IsActive;
        }

        private void InitProperties(MapSearchFilter mapSearchFilter)
        {
            AtlasPlaceFilter atlasPlaceFilter = mapSearchFilter.AtlasPlaceFilter;
            if (atlasPlaceFilter != null)
            {
                var image = atlasPlaceFilter.Image;
                var type = atlasPlaceFilter.Type;

                // image
                var drawableId = _imageFactory.ProduceDrawableIdByAtlasLocationType(image);
                // A drawable id of -1 is taken as no matching drawable, so the icon falls back to
                // the place type.
                if (drawableId != -1)
                {
                    IconName = image;
                }
                else
                {
                    // icon image
                    IconName = type;

                    // The image "Goodyear" overrides the type as the icon, even though the factory
                    // found no drawable for it.
                    if (atlasPlaceFilter.Image == "Goodyear")
                    {
                        IconName = "Goodyear";
                    }
                }

                var isImageEmpty = string.IsNullOrEmpty(image);
                var isTypeEmpty = string.IsNullOrEmpty(type);

                // With type "Parking" and image "Lot" the name is "Parking - Lot". With only one
                // of them set, the name is that one value. With both empty or null, the name is an
                // empty string.
                if (!isImageEmpty && !isTypeEmpty)
                {
                    _name = string.Format("{0} - {1}", type, image);
                }
                else if (isImageEmpty && !isTypeEmpty)
                {
                    _name = type;
                }
                else if (!isImageEmpty)
                {
                    _name = image;
                }
                else
                {
                    _name = string.Empty;
                }
            }
            else
            {
                // Without a place filter the filter's own Name is shown and the icon stays
                // "hotel".
                _name = mapSearchFilter.Name;
            }
        }
    }
}
