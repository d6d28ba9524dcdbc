/*
 * Generic REST client base for one kind of entity. Subclasses name the entity type and convert
 * between entity objects and the response wrappers. This class builds the query parameters, sends
 * the logged-in user's token with every request, and turns a null response into an empty list or a
 * null item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public abstract class EntityServiceBase<T, TIndexResponse, TWrapperResponse> : ServiceBase, IEntityContract<T> where T : EntityDto where TIndexResponse : class where TWrapperResponse : class
	{
		/// <summary>
		/// Every request reads the token from LoggedUser.User at call time, so a user must be
		/// signed in before any method here runs.
		/// </summary>
		protected readonly ILoggedUser LoggedUser;

		protected abstract EntityTypes EntityType { get; }

		protected EntityServiceBase(IRestApi restApi, ILoggedUser loggedUser) : base(restApi)
		{
			LoggedUser = loggedUser;
		}

		protected abstract IList<T> GetList(TIndexResponse indexResponse);

		public virtual IList<T> Index(DateTime? since = null)
		{
			var parameters = new Dictionary<string, string>();
			if (since.HasValue)
			{
				// "O" is the round-trip ISO 8601 format, which keeps fractional seconds and
				// time-zone information.
				parameters.Add("since", since.Value.ToString("O"));
			}
			var response = Get<TIndexResponse>(EntityType, Actions.Index, LoggedUser.User.Token, parameters);
			// A null response becomes an empty list, so callers can iterate the result without a
			// null check.
			return response != null ? GetList(response) : new List<T>();
		}

		/// <summary>
		/// Each bound is sent only when it has a value; with all three null the request matches
		/// Index with no date.
		/// </summary>
		protected IList<T> IndexBetween(DateTime? beginDate, DateTime? endDate, DateTime? since)
		{
			var parameters = new Dictionary<string, string>();
			if (beginDate.HasValue)
			{
				parameters.Add("begin", beginDate.Value.ToString("O"));
			}
			if (endDate.HasValue)
			{
				parameters.Add("end", endDate.Value.ToString("O"));
			}
			if (since.HasValue)
			{
				parameters.Add("since", since.Value.ToString("O"));
			}
			var response = Get<TIndexResponse>(EntityType, Actions.Index, LoggedUser.User.Token, parameters);
			return response != null ? GetList(response) : new List<T>();
		}

		protected abstract T GetItem(TWrapperResponse response);

		protected abstract TWrapperResponse WrapObject(T item);

		public virtual T Create(T item)
		{
			var response = Post<TWrapperResponse>(EntityType, Actions.Create, WrapObject(item), LoggedUser.User.Token);
			// T is constrained to EntityDto, a class, so default(T) is null here and callers must
			// check for it.
			return response != null ? GetItem(response) : default(T);
		}

		public T Get(int id)
		{
			var response = Get<TWrapperResponse>(EntityType, Actions.Get, LoggedUser.User.Token, null, id);
			return response != null ? GetItem(response) : default(T);
		}

		public bool Delete(int id)
		{
			return Delete(EntityType, Actions.Delete, LoggedUser.User.Token, id);
		}

		public T Update(T item)
		{
			// The item's Id is passed along with the wrapped body, so item must not be null.
			var response = Put<TWrapperResponse>(EntityType, Actions.Update, WrapObject(item), LoggedUser.User.Token, item.Id);
			return response != null ? GetItem(response) : default(T);
		}

		public IList<int> DeletedSince(DateTime? since)
		{
			var parameters = new Dictionary<string, string>();
			if (since.HasValue)
			{
				parameters.Add("since", since.Value.ToString("O"));
			}
			var response = Get<IdsWrapper>(EntityType, Actions.GetDeleted, LoggedUser.User.Token, parameters);
			// A null response gives an empty list of deleted ids instead of null.
			return response != null ? response.Ids.ToList() : new List<int>();
		}
	}
}
