/*
 * Event data holding the batch id and token from a successful batch open.
 */
using System;

namespace QuavaNor.Common
{
	public class BatchOpenSuccessArgs : EventArgs
	{
		#region Properties
		public string BatchId { get; set; }

		public string Token { get; set; }

		#endregion
	}
}
