// TEMPORARY: stands for CCSettlementProcessor.IsBankcardSettlementSupported, which
// DataSetupProcessor calls, until src/TransactionProcessing/CreditCardProcessing/CCSettlementProcessor.cs
// (the settlement issue) is in the build. Delete this file then.
namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    internal static class CCSettlementProcessor
    {
        public static bool IsBankcardSettlementSupported(SecurePayments.Framework.PaymentSolution paymentSolution)
        {
            return paymentSolution.ApplicationSession.Settings.GetServices("BANKCARD").Count > 0;
        }
    }
}
