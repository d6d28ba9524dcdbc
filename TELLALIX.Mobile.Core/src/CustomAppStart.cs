/*
 * Chooses the first screen: MainViewModel when ISecurity reports a logged user, otherwise
 * AuthenticationViewModel. The outcome of the check is logged and the hint is ignored. Any
 * exception is logged and then rethrown to the caller.
 */
using System;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core
{
	public class CustomAppStart
		: MvxNavigatingObject
		, IMvxAppStart
	{
		public CustomAppStart(ISecurity security)
		{
			_security = security;
		}

		#region Implementation of IMvxAppStart

		public void Start(object hint = null)
        {
		    try
		    {
                var hasLoggedUser = _security.IsLogged;
                LogExtensions.Message($"Has logged user: {hasLoggedUser}", "belrania.belrania");
		        if (hasLoggedUser)
		        {
		            ShowViewModel<MainViewModel>();
		            // Returning here keeps the authentication screen from also being shown.
		            return;
		        }
                ShowViewModel<AuthenticationViewModel>();
		    }
            catch(Exception exception)
		    {
		        exception.Log();
		        throw;
		    }
        }
		#endregion

    private readonly ISecurity _security;
	}
}
