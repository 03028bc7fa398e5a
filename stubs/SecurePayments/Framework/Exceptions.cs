// Stand-in for the SecurePayments SDK: its exception types.
using System;
using System.Runtime.Serialization;

namespace SecurePayments.Framework.Exceptions
{
    [Serializable]
    public class SecurePaymentException : Exception
    {
        public SecurePaymentException() { }
        public SecurePaymentException(string message) : base(message) { }
        public SecurePaymentException(string message, Exception inner) : base(message, inner) { }
        protected SecurePaymentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
