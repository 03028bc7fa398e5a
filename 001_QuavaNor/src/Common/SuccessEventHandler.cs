using System;

namespace QuavaNor.Common
{
    /// <summary>
    /// Delegate for the success event.
    /// </summary>
    /// <param name="sender">object sender.</param>
    /// <param name="args">The success args for the event.</param>
    public delegate void SuccessEventHandler(object sender, SuccessArgs args);
}
