/*
 * Empty abstract base for the event argument types, deriving from EventArgs.
 */
using System;

namespace TELLALIX.Mobile.Core.EventArguments
{
    public abstract class BaseEventArgs : EventArgs
    {

    }
}
