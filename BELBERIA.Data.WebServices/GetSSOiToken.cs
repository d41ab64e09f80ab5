using System;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Xml;
using System.Text;
using System.IO;
using System.Security.Policy;
using System.Net.NetworkInformation;
using System.Reflection;
using ClinSchd.Infrastructure;

namespace BELBERIA.Data.WebServices
{
    /// <summary>
    /// Signs in to the token service over TLS with the user's certificate and returns the raw
    /// response body, which callers can check with isSAMLValid.
    /// </summary>
    public class GetSSOiToken
    {
        /// <summary>
        /// Method that Creates the SOAP envelope to get the SAML for STS call
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public static string GetSAML(string serial)
        {
            //// Forces the connection to use TLS 1.1 or TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            //// Gets the 509Certificate
            X509Certificate2 cert = get509Certificate(serial);
            //// Creates the web request
            HttpWebRequest req = CreateWebRequest(cert);
            //// Gets the SAML response from STS
            return getSTSResponse(req);
        }

        /// <summary>
        /// Method to get the SAML
        /// Gets the response of SOAP call
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private static string getSTSResponse(HttpWebRequest req)
        {
            // Stays empty only if the read yields nothing; a failed request throws out of
            // GetResponse instead of returning empty.
            string samlToken = string.Empty;
            // Disposing the response releases the connection, so the body must be read fully
            // inside this block.
            using (WebResponse response = req.GetResponse())
            {
                using (StreamReader rd = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    samlToken = rd.ReadToEnd();
                }
            }

            return samlToken;
        }

        /// <summary>
        /// Do a little sanity check
        /// </summary>
        /// <param name="saml"></param>
        public static bool isSAMLValid(string saml)
        {
            // This is a text search only, so the three markers may appear anywhere in the body,
            // and the XML is never parsed or its signature checked. A null argument throws.
            if (saml.Contains("<X509Certificate>") && saml.Contains("saml:Assertion") && saml.Contains("SECID"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the certificate serial number
        /// </summary>
        /// <returns></returns>
        public static string get509CertificateSerial()
        {
            // Shown as the caption of the certificate picker.
            string title = "VistA Logon - Certificate Selection";
            string message = "Select a certificate for VistA authentication";

            X509Certificate2 cert = GetAuthenticationCert(title, message);
            // Null means the user closed the picker without choosing a certificate, and the empty
            // string is how callers see that.
            if (cert != null)
            {
                return cert.SerialNumber;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Get the certificate for the PIV Authentication
        /// </summary>
        /// <returns></returns>
        private static X509Certificate2 get509Certificate()
        {
            X509Certificate2Collection col;
            X509Store store = Open509Store(out col);
            
            // Matching is case-sensitive on the friendly name, and expiry dates are not checked
            // here.
            foreach (X509Certificate2 cert in store.Certificates)
            {
                if (cert.FriendlyName.Contains("PIV Authentication"))
                {
                    col.Add(cert);
                }
            }

            try
            {
                // Indexing an empty collection throws, and the catch turns that into an empty
                // certificate instead of null.
                X509Certificate2 oAuthKey = col[0];
                return oAuthKey;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // This certificate has no key or subject, so a request built from it reaches the
                // server without a usable client certificate.
                var certificate = new X509Certificate2();
                return certificate;
            }
        }

        /// <summary>
        /// if user chooses to select the cert manually - show the cert window
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static X509Certificate2 GetAuthenticationCert(string title, string message)
        {
            // Blank arguments fall back to generic picker text, which is how get509Certificate("")
            // calls this.
            string mytitle = (String.IsNullOrEmpty(title)) ? "Select" : title;
            string mymessage = (String.IsNullOrEmpty(message)) ? "Select a certificate to sign" : message;
            X509Store store;
            X509Certificate2Collection certs;
            X509Certificate2Collection signingCert = new X509Certificate2Collection();

            store = new X509Store("MY", StoreLocation.CurrentUser);

            //// Try to open the store.
            store.Open(OpenFlags.OpenExistingOnly);

            certs = store.Certificates;

            ////// Get the valid point of service signing certs.
            foreach (X509Certificate2 cert in certs)
            {
                // The trailing space in "authentication " is part of the match, so a name ending
                // in "Authentication" with nothing after it does not qualify. Only certificates
                // within their validity period pass.
                if (cert.FriendlyName.ToLower().Contains("authentication ") && cert.NotAfter >= DateTime.Now
                    && cert.NotBefore <= DateTime.Now)
                {
                    signingCert.Add(cert);
                }
            }

            //// if there are no valid pos signing certs, just add all certs.
            if (signingCert.Count == 0)
            {
                foreach (X509Certificate2 cert in certs)
                {
                    signingCert.Add(cert);
                }
            }

            X509Certificate2Collection selectedCerts;
            // SingleSelection returns at most one certificate; Cancel gives an empty collection,
            // not null.
            selectedCerts = X509Certificate2UI.SelectFromCollection(signingCert, mytitle, mymessage,
                X509SelectionFlag.SingleSelection);

            if (selectedCerts.Count < 1)
            {
                return null;
            }

            // The serial is remembered only for a certificate from the configured issuer whose
            // name contains "Authentication " with a capital A. Any other pick is still returned
            // but not stored. If the "IssuerName" setting is missing, Contains(null) throws.
            if ((selectedCerts[0]?.IssuerName?.Name?.Contains(ConfigurationManager.AppSettings["IssuerName"]) ?? false)
                && selectedCerts[0].FriendlyName.Contains("Authentication "))
            {
                Keys.AuthenticationCert = selectedCerts[0].SerialNumber;
            }

            return selectedCerts[0];
        }

        /// <summary>
        /// Gets the 509Certificate based on Certificate Serial number
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        private static X509Certificate2 get509Certificate(string serial)
        {
            // An empty serial sends the user to the picker, which may return null.
            if (string.IsNullOrEmpty(serial)) return (GetAuthenticationCert("", ""));
            X509Certificate2Collection col;
            X509Store store = Open509Store(out col);
            
            foreach (X509Certificate2 cert in store.Certificates)
            {
                // The comparison is exact and case-sensitive against the hex string from
                // SerialNumber, so the serial must be passed in that same form.
                if (cert.SerialNumber == serial)
                {
                    col.Add(cert);
                }
            }

            try
            {
                X509Certificate2 oAuthKey = col[0];
                return oAuthKey;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                var certificate = new X509Certificate2();
                return certificate;
            }
        }

        /// <summary>
        /// Opens the certificate store and adds certs to a certificates collection
        /// </summary>
        /// <param name="certColl"></param>
        /// <returns></returns>
        private static X509Store Open509Store(out X509Certificate2Collection certColl)
        {
            //// Define certificate store -- Using Current user \Personal Location
            X509Store store = new X509Store("My", StoreLocation.CurrentUser);
            // The store is opened read-only and never closed here; certificates taken from it stay
            // usable after this returns.
            store.Open(OpenFlags.ReadOnly);
            //// Define collection of certificates
            certColl = new X509Certificate2Collection();
            return store;
        }

        /// <summary>
        /// Create a Collection of all certificates
        /// </summary>
        /// <returns></returns>
        
        public static X509Certificate2Collection GetAllCertificates()
        {
            var certCol = new X509Certificate2Collection();
            //// Define certificate store -- Using Current user \Personal Location
            X509Store store = new X509Store("My", StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 cert = enumerator.Current;
                // Every certificate in the personal store is returned, without filtering by
                // purpose or validity.
                if (cert.SerialNumber != null)
                {
                    certCol.Add(cert);
                }
            }

            return certCol;
        }

        /// <summary>
        /// Creates the HTTPReqest to get response from STS
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        private static HttpWebRequest CreateWebRequest(X509Certificate2 cert)
        {
            HttpWebRequest webRequest = null;

            // A missing "requestSecurityToken" setting passes null to WebRequest.Create, which
            // throws before anything below runs.
            string requestSecurityTokenAddress = ConfigurationManager.AppSettings["requestSecurityToken"];
            //// Create the Web Request
            webRequest = (HttpWebRequest)WebRequest.Create(requestSecurityTokenAddress);

            //// Create the XML document containing the SOAP XML data
            XmlDocument soapEnvelopeXml = new XmlDataDocument();
            // Without a resolver, external DTDs and entities are never fetched while the envelope
            // is loaded.
            soapEnvelopeXml.XmlResolver = null;
            //// Add the cert
            if (webRequest != null)
            {
                // The certificate goes with the TLS handshake; the envelope says so with its
                // wss:TLS Base element.
                if (cert != null)
                {
                    webRequest.ClientCertificates.Add(cert);
                }
                webRequest.Headers.Add(@"SOAP:Action");
                webRequest.ContentType = "text/xml; charset=\"utf-8\" ";
                webRequest.Accept = "text/xml";
                webRequest.Method = "POST";
            }

            //// Create the XML to go into the SOAP document
            soapEnvelopeXml.LoadXml(buildSOAP());

            //// Add SOAP XML to web request
            if (webRequest != null)
            {
                // Opening the request stream sends the connection and headers, so every header
                // must be set above this point.
                using (Stream stream = webRequest.GetRequestStream())
                {
                    soapEnvelopeXml.Save(stream);
                }

                return webRequest;
            }

            return null;
        }

        /// <summary>
        /// Creates the SOAP envelope
        /// </summary>
        /// <returns></returns>
        private static string buildSOAP()
        {
            string machineName = System.Environment.MachineName;
            // An example: machine "WS01" in domain "corp.local" gives "WS01.corp.local". With no
            // domain the name ends in a bare dot.
            string machineFQN = machineName + "." + IPGlobalProperties.GetIPGlobalProperties().DomainName;
            //// We want the currently executing exe to get the name
            string exeName = Assembly.GetExecutingAssembly().GetName().Name;
            string soapXML = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" "
                             + "xmlns:ns=\"http://docs.oasis-open.org/ws-sx/ws-trust/200512\">"
                             + "<soapenv:Header/><soapenv:Body><ns:RequestSecurityToken><ns:Base><wss:TLS xmlns:wss="
                             + "\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\"/>"
                             + "</ns:Base><wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\">"
                             + "<wsa:EndpointReference xmlns:wsa=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\">"
                             + "<wsa:Address>";
            string xEnvelope = "</wsa:Address></wsa:EndpointReference></wsp:AppliesTo><ns:Issuer><wsa:Address xmlns:wsa="
                               + "\"http://schemas.xmlsoap.org/ws/2004/08/addressing\" >"
                               + " https://ssoi.sts.example/Issuer/smtoken/SAML2</wsa:Address></ns:Issuer><ns:RequestType>"
                               + "http://schemas.xmlsoap.org/ws/2005/02/trust/Validate</ns:RequestType>"
                               + "</ns:RequestSecurityToken></soapenv:Body></soapenv:Envelope>";

            string fullSoapXML = soapXML + "https://" + machineFQN + "/Delphi_RPC_Broker/" + exeName + xEnvelope;
            return fullSoapXML;
        }
    }
}
