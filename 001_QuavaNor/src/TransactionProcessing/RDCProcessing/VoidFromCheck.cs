/*
 * Carries only the socket transaction id used by the VOID operation, mapped to TxnData/SocketTxnId
 * like RDCPaymentData's transaction id; it does not derive from PaymentData.
 */
namespace QuavaNor.TransactionProcessing.RDCProcessing
{
	using QuavaNor.Common;

	public class VoidFromCheck
	{


		#region Mambers

        private string _socketTxnId = "";
		#endregion

		#region Properites

        [Payment("RDC", "VOID", "TxnData", "/ppeck:SocketTxnId")]
        public string SocketTxnId
        {
            get
            {
                return _socketTxnId;
            }
            set
            {
                _socketTxnId = value;
            }
        }

		#endregion


		#region Constructors
		public VoidFromCheck()
		{
		}


		#endregion



	}
}
