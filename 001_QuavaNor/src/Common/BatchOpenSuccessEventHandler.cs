using System;

namespace QuavaNor.Common
{
    /// <summary>
    /// Delegate for the batch opened event.
    /// </summary>
    /// <param name="sender">object sender.</param>
    /// <param name="args">The OpenBatchSuccessArgs for the even.</param>
    public delegate void BatchOpenSuccessEventHandler(
        object sender,
        BatchOpenSuccessArgs args);
}
