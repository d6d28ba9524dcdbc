/*
 * Stamps audit fields with the logged user's Id and the current UTC time. SetCreated stamps only
 * once and skips objects whose CreatedBy is already 0 or more, while SetModified overwrites the
 * fields on each call.
 */
using System;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase
{
	public static class DbExtensions
	{
		private static ILoggedUser LoggedUser
		{
			get { return ContainerExtensions.Resolve<ILoggedUser>(); }
		}

		public static void SetCreated(this ICreated cretable)
		{
			if (cretable == null)
			{
				return;
			}

			if (cretable.CreatedBy > -1)
			{
				return;
			}

			var user = LoggedUser.User;
			cretable.CreatedBy = user.Id;
			cretable.Created = DateTime.UtcNow;
		}

		public static void SetModified(this IModified modifiable)
		{
			if (modifiable == null)
			{
				return;
			}

			var user = LoggedUser.User;
			modifiable.ModifiedBy = user.Id;
			modifiable.Modified = DateTime.UtcNow;
		}
	}
}
