/*
 * Opens an image by path; PerformAction holds a settable string callback.
 */
using System;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public interface IOpenImageAdapter
    {
        void OpenImage(string path);
        Action<string> PerformAction { get; set; }
    }
}
