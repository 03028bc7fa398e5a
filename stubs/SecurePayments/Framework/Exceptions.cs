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

namespace SecurePayments.Framework.Exceptions
{
    [Serializable]
    public class SecurePaymentUserAccountException : SecurePaymentException
    {
        public SecurePaymentUserAccountException(string message) : base(message) { }
    }

    [Serializable]
    public class SecurePaymentUserAccountPasswordExpiredException : SecurePaymentUserAccountException
    {
        public SecurePaymentUserAccountPasswordExpiredException(string message) : base(message) { }
    }

    [Serializable]
    public class SecurePaymentUserAccountLockoutException : SecurePaymentUserAccountException
    {
        public SecurePaymentUserAccountLockoutException(string message) : base(message) { }
    }

    [Serializable]
    public class SecurePaymentPasswordComplexityException : SecurePaymentException
    {
        public SecurePaymentPasswordComplexityException(string message) : base(message) { }
    }

    [Serializable]
    public class SecurePaymentPasswordChangeRequiredException : SecurePaymentException
    {
        public SecurePaymentPasswordChangeRequiredException(string message) : base(message) { }
    }

    [Serializable]
    public class SecurePaymentMasterKeyExpiredException : SecurePaymentException
    {
        public SecurePaymentMasterKeyExpiredException(string message) : base(message) { }
    }

    [Serializable]
    public class SecurePaymentEncryptionKeyExpiredException : SecurePaymentException
    {
        public SecurePaymentEncryptionKeyExpiredException(string message, Guid keyId) : base(message)
        {
            KeyId = keyId;
        }

        public Guid KeyId { get; private set; }
    }

    [Serializable]
    public class SecurePaymentSocketConfigurationFailedException : SecurePaymentException
    {
        public SecurePaymentSocketConfigurationFailedException(string message, Exception inner) : base(message, inner) { }
    }
}
