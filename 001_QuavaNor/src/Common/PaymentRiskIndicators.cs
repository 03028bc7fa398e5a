/*
 * Holds fourteen independent boolean switches, six prefixed AVSResult and eight prefixed
 * CVResult_, each naming a result on which a transaction is to be voided. Every switch starts
 * false, and the class has no logic, no validation and no Payment attributes. It maps to no
 * transaction XPath itself, so whatever code reads it decides what a true value triggers.
 */
namespace QuavaNor.Common
{
    public class PaymentRiskIndicators
    {
        /// <summary>
        /// Each AVSResult property is a plain get and set over its own backing field. Setting one
        /// has no effect on any other, so several void conditions can be on at once.
        /// </summary>
        public bool AVSResultVoidOnNotIncluded
        {
            get { return _avsResultVoidOnNotIncluded; }
            set { _avsResultVoidOnNotIncluded = value; }
        }

        public bool AVSResultVoidOnNoMatch
        {
            get { return _avsResultVoidOnNoMatch; }
            set { _avsResultVoidOnNoMatch = value; }
        }

        public bool AVSResultVoidOnIssuerNotCertified
        {
            get { return _avsResultVoidOnIssuerNotCertified; }
            set { _avsResultVoidOnIssuerNotCertified = value; }
        }

        public bool AVSResultVoidOnNoResponse
        {
            get { return _avsResultVoidOnNoResponse; }
            set { _avsResultVoidOnNoResponse = value; }
        }

        public bool AVSResultVoidOnNotVerified
        {
            get { return _avsResultVoidOnNotVerified; }
            set { _avsResultVoidOnNotVerified = value; }
        }

        public bool AVSResultVoidOnBadFormat
        {
            get { return _avsResultVoidOnBadFormat; }
            set { _avsResultVoidOnBadFormat = value; }
        }

        /// <summary>
        /// The card-verification switches put an underscore after CVResult, unlike the AVSResult
        /// ones, so any code that looks these up by name needs that exact spelling.
        /// </summary>
        public bool CVResult_VoidOnNoMatch
        {
            get { return _cvResultVoidOnNoMatch; }
            set { _cvResultVoidOnNoMatch = value; }
        }

        public bool CVResult_VoidIOnNotProcessed
        {
            get { return _cvResultVoidIOnNotProcessed; }
            set { _cvResultVoidIOnNotProcessed = value; }
        }

        public bool CVResult_VoidOnNoCodePresent
        {
            get { return _cvResultVoidOnNoCodePresent; }
            set { _cvResultVoidOnNoCodePresent = value; }
        }

        public bool CVResult_VoidOnShouldHaveBeenPresent
        {
            get { return _cvResultVoidOnShouldHaveBeenPresent; }
            set { _cvResultVoidOnShouldHaveBeenPresent = value; }
        }

        public bool CVResult_VoidOnIssuerNotCertified
        {
            get { return _cvResultVoidOnIssuerNotCertified; }
            set { _cvResultVoidOnIssuerNotCertified = value; }
        }

        public bool CVResult_VoidOnInvalid
        {
            get { return _cvResultVoidOnInvalid; }
            set { _cvResultVoidOnInvalid = value; }
        }

        public bool CVResult_VoidOnNoResponse
        {
            get { return _cvResultVoidOnNoResponse; }
            set { _cvResultVoidOnNoResponse = value; }
        }

        /// <summary>
        /// CVResult_VoidOnNotApplicable is the last switch; adding another takes both a property
        /// and a backing field in the region below.
        /// </summary>
        public bool CVResult_VoidOnNotApplicable
        {
            get { return _cvResultVoidOnNotApplicable; }
            set { _cvResultVoidOnNotApplicable = value; }
        }

        #region Local Variables

        /// <summary>
        /// The explicit false initializers equal the bool default, so a new PaymentRiskIndicators
        /// voids on none of the fourteen results until a caller turns switches on.
        /// </summary>
        private bool _avsResultVoidOnNotIncluded = false;
        private bool _avsResultVoidOnNoMatch = false;
        private bool _avsResultVoidOnIssuerNotCertified = false;
        private bool _avsResultVoidOnNoResponse = false;
        private bool _avsResultVoidOnNotVerified = false;
        private bool _avsResultVoidOnBadFormat = false;
        private bool _cvResultVoidOnNoMatch = false;
        private bool _cvResultVoidIOnNotProcessed = false;
        private bool _cvResultVoidOnNoCodePresent = false;
        private bool _cvResultVoidOnShouldHaveBeenPresent = false;
        private bool _cvResultVoidOnIssuerNotCertified = false;
        private bool _cvResultVoidOnInvalid = false;
        private bool _cvResultVoidOnNoResponse = false;
        private bool _cvResultVoidOnNotApplicable = false;


        #endregion

    }
}
