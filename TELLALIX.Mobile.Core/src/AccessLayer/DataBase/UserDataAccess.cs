/*
 * Data access for User rows; SelectAll returns every user ordered by FirstName through the base
 * class's SelectAllOrdered, not by creation time.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.AccessLayer.DataBase {
    public class UserDataAccess : DataAccessBase<User>, IUserDataAccess {
        public UserDataAccess(ISQLiteConnectionFactory factory) : base(factory) {}

        public override IEnumerable<User> SelectAll() {
            var users = SelectAllOrdered(x => x.FirstName);
            return users;
        }
    }
}
