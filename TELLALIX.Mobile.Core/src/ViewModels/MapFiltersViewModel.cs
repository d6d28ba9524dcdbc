/*
 * Builds the filter list from IAtlas.AvailableFilters as a "Places" group and then a "Features"
 * group. Each group is sorted by name and headed by a divider row. The rows are wrapped as
 * MapFilterViewModel. Apply writes the active rows back to IAtlas.ActiveFilters and closes. Clear
 * turns every row off without closing.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using System.Collections.ObjectModel;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Utility.Extensions;
using System.Linq;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public class MapFiltersViewModel : BaseViewModel
	{
		private readonly IAtlas _atlas;
		private readonly System.Windows.Input.ICommand _applyFiltersCommand;
		private readonly System.Windows.Input.ICommand _clearAllFiltersCommand;
		/// <summary>
		/// Replaced whole by LoadFilters. The other commands only read it or change its items.
		/// </summary>
		private ObservableCollection<MapFilterViewModel> _allFilters = new ObservableCollection<MapFilterViewModel>();
		private readonly TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific.IAtlasLocationImageFactory _imageFactory;

		public MapFiltersViewModel (IAtlas atlas, TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific.IAtlasLocationImageFactory imageFactory)
		{
			_atlas = atlas;
			_imageFactory = imageFactory;
			_applyFiltersCommand = new MvxCommand(DoApplyFiltersCommand);
			_clearAllFiltersCommand = new MvxCommand(DoClearAllFiltersCommand);
		}

		public ObservableCollection<MapFilterViewModel> AllFilters
		{
			get { return _allFilters; }
			set
			{
				_allFilters = value;
				RaisePropertyChanged(() => AllFilters);
			}
		}

		public System.Windows.Input.ICommand ApplyFiltersCommand
		{
			get { return _applyFiltersCommand; }
		}

		public System.Windows.Input.ICommand ClearAllFiltersCommand
		{
			get { return _clearAllFiltersCommand; }
		}

		public void Init()
		{
			try
			{
				LoadFilters();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void LoadFilters()
		{
			// Copies the filters into a list, so clearing and refilling it below does not touch
			// the IAtlas source.
			var filters = _atlas.AvailableFilters.ToList();
			// Tags are matched exactly. Filters with any tag other than "Features" or "Places" are
			// dropped from the screen.
			var features = filters.Where(f => f.Tag == "Features").OrderBy(f => f.Name).ToList();
			var places = filters.Where(f => f.Tag == "Places").OrderBy(f => f.Name).ToList();
			// Divider rows use the tag "Divider" and are put at index 0 of each group, so they
			// come before the sorted names.
			var placesDivider = new MapSearchFilter { Name = "Places", Tag = "Divider" };
			places.Insert(0, placesDivider);
			var featureDivider = new MapSearchFilter { Name = "Features", Tag = "Divider" };
			features.Insert(0, featureDivider);
			filters.Clear();
			// Places come first, then features, so with places A, B and feature C the order is
			// Places divider, A, B, Features divider, C.
			filters.AddRange(places);
			filters.AddRange(features);
			var allFilters = filters.Select(f => new MapFilterViewModel(f, _imageFactory));
			// Assigns the field directly, not the AllFilters setter, so no property change is
			// raised here.
			_allFilters = new ObservableCollection<MapFilterViewModel>(allFilters);
		}

		private void DoApplyFiltersCommand()
		{
			try
			{
				// Only rows whose IsActive is true are kept, and their MapSearchFilter values are
				// written as the new active set.
				_atlas.ActiveFilters = _allFilters.Where(f => f.IsActive).Select(f => f.MapSearchFilter).ToArray();
				CloseCommand.Execute(null);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void DoClearAllFiltersCommand()
		{
			try
			{
				foreach (var filter in _allFilters)
				{
					filter.IsActive = false;
				}
				// The collection object is the same, but its change is raised so bound views read
				// each row again.
				RaisePropertyChanged(() => AllFilters);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
	}
}
