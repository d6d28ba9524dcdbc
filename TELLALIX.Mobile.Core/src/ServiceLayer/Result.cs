using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.ServiceLayer
{
    /// <summary>
    /// Class Result used to return just failure or success
    /// </summary>
    public class Result
    {
        public const string NotFound = "Not Found";
        public const string ValidationFail = "Invalid Object";
        public const string Forbidden = "Forbidden";
        public const string InternalError = "Internal Error";

        private readonly List<ValidationMessage> _errors = new List<ValidationMessage>();
 
        /// <summary>
        /// Gets the is success.
        /// </summary>
        public bool IsSuccess { get; private set; }
 
        /// <summary>
        /// Initializes a new instance of the <see cref="Result"/> class.
        /// </summary>
        /// <param name="isSuccess">if set to <c>true</c> [is success].</param>
        /// <param name="message">The message.</param>
        protected Result(bool isSuccess, ValidationMessage message = null)
        {
            IsSuccess = isSuccess;
            if (message != null)
            {
                AddError(message);
            }
        }
 
        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors
        {
            get { return _errors.Count > 0; }
        }
 
        /// <summary>
        /// Adds the error.
        /// </summary>
        /// <param name="error">The error.</param>
        public void AddError(ValidationMessage error)
        {
            _errors.Add(error);
        }
 
        /// <summary>
        /// Gets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public IEnumerable<ValidationMessage> Errors
        {
            get
            {
                return _errors.ToArray();
            }
        }
 
        /// <summary>
        /// Creates the failure.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static Result Fail(string message)
        {
            return new Result(false, new ValidationMessage(string.Empty, message));
        }
 
        /// <summary>
        /// Creates the failure.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static Result Fail(ValidationMessage message)
        {
            return new Result(false, message);
        }
 
        /// <summary>
        /// Creates a success.
        /// </summary>
        /// <returns></returns>
        public static Result Ok()
        {
            return new Result(true);
        }
    }
}
