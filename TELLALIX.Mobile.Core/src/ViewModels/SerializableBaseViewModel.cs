using Cirrious.CrossCore.Platform;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Screen that hands objects on to other screens as JSON navigation values.
    /// </summary>
    public abstract class SerializableBaseViewModel : BaseViewModel
    {
        private readonly IMvxJsonConverter _jsonConverter;

        protected SerializableBaseViewModel(IMvxJsonConverter jsonConverter)
        {
            _jsonConverter = jsonConverter;
        }

        protected string SerializeToJson(object value)
        {
            return _jsonConverter.SerializeObject(value);
        }

        protected T DeserializeFromJson<T>(string json)
        {
            return _jsonConverter.DeserializeObject<T>(json);
        }
    }
}
