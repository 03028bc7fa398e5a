/*
 * Static helpers for a payment service layer, plus a set of exception types. Card numbers can be
 * checked two ways: a BIN-table lookup that asks the payment solution's session for a card type,
 * or a local Luhn checksum followed by prefix and length rules. The VerifyArgs overloads throw
 * before any work starts when an argument is missing or the payment solution is not in a status
 * that can take a transaction. GetResponseBase turns serialized transaction XML back into its
 * response object and returns null on any failure. InitializeOutParams sets a caller's out
 * arguments to null up front.
 */
using System;
using System.Collections;
using System.Xml;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Schema.Messaging.Service;
using System.Text.RegularExpressions;
namespace QuavaNor.Common
{
    /// <summary>
    /// Utilities unit containing properties & methods for querying the service provider properties
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Uses the SecurePayments.Framework.PaymentSolution, SecurePayments.Framework.Configuration.BinLookup and 
        /// SecurePayments.Framework.Configuration.BinRange in order to get the type of card you are dealing with. ex. CreditCard, PrepaidCard, etc
        /// </summary>
        /// <param name="strPAN">The PAN (credit card number) of the card.</param>
        public static string GetBINLookup(PaymentSolution _paymentSolution, string strPAN)
        {
            // The payment solution must not be null, but the table itself may be missing, in which
            // case the card type comes back as an empty string.
            BinTable binLookup = _paymentSolution.ApplicationSession.BinTable;

            if (binLookup != null)
            {
                // The whole PAN goes to the table unchanged; a null range means no configured
                // range covers it, which also yields an empty string.
                BinRange range = binLookup.GetBinRange(strPAN);
                if (range != null)
                    return range.CardType;
                else
                    return "";
            }
            return "";
        }


        /// <summary>
        /// Returns true for a masked number, or for one that passes the Luhn checksum and, where
        /// its prefix is listed, has the expected length; the input must not be null, because the
        /// mask match below runs outside the try block.
        /// </summary>
        public static bool ValidateCreditCardNumber(string creditCardNumber)
        {
            // A mask of one or more uppercase X characters followed by exactly four digits, such
            // as XXXXXXXXXXXX1234, is accepted without any checksum, since the hidden digits
            // cannot be checked.
            string lastFourDigitPattern = "^(X+)[\\d]{4}$";
            Regex lastFourDigitRegex = new Regex(lastFourDigitPattern);
            Match lastFourDigitMatch = lastFourDigitRegex.Match(creditCardNumber);
            
            if (lastFourDigitMatch.Success)
                return true;
            // A character that is not a digit makes int.Parse throw, and the catch at the end
            // turns that into false.
            try
            {

                ArrayList checkListODD = new ArrayList();
                int checkListODDLen = creditCardNumber.Length;
                // Walks left from the second-to-last digit in steps of two and stores each of
                // those digits doubled; for 79927398713 this collects 2, 16, 6, 4 and 18.
                for (int i = checkListODDLen - 2; i >= 0; i -= 2)
                {
                    checkListODD.Add(int.Parse(creditCardNumber[i].ToString()) * 2);
                }

                int unevenSum = 0;
                int evenSum = 0;
                for (int i = 0; i <= (checkListODD.Count - 1); i++)
                {
                    int sum = 0;
                    // A doubled digit is at most 18, so adding its decimal digits is the same as
                    // subtracting 9: 16 becomes 7 and 18 becomes 9, which gives an unevenSum of 28
                    // for the example.
                    if ((int)checkListODD[i] > 9)
                    {
                        int num = ((int)checkListODD[i]).ToString().Length;
                        for (int j = 0; j < num; j++)
                        {
                            sum += int.Parse(((int)checkListODD[i]).ToString()[j].ToString());
                        }
                    }
                    else
                    {
                        sum = (int)checkListODD[i];
                    }

                    unevenSum += sum;
                }
                // The remaining digits, starting with the last one, are added undoubled; for the
                // example that is 3+7+9+7+9+7 = 42.
                for (int i = checkListODDLen - 1; i >= 0; i -= 2)
                {
                    evenSum += int.Parse(creditCardNumber[i].ToString());
                }
                // The length test keeps an empty string from passing with a total of zero; the
                // example totals 28+42 = 70, which is divisible by 10, so it passes.
                bool ccResult = checkListODDLen > 0 && ((evenSum + unevenSum) % 10) == 0;
                if (ccResult == true)
                {

                    // Prefix tests run in this order and the first match decides the result; the
                    // broad ^(3) rule must stay after the American Express and Diners Club rules,
                    // or numbers starting 34, 37, 36, 38 or 300-305 would be held to 16 digits.
                    if (Regex.IsMatch(creditCardNumber, "^(34|37)"))// AmericanExpress
                    {

                        return (15 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(51|52|53|54|55)")) // Mastercard
                    {

                        return (16 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(4)")) // Visa
                    {

                        return (13 == creditCardNumber.Length || 16 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(300|301|302|303|304|305|36|38)"))// DinersClub
                    {

                        return (14 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(2014|2149)"))// enRoute
                    {

                        return (15 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(6011)"))// Discover
                    {

                        return (16 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(3)"))// JCB
                    {

                        return (16 == creditCardNumber.Length);
                    }
                    if (Regex.IsMatch(creditCardNumber, "^(2131|1800)"))// JCB
                    {

                        return (15 == creditCardNumber.Length);
                    }

                    // A checksum-valid number with none of the listed prefixes, such as the
                    // 11-digit example starting with 7, is accepted at any length.
                    return true;
                }

                return false;

            }
            catch
            {
                // Covers parse failures from non-digit characters; the result is the same false as
                // a failed checksum.
                return false;
            }
        }

        #region pass/fail args validators

        /// <summary>
        /// Utility that will catch incompatible transaction types before they go into
        /// the QueueProcessor and cause exceptions. This is designed for use by the Non-gateway
        /// implementation so that we can have a single queueProcessor to maintain.
        /// </summary>
        /// <param name="serializedTransaction">The serialized transaction.</param>
        /// <param name="diffObject">The diff object.</param>
        /// <param name="socketTxnId">The socket TXN id.</param>
        /// <param name="paymentSolution">The payment solution.</param>
        public static void VerifyArgs(string serializedTransaction, object diffObject, string socketTxnId, PaymentSolution paymentSolution)
        {
            // Checks run in order and the first failing one throws, so each call reports only one
            // problem.
            if (String.IsNullOrEmpty(serializedTransaction))
                throw new System.ArgumentNullException("serializedTransaction", "serializedTransaction cannot be null or empty string.");

            if (diffObject == null)
                throw new System.ArgumentNullException("diffObject", "diffObject cannot be null.");

            if (String.IsNullOrEmpty(socketTxnId))
                throw new System.ArgumentNullException("socketTxnId", "socketTxnId cannot be null.");

            if (paymentSolution == null)
                throw new System.ArgumentNullException("paymentSolution", "paymentSolution cannot be null.");

            // Busy is accepted along with the two ready states, so a solution that is already
            // handling a transaction still passes.
            if (paymentSolution.Status != PaymentSolutionStatus.ReadyToTransact &&
                paymentSolution.Status != PaymentSolutionStatus.ReadyToTransactLimited &&
                paymentSolution.Status != PaymentSolutionStatus.Busy)
                throw new System.Exception("Payment Solution status must be ReadyToTransact or ReadyToTransactLimited");
        }

        /// <summary>
        /// Utility that will catch incompatible transaction types before they go into
        /// the QueueProcessor and cause exceptions. This is designed for use by the Non-gateway
        /// implementation so that we can have a single queueProcessor to maintain.
        /// </summary>
        /// <param name="serializedTransaction">The serialized transaction.</param>
        /// <param name="socketTxnId">The socket TXN id.</param>
        /// <param name="paymentSolution">The payment solution.</param>
        public static void VerifyArgs(string serializedTransaction, string socketTxnId, PaymentSolution paymentSolution)
        {
            // Same checks and order as the overload above, without the diff object.
            if (String.IsNullOrEmpty(serializedTransaction))
                throw new System.ArgumentNullException("serializedTransaction", "serializedTransaction cannot be null or empty string.");

            if (String.IsNullOrEmpty(socketTxnId))
                throw new System.ArgumentNullException("socketTxnId", "socketTxnId cannot be null.");

            if (paymentSolution == null)
                throw new System.ArgumentNullException("paymentSolution", "paymentSolution cannot be null.");

            if (paymentSolution.Status != PaymentSolutionStatus.ReadyToTransact &&
                paymentSolution.Status != PaymentSolutionStatus.ReadyToTransactLimited &&
                paymentSolution.Status != PaymentSolutionStatus.Busy)
                throw new System.Exception("Payment Solution status must be ReadyToTransact or ReadyToTransactLimited");
        }

        /// <summary>
        /// For callers holding a PaymentData object instead of serialized text; only null arguments
        /// and the solution status are checked.
        /// </summary>
        public static void VerifyArgs(PaymentData paymentData, PaymentSolution paymentSolution)
        {
            if (paymentData == null)
                throw new System.ArgumentNullException("paymentData", "paymentData cannot be null.");

            if (paymentSolution == null)
                throw new System.ArgumentNullException("paymentSolution", "paymentSolution cannot be null.");

            if (paymentSolution.Status != PaymentSolutionStatus.ReadyToTransact &&
                paymentSolution.Status != PaymentSolutionStatus.ReadyToTransactLimited &&
                paymentSolution.Status != PaymentSolutionStatus.Busy)
                throw new System.Exception("Payment Solution status must be ReadyToTransact or ReadyToTransactLimited");
        }
        #endregion

        /// <summary>
        /// This is for use by the routing class so that it can get the raw info after it has been parsed.
        /// </summary>
        /// <param name="serializedTransaction">The serialized transaction.</param>
        /// <returns></returns>
        public static ResponseBase GetResponseBase(string serializedTransaction)
        {
            try
            {
                // Malformed XML, an unrecognized action, a missing Response member or a value that
                // is not a ResponseBase all end in the catch and return null, so callers cannot
                // tell these cases apart.
                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(serializedTransaction);
                ActionBase ab = ActionBase.Deserialize(xdoc);
                object actionBaseObject = null;
                // Reflection reads the public instance member named Response on whatever runtime
                // type Deserialize returned, so this code does not need to know that concrete
                // type.
                actionBaseObject = ab.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ab, null);
                return (ResponseBase)actionBaseObject;
            }
            catch { return null; }
        }

        /// <summary>
        /// Set the event arg out params to null in preparation to supply actual values.
        /// </summary>
        /// <param name="successArgs">The success args.</param>
        /// <param name="serviceProviderErrors">The service provider errors.</param>
        public static void InitializeOutParams(out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Out parameters must be assigned before the method returns; setting both to null
            // gives callers a known starting point before they fill in whichever one applies.
            successArgs = null;
            serviceProviderErrors = null;
        }

    }

    #region Exception types
    /// <summary>
    /// Each exception type only passes its message to SecurePaymentException; the constructors are
    /// internal, so only code in this assembly can create them, while code elsewhere can still
    /// catch them by type.
    /// </summary>
    [Serializable]
    public class SecurePaymentsTxnTypeNotSupportedException : SecurePaymentException
    {
        internal SecurePaymentsTxnTypeNotSupportedException(String message) : base(message) { }
    }
    [Serializable]
    public class SecurePaymentsIndustryTypeNotSupportedException : SecurePaymentException
    {
        internal SecurePaymentsIndustryTypeNotSupportedException(string message) : base(message) { }
    }
    [Serializable]
    public class SecurePaymentsExtendedDataNotSupportedException : SecurePaymentException
    {
        internal SecurePaymentsExtendedDataNotSupportedException(String message) : base(message) { }
    }
    [Serializable]
    public class SecurePaymentsInvalidServiceConfigException : SecurePaymentException
    {
        internal SecurePaymentsInvalidServiceConfigException(String message) : base(message) { }
    }
    [Serializable]
    public class SecurePaymentsAdditionalDataRequiredException : SecurePaymentException
    {
        internal SecurePaymentsAdditionalDataRequiredException(String message) : base(message) { }
    }
    [Serializable]
    public class SecurePaymentsInvalidTxnTypeException : SecurePaymentException
    {
        internal SecurePaymentsInvalidTxnTypeException(String message) : base(message) { }
    }
    [Serializable]
    public class SecurePaymentsDeserializationException : SecurePaymentException
    {
        /// <summary>
        /// Like the types above, this one adds no state of its own, so the message text is the only
        /// detail it carries.
        /// </summary>
        internal SecurePaymentsDeserializationException(String message) : base(message) { }
    }
    #endregion
}
