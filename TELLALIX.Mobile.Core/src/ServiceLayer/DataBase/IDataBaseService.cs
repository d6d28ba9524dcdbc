namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    /// <summary>
    /// Marks the services that work on the local data base.
    /// </summary>
    public interface IDataBaseService
    {
    }
}
