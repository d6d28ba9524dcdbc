namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Navigation values of a screen opened on one location: named as its Init parameter.
    /// </summary>
    public class InitArgs<T>
    {
        public InitArgs(T locationId)
        {
            this.locationId = locationId;
        }

        public T locationId { get; private set; }
    }
}
