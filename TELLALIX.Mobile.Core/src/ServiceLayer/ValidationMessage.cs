namespace TELLALIX.Mobile.Core.ServiceLayer
{
    /// <summary>
    /// Represents a class containing a validation message.
    /// </summary>
    public class ValidationMessage
    {
        public string FieldName { get; private set; }
        public string Message { get; private set; }

        public ValidationMessage(string fieldName, string message)
        {
            FieldName = fieldName;
            Message = message;
        }
    }
}
