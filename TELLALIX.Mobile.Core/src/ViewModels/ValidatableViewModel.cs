/*
 * Collects validation errors per property name in an observable dictionary. DoValidation clears
 * them, runs the TrimStrings hook, runs the subclass Validate, which adds errors through
 * UpdateError, then raises change notifications for Errors and IsValid. DoValidatableAction runs
 * its action only when that pass leaves no errors.
 */
using System;
using TELLALIX.Mobile.Core.ViewModels.Helpers;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.ViewModels
{
	public abstract class ValidatableViewModel : BaseViewModel
	{
		private readonly ObservableDictionary<string, string> _errors =
			new ObservableDictionary<string, string>();

		public ObservableDictionary<string, string> Errors
		{
			get { return _errors; }
		}

		public bool IsValid
		{
			get { return _errors.Count == 0; }
		}

		protected abstract void Validate();

		/// <summary>
		/// An exception is logged and counts as invalid, and Errors may then be partly filled.
		/// </summary>
		protected bool DoValidation()
		{
			try
			{
				_errors.Clear();
				TrimStrings();
				Validate();
				RaisePropertyChanged(() => Errors);
				RaisePropertyChanged(() => IsValid);
				return IsValid;
			}
			catch (Exception ex)
			{
				ex.Log();
				return false;
			}
		}

		protected void UpdateError(bool isInError, string propertyName, string errorMessage)
		{
			if (!isInError) { return; }
			UpdateError(propertyName, errorMessage);
		}

		/// <summary>
		/// A second message for the same property is appended on a new line. For example,
		/// "Required" then "Too long" gives "Required\nToo long".
		/// </summary>
		protected void UpdateError(string propertyName, string errorMessage)
		{
			if (!_errors.ContainsKey(propertyName))
			{
				_errors[propertyName] = errorMessage;
				return;
			}
			string oldErrorMessage = _errors[propertyName];
			_errors[propertyName] = $"{oldErrorMessage}\n{errorMessage}";
		}

		protected void DoValidatableAction(Action action)
		{
			try
			{
				if (!DoValidation())
				{ return; }
				action();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		protected virtual void TrimStrings()
		{ }
	}
}
