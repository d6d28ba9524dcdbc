/*
 * Exception with no members of its own, told apart only by its type.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class InvalidPasswordException : Exception
    {
    }
}
