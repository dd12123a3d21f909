// Stand-in for PayPal's Merchant SDK (PayPalMerchantSDK.dll), namespace PayPal.PayPalAPIInterfaceService.Model:
// the Express Checkout request and response types the licence manager uses (SetExpressCheckout,
// GetExpressCheckoutDetails, DoExpressCheckoutPayment), with the SDK's names.
using System.Collections.Generic;

namespace PayPal.PayPalAPIInterfaceService.Model
{
    public enum AckCodeType { SUCCESS, FAILURE, WARNING, SUCCESSWITHWARNING, FAILUREWITHWARNING }
    /// <summary>
    /// Only four currencies are defined, while the SDK's CurrencyCodeType lists many more, so code
    /// that uses another currency code won't compile against this stub.
    /// </summary>
    public enum CurrencyCodeType { CAD, USD, EUR, GBP }
    public enum PaymentActionCodeType { NONE, AUTHORIZATION, SALE, ORDER }
    public enum ItemCategoryType { PHYSICAL, DIGITAL }
    public enum PaymentStatusCodeType { NONE, COMPLETED, PENDING, FAILED, DENIED }
    public enum PendingStatusCodeType { NONE, OTHER }

    public class BasicAmountType
    {
        /// <summary>
        /// This is the only constructor, while the SDK's BasicAmountType also has a parameterless
        /// one, so object-initializer use such as new BasicAmountType { value = "1.00" } won't
        /// compile here.
        /// </summary>
        public BasicAmountType(CurrencyCodeType currencyID, string value)
        {
            this.currencyID = currencyID;
            this.value = value;
        }

        public CurrencyCodeType? currencyID { get; set; }
        public string value { get; set; }
    }

    public class ErrorType
    {
        public string ErrorCode { get; set; }
        public string ShortMessage { get; set; }
        public string LongMessage { get; set; }
    }

    public class PaymentDetailsItemType
    {
        public string Name { get; set; }
        public BasicAmountType Amount { get; set; }
        public int? Quantity { get; set; }
        public ItemCategoryType? ItemCategory { get; set; }
        public string Description { get; set; }
    }

    public class PaymentDetailsType
    {
        public PaymentDetailsType() { PaymentDetailsItem = new List<PaymentDetailsItemType>(); }
        public PaymentActionCodeType? PaymentAction { get; set; }
        public List<PaymentDetailsItemType> PaymentDetailsItem { get; set; }
        public BasicAmountType ItemTotal { get; set; }
        public BasicAmountType OrderTotal { get; set; }
    }

    public abstract class AbstractResponseType
    {
        protected AbstractResponseType() { Errors = new List<ErrorType>(); }
        public AckCodeType? Ack { get; set; }
        public string CorrelationID { get; set; }
        public List<ErrorType> Errors { get; set; }
    }

    public class SetExpressCheckoutRequestDetailsType
    {
        public SetExpressCheckoutRequestDetailsType() { PaymentDetails = new List<PaymentDetailsType>(); }
        public string ReturnURL { get; set; }
        public string CancelURL { get; set; }
        public string BuyerEmail { get; set; }
        public string ReqConfirmShipping { get; set; }
        public string NoShipping { get; set; }
        public List<PaymentDetailsType> PaymentDetails { get; set; }
    }

    public class SetExpressCheckoutRequestType
    {
        public SetExpressCheckoutRequestDetailsType SetExpressCheckoutRequestDetails { get; set; }
    }

    public class SetExpressCheckoutReq
    {
        public SetExpressCheckoutRequestType SetExpressCheckoutRequest { get; set; }
    }

    public class SetExpressCheckoutResponseType : AbstractResponseType
    {
        public string Token { get; set; }
    }

    public class GetExpressCheckoutDetailsRequestType
    {
        public GetExpressCheckoutDetailsRequestType(string token) { Token = token; }
        public string Token { get; set; }
    }

    public class GetExpressCheckoutDetailsReq
    {
        public GetExpressCheckoutDetailsRequestType GetExpressCheckoutDetailsRequest { get; set; }
    }

    public class PayerInfoType
    {
        public string PayerID { get; set; }
    }

    public class GetExpressCheckoutDetailsResponseDetailsType
    {
        public string Token { get; set; }
        public PayerInfoType PayerInfo { get; set; }
        public List<PaymentDetailsType> PaymentDetails { get; set; }
    }

    public class GetExpressCheckoutDetailsResponseType : AbstractResponseType
    {
        public GetExpressCheckoutDetailsResponseDetailsType GetExpressCheckoutDetailsResponseDetails { get; set; }
    }

    public class DoExpressCheckoutPaymentRequestDetailsType
    {
        public PaymentActionCodeType? PaymentAction { get; set; }
        public string Token { get; set; }
        public string PayerID { get; set; }
        public List<PaymentDetailsType> PaymentDetails { get; set; }
    }

    public class DoExpressCheckoutPaymentRequestType
    {
        public DoExpressCheckoutPaymentRequestDetailsType DoExpressCheckoutPaymentRequestDetails { get; set; }
    }

    public class DoExpressCheckoutPaymentReq
    {
        public DoExpressCheckoutPaymentRequestType DoExpressCheckoutPaymentRequest { get; set; }
    }

    public class PaymentInfoType
    {
        public string TransactionID { get; set; }
        public PaymentStatusCodeType? PaymentStatus { get; set; }
        public PendingStatusCodeType? PendingReason { get; set; }
    }

    public class DoExpressCheckoutPaymentResponseDetailsType
    {
        public string Token { get; set; }
        public string BillingAgreementID { get; set; }
        public List<PaymentInfoType> PaymentInfo { get; set; }
    }

    public class DoExpressCheckoutPaymentResponseType : AbstractResponseType
    {
        public DoExpressCheckoutPaymentResponseDetailsType DoExpressCheckoutPaymentResponseDetails { get; set; }
    }
}
