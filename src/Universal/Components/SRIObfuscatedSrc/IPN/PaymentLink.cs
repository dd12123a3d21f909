/*
 * Holds one payment request link: item code, amount, return URL, a request URI and two URLs
 * derived from a base URL. Each constructor makes the base URL end with a slash, then appends the
 * same query with the item code as the request id. The two URLs differ only in the final viewBy
 * value: R for checkout, P for cart. Item code, amount, return URL, seller email and cart URL are
 * fixed at construction. Name, description, notes, active flag, edition, checkout URL and request
 * URI can be changed through setters afterwards.
 */
using System;

namespace PaymentLinks
{
    internal class PaymentLink
    {
        internal const string FreeEdition  = "free";
        internal const string ProfessionalEdition = "professional";
        internal const string EnterpriseEdition = "enterprise";
        
        private string itemName;
        
        private string description;
        
        private string cartUrl;
        
        private bool isActive;
        
        private string sellerEmail;
        
        private string checkoutUrl;
        
        /// <summary>
        /// Until set, this holds the zero value of the external tier enum.
        /// </summary>
        private PortalAliasResolution.PortalResolver.LicenseTier edition;
        
        private string returnUrl;
        
        internal const string PayPalCgiUrl = "https://www.paypal.com/cgi-bin/webscr&cmd=";
        
        private string itemCode;
        
        private string amount;
        
        private string notes;
        
        private System.Uri requestUri;

        public PaymentLink(string itemCode, string returnUrl, System.Uri requestUri, string baseUrl, string amount)
        {
            this.requestUri = requestUri;
            while (!baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            
            // The item code is concatenated as given, with no URL encoding, so any query
            // characters it contains become part of the query.
            checkoutUrl = baseUrl + "webscr?cmd=_payment-wflow-plus&PayRequestID=" + itemCode + "&viewBy=R";
            cartUrl = baseUrl + "webscr?cmd=_payment-wflow-plus&PayRequestID=" + itemCode + "&viewBy=P";
            this.amount = amount;
            this.itemCode = itemCode;
            this.returnUrl = returnUrl;
        }
        
        public PaymentLink(string itemCode, string returnUrl, string command, string locale, string baseUrl, string amount)
        {
            // Instead of taking a request URI, this overload builds one from the locale and
            // command; the Uri constructor throws if the combined text is not a valid absolute
            // URI.
            requestUri = new System.Uri("https://www.paypal.com/" + locale + "/cgi-bin/webscr&cmd=" + command);
            while (!baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            
            checkoutUrl = baseUrl + "webscr?cmd=_payment-wflow-plus&PayRequestID=" + itemCode + "&viewBy=R";
            cartUrl = baseUrl + "webscr?cmd=_payment-wflow-plus&PayRequestID=" + itemCode + "&viewBy=P";
            this.amount = amount;
            this.itemCode = itemCode;
            this.returnUrl = returnUrl;
        }
        
        /// <summary>
        /// Only this overload assigns the seller email; after the other two constructors,
        /// SellerEmail returns null.
        /// </summary>
        public PaymentLink(string sellerEmail, string itemCode, string returnUrl, System.Uri requestUri, string baseUrl, string amount)
        {
            this.requestUri = requestUri;
            if (!baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            
            checkoutUrl = baseUrl + "webscr?cmd=_payment-wflow-plus&PayRequestID=" + itemCode + "&viewBy=R";
            cartUrl = baseUrl + "webscr?cmd=_payment-wflow-plus&PayRequestID=" + itemCode + "&viewBy=P";
            this.amount = amount;
            this.itemCode = itemCode;
            this.returnUrl = returnUrl;
            this.sellerEmail = sellerEmail;
        }

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public string SellerEmail
        {
            get { return sellerEmail; }
        }

        /// <summary>
        /// Replacing the checkout URL here leaves CartUrl unchanged, so the two can stop sharing
        /// the same base and item code.
        /// </summary>
        public string CheckoutUrl
        {
            get { return checkoutUrl; }
            set { checkoutUrl = value; }
        }

        public PortalAliasResolution.PortalResolver.LicenseTier Edition
        {
            get { return edition; }
            set { edition = value; }
        }

        public string ReturnUrl
        {
            get { return returnUrl; }
        }

        public string ItemCode
        {
            get { return itemCode; }
        }

        public string Amount
        {
            get { return amount; }
        }

        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        public System.Uri RequestUri
        {
            get { return requestUri; }
            set { requestUri = value; }
        }

        public string CartUrl
        {
            get { return cartUrl; }
        }
    }
}
