/*
 * Serializes and deserializes JSON text for the framework's JSON converter and text serializer
 * interfaces. It uses one Json.NET serializer with default settings, which is created in the
 * constructor and reused by every call.
 */
using System.IO;
using System.Text;
using TELLALIX.Mobile.Core.Utility.Configuration;
using Cirrious.CrossCore.Platform;
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class MvxJsonConverter : IMvxJsonConverter, IMvxTextSerializer
    {
        private readonly JsonSerializer _jsonSerializer;

        public MvxJsonConverter()
        {
            _jsonSerializer = new JsonSerializer();
        }

        public T DeserializeObject<T>(string inputText)
        {
            // The generic overload reads through a JsonTextReader, while the type-based overload
            // below hands the StringReader straight to the serializer.
            using (var reader = new StringReader(inputText))
            using (var jsonReader = new JsonTextReader(reader))
            {
                var result = _jsonSerializer.Deserialize<T>(jsonReader);
                return result;
             }
        }

        public object DeserializeObject(System.Type type, string inputText)
        {
            using (var reader = new StringReader(inputText))
            {
                var result = _jsonSerializer.Deserialize(reader, type);
                return result;
            }
        }

        public string SerializeObject(object toSerialise)
        {
            // Output is collected in a StringBuilder, and the writer is disposed before the text
            // is read back.
            var stringBuilder = new StringBuilder();
            using (var writer = new StringWriter(stringBuilder))
                _jsonSerializer.Serialize(writer, toSerialise);

            return stringBuilder.ToString();
        }
    }
}
