using System;

namespace QuavaNor.Common
{
    /// <summary>
    /// Delegate for the error event.
    /// </summary>
    /// <param name="sender">object sender.</param>
    /// <param name="args">The ErrorArgs for a specific error.</param>
    public delegate void ErrorEventHandler(object sender, ErrorArgs args);
}
