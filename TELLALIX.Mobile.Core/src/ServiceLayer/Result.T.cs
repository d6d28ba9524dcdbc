 
namespace TELLALIX.Mobile.Core.ServiceLayer
{
    /// <summary>
    /// Class Result which returns an object with success or failure
    /// </summary>
    public class Result<T> : Result
    {
        /// <summary>
        /// Gets the entity.
        /// </summary>
        public T Entity { get; private set; }
 
        /// <summary>
        /// Initializes a new instance of the <see cref="Result"/> class.
        /// </summary>
        /// <param name="isSuccess">if set to <c>true</c> [is success].</param>
        protected Result(bool isSuccess)
            : base(isSuccess)
        { }
 
        protected Result(bool isSuccess, string message)
            : base(isSuccess, new ValidationMessage(string.Empty, message))
        { }

        protected Result(bool isSuccess, ValidationMessage message)
            : base(isSuccess, message)
        { }
 
        /// <summary>
        /// Initializes a new instance of the <see cref="Result"/> class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        protected Result(T entity)
            : base(true)
        {
            Entity = entity;
        }

        /// <summary>
        /// Creates the success.
        /// </summary>
        /// <param name="payload">The payload.</param>
        /// <returns>result for success operation</returns>
        public static Result<T> Ok(T payload)
        {
            return new Result<T>(payload);
        }

        /// <summary>
        /// Creates the failure.
        /// </summary>
        /// <param name="message">failure message</param>
        /// <returns>A result for failed operation</returns>
        public static new Result<T> Fail(string message)
        {
            return new Result<T>(false, message);
        }
 
        /// <summary>
        /// Creates the failure.
        /// </summary>
        /// <param name="message">failure message</param>
        /// <returns>A result for failed operation</returns>
        public static new Result<T> Fail(ValidationMessage message)
        {
            return new Result<T>(false, message);
        }
    }
}
