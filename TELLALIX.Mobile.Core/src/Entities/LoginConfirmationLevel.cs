namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// Levels of the header and signature checks of a log before it is confirmed (<see cref="DTO.ReadytoConfirmLog"/>).
    /// </summary>
    public static class LoginConfirmationLevel
    {
        /// <summary>
        /// The header or the signature is missing.
        /// </summary>
        public const int Undefined = 0;

        /// <summary>
        /// The header or the signature exists.
        /// </summary>
        public const int Defined = 1;
    }
}
