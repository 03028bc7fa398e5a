/*
 * Event data for a failed transaction, tagged by ErrorType as a service-provider, validation or
 * send failure. Each kind has its own slot: an SPErrorArgs, a ValidationResult or a list of send
 * messages. Nothing here ties the tag to the slot that is filled, so readers should check Error
 * first.
 */
using System;
using System.Collections.Generic;
using Ptls.XmlDataValidator.Engine;

namespace QuavaNor.Common
{
    public class ErrorArgs : EventArgs
    {
        #region Fields
        private SPErrorArgs _spErrors;
        private ValidationResult _validationErrors;
        private ErrorType _errorType;
        private string _txnClass;
        private string _txnType;
        private List<string> _sendErrors;
        #endregion

        #region Properties
        public SPErrorArgs ServiceProviderError { get { return _spErrors; } set { _spErrors = value; } }

        public ValidationResult ValidationError { get { return _validationErrors; } set { _validationErrors = value; } }

        public ErrorType Error { get { return _errorType; } set { _errorType = value; } }

        public string TxnType { get { return _txnType; } set { _txnType = value; } }

        public string TxnClass { get { return _txnClass; } set { _txnClass = value; } }

        /// <summary>
        /// The list is stored as given, so a caller who adds to it after assigning changes these
        /// args too.
        /// </summary>
        public List<string> SendError { get { return _sendErrors; } set { _sendErrors = value; } }
        #endregion

        #region Enum

        public enum ErrorType
        {
            ServiceProvider,
            Validation,
            Send
        }
        #endregion
    }
}
