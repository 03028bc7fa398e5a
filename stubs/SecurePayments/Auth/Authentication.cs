// Stand-in for the SecurePayments SDK: the AUTH (identity) messages, and the simulated host's
// answers to them. The host signs on the principals its AUTH service lists in SocketSettings.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.Identity.Authentication;
using SecurePayments.Schema.Messaging.Service.Identity.IDTDom;

namespace SecurePayments.Schema.Messaging.Service.Identity.IDTDom
{
    public class CTypeCredData
    {
        public string Data { get; set; }
    }
}

namespace SecurePayments.Schema.Messaging.Service.Identity.Authentication
{
    public abstract class AUTHAction : ActionBase
    {
        public override string TxnClass
        {
            get { return "AUTH"; }
        }

        protected internal override bool LocationKeepsPrefixes
        {
            get { return true; }
        }
    }

    public class AUTHSignOnRequest
    {
        public string Principal { get; set; }
        public CTypeCredData Credential { get; set; }
    }

    public class AUTHSignOnSuccessRespData
    {
        public string Token { get; set; }
        public string ExpiresOn { get; set; }
    }

    public class AUTHSignOnResponse : ResponseBase
    {
        public AUTHSignOnSuccessRespData SuccessRespData { get; set; }
    }

    public class AUTHSignOn : AUTHAction
    {
        public override string TxnType
        {
            get { return "SIGNON"; }
        }

        public AUTHSignOnRequest Request { get; set; }
        public AUTHSignOnResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            string token = host.SignOn(Request.Principal, Request.Credential == null ? null : Request.Credential.Data);
            Response = new AUTHSignOnResponse();
            if (token == null)
            {
                SimulatedHost.Decline(this, "Sign-on refused: unknown principal or wrong credential.");
                return;
            }
            Response.SuccessRespData = new AUTHSignOnSuccessRespData { Token = token, ExpiresOn = DateTime.Now.AddMinutes(SimulatedHost.TokenMinutes).ToString("o") };
            SimulatedHost.Approve(this, "Signed on");
        }
    }

    public class AUTHChangeCredentialsRequest
    {
        public string Principal { get; set; }
        public CTypeCredData Credential { get; set; }
        public CTypeCredData NewCredential { get; set; }
    }

    public class AUTHChangeCredentials : AUTHAction
    {
        public override string TxnType
        {
            get { return "CHANGECRED"; }
        }

        public AUTHChangeCredentialsRequest Request { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            if (host.ChangeCredential(Request.Principal, Request.Credential == null ? null : Request.Credential.Data, Request.NewCredential == null ? null : Request.NewCredential.Data))
                SimulatedHost.Approve(this, "Credential changed");
            else
                SimulatedHost.Decline(this, "Credential change refused: unknown principal or wrong credential.");
        }
    }

    public class AUTHSignOffRequest
    {
        public string Token { get; set; }
    }

    public class AUTHSignOff : AUTHAction
    {
        public override string TxnType
        {
            get { return "SIGNOFF"; }
        }

        public AUTHSignOffRequest Request { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            if (host.SignOff(Request.Token))
                SimulatedHost.Approve(this, "Signed off");
            else
                SimulatedHost.Decline(this, "Unknown token.");
        }
    }

    public class AUTHActionBuilder
    {
        private readonly string _serviceId;

        internal AUTHActionBuilder(string serviceId)
        {
            _serviceId = serviceId;
        }

        public AUTHSignOn BuildSignOn()
        {
            return new AUTHSignOn { ServiceId = _serviceId };
        }

        public AUTHChangeCredentials BuildChangeCredentials()
        {
            return new AUTHChangeCredentials { ServiceId = _serviceId };
        }

        public AUTHSignOff BuildSignOff()
        {
            return new AUTHSignOff { ServiceId = _serviceId };
        }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public AUTHActionBuilder GetAUTHActionBuilder(string ippfServiceId)
        {
            return new AUTHActionBuilder(ippfServiceId);
        }
    }

    internal partial class SimulatedHost
    {
        internal const int TokenMinutes = 30;

        private Dictionary<string, string> _credentials;
        private readonly HashSet<string> _tokens = new HashSet<string>();

        /// <summary>The principals and credentials the AUTH services list, changed as the host is asked.</summary>
        private Dictionary<string, string> Credentials
        {
            get
            {
                if (_credentials == null)
                    _credentials = Configuration.Settings.Document.Descendants("Principal")
                        .ToDictionary(p => (string)p.Attribute("name"), p => (string)p.Attribute("credential"));
                return _credentials;
            }
        }

        /// <summary>A new token for a principal whose credential matches, else null.</summary>
        internal string SignOn(string principal, string credential)
        {
            lock (Lock)
            {
                string held;
                if (principal == null || !Credentials.TryGetValue(principal, out held) || held != credential)
                    return null;
                string token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                return token;
            }
        }

        internal bool ChangeCredential(string principal, string credential, string newCredential)
        {
            lock (Lock)
            {
                string held;
                if (principal == null || !Credentials.TryGetValue(principal, out held) || held != credential || string.IsNullOrEmpty(newCredential))
                    return false;
                Credentials[principal] = newCredential;
                return true;
            }
        }

        internal bool SignOff(string token)
        {
            lock (Lock)
                return token != null && _tokens.Remove(token);
        }
    }
}
