/*
 * Holds the licensing details for one product installation: the customer, the identifier, a
 * signature, the service endpoint and two licence file URLs. Each constructor fixes the identity
 * fields and builds both URLs from a base URL and the identifier, so the identifier must be known
 * before the object exists. The paired getter and setter methods then expose that state, while a
 * few values (product key, user name, activation state, tier, token, contact email) are only
 * filled in later by callers. No method here talks to the network; the class only carries and
 * derives values.
 */
namespace Licensing
{
    using System;
    using System.Runtime.CompilerServices;
    using ContentManagerUtilities;
    using Lookup;

    internal class LicenseClient
    {
        internal const string FreeEdition = "free";
        internal const string ProfessionalEdition = "professional";
        internal const string EnterpriseEdition = "enterprise";

        internal const int CodeLength = 6;
        private string productKey;
        private string userName;
        private string secondaryUrl;
        /// <summary>
        /// Stays false until SetIsActive is called, because no constructor assigns it.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Only the constructor that takes a product code sets this; objects built by the other two
        /// return null from GetProductCode.
        /// </summary>
        private string productCode;
        /// <summary>
        /// Derived from the base URL and identifier at construction, but unlike secondaryUrl it can
        /// be replaced later through SetActivationUrl.
        /// </summary>
        private string activationUrl;
        /// <summary>
        /// The tier comes from RequestGate and has no value until SetTier is called, so it starts
        /// as that enum's default.
        /// </summary>
        private RequestGate.LicenseTier tier;
        private string customerName;
        private string identifier;
        private string signature;
        private string token;
        private string contactEmail;
        private System.Uri serviceUri;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseClient(string identifier, string customerName, Uri serviceUri, string baseUrl, string signature)
        {
            this.serviceUri = serviceUri;
            // A null baseUrl throws NullReferenceException here, before any field is assigned.
            // Both branches produce the same URLs; the else branch only adds the missing slash
            // first.
            if (baseUrl.EndsWith("/"))
            {
                activationUrl = string.Concat(baseUrl, "Licences/", identifier, ".xml");
                secondaryUrl = string.Concat(baseUrl, "Licences/", identifier, ".lic");
            }
            else
            {
                // The slash is added to the local parameter only, so "base" with identifier "abc"
                // yields "base/Licences/abc.xml" and "base/Licences/abc.lic", the same as passing
                // "base/".
                baseUrl += "/";
                activationUrl = string.Concat(baseUrl, "Licences/", identifier, ".xml");
                secondaryUrl = string.Concat(baseUrl, "Licences/", identifier, ".lic");
            }
            this.signature = signature;
            this.identifier = identifier;
            this.customerName = customerName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseClient(string identifier, string customerName, string servicePath, string serviceHost, string baseUrl, string signature)
        {
            serviceUri = new Uri("http://" + serviceHost + "/" + servicePath);
            // Same normalisation as the other constructors: exactly one slash is ensured at the
            // end of baseUrl, but a base that already ends in several slashes keeps them.
            if (!baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            activationUrl = string.Concat(baseUrl, "Licences/", identifier, ".xml");
            secondaryUrl = string.Concat(baseUrl, "Licences/", identifier, ".lic");
            this.signature = signature;
            this.identifier = identifier;
            this.customerName = customerName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseClient(string productCode, string identifier, string customerName, Uri serviceUri, string baseUrl, string signature)
        {
            this.serviceUri = serviceUri;
            if (!baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            activationUrl = string.Concat(baseUrl, "Licences/", identifier, ".xml");
            secondaryUrl = string.Concat(baseUrl, "Licences/", identifier, ".lic");
            this.signature = signature;
            this.identifier = identifier;
            this.customerName = customerName;
            // This is the only place productCode is written, and it has no setter, so it stays
            // fixed for the object's lifetime.
            this.productCode = productCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetProductKey()
        {
            return productKey;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetProductKey(string value)
        {
            productKey = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetUserName()
        {
            return userName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetUserName(string value)
        {
            userName = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool GetIsActive()
        {
            return isActive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetIsActive(bool value)
        {
            isActive = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetProductCode()
        {
            return productCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetActivationUrl()
        {
            return activationUrl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetActivationUrl(string value)
        {
            // Changing the activation URL does not touch secondaryUrl, so after this call the two
            // URLs may no longer share the same base or identifier.
            activationUrl = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public RequestGate.LicenseTier GetTier()
        {
            return tier;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetTier(RequestGate.LicenseTier value)
        {
            tier = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetCustomerName()
        {
            return customerName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetIdentifier()
        {
            return identifier;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetSignature()
        {
            return signature;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetToken()
        {
            return token;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetToken(string value)
        {
            token = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetContactEmail()
        {
            return contactEmail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetContactEmail(string value)
        {
            contactEmail = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public Uri GetServiceUri()
        {
            return serviceUri;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetServiceUri(Uri value)
        {
            // Replaces the endpoint chosen at construction; nothing here checks the new value, so
            // null is stored as given.
            serviceUri = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetSecondaryUrl()
        {
            // Read-only: the .lic URL is fixed by the constructor and keeps its value even if the
            // activation URL is changed.
            return secondaryUrl;
        }
    }
}
