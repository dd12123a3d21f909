// Stand-in for PayPal's Merchant SDK (PayPalMerchantSDK.dll): PayPalAPIInterfaceServiceService, the Express
// Checkout service. A billing stand-in: it keeps the checkouts it opened in memory, and every checkout stays
// unpaid (DoExpressCheckoutPayment answers FAILURE, "payment not completed"). It offers no way to pay: only
// code that lies among the tests may set a checkout's payer, by reflection on the private checkout store.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using PayPal.PayPalAPIInterfaceService.Model;

namespace PayPal.PayPalAPIInterfaceService
{
    public class PayPalAPIInterfaceServiceService
    {
        class Checkout
        {
            public List<PaymentDetailsType> PaymentDetails;
            public string PayerID;
        }

        static readonly ConcurrentDictionary<string, Checkout> Checkouts = new ConcurrentDictionary<string, Checkout>();
        readonly Dictionary<string, string> config;
        string lastRequest = "", lastResponse = "";

        public PayPalAPIInterfaceServiceService(Dictionary<string, string> config)
        {
            this.config = config;
        }

        public string getLastRequest() { return lastRequest; }
        public string getLastResponse() { return lastResponse; }

        static T Fail<T>(T response, string code, string message) where T : AbstractResponseType
        {
            response.Ack = AckCodeType.FAILURE;
            response.Errors.Add(new ErrorType { ErrorCode = code, ShortMessage = message, LongMessage = message });
            return response;
        }

        T Answer<T>(string request, T response) where T : AbstractResponseType
        {
            response.CorrelationID = Guid.NewGuid().ToString("N").Substring(0, 13);
            lastRequest = request;
            lastResponse = "ACK=" + response.Ack + (response.Errors.Count > 0 ? "&L_ERRORCODE0=" + response.Errors[0].ErrorCode + "&L_SHORTMESSAGE0=" + response.Errors[0].ShortMessage : "");
            return response;
        }

        public SetExpressCheckoutResponseType SetExpressCheckout(SetExpressCheckoutReq request)
        {
            var details = request.SetExpressCheckoutRequest.SetExpressCheckoutRequestDetails;
            var response = new SetExpressCheckoutResponseType();
            decimal total;
            if (details.ReturnURL == null || details.CancelURL == null)
                return Answer("METHOD=SetExpressCheckout", Fail(response, "10410", "Invalid return or cancel URL"));
            if (details.PaymentDetails.Count == 0 || details.PaymentDetails[0].OrderTotal == null || !decimal.TryParse(details.PaymentDetails[0].OrderTotal.value, out total) || total <= 0)
                return Answer("METHOD=SetExpressCheckout", Fail(response, "10401", "Order total is missing."));
            response.Token = "EC-" + Guid.NewGuid().ToString("N").Substring(0, 17).ToUpperInvariant();
            Checkouts[response.Token] = new Checkout { PaymentDetails = details.PaymentDetails };
            response.Ack = AckCodeType.SUCCESS;
            return Answer("METHOD=SetExpressCheckout&PAYMENTREQUEST_0_AMT=" + total, response);
        }

        public GetExpressCheckoutDetailsResponseType GetExpressCheckoutDetails(GetExpressCheckoutDetailsReq request)
        {
            string token = request.GetExpressCheckoutDetailsRequest.Token;
            var response = new GetExpressCheckoutDetailsResponseType();
            Checkout checkout;
            if (token == null || !Checkouts.TryGetValue(token, out checkout))
                return Answer("METHOD=GetExpressCheckoutDetails&TOKEN=" + token, Fail(response, "10410", "Invalid token"));
            response.GetExpressCheckoutDetailsResponseDetails = new GetExpressCheckoutDetailsResponseDetailsType
            {
                Token = token,
                PayerInfo = new PayerInfoType { PayerID = checkout.PayerID },
                PaymentDetails = checkout.PaymentDetails
            };
            response.Ack = AckCodeType.SUCCESS;
            return Answer("METHOD=GetExpressCheckoutDetails&TOKEN=" + token, response);
        }

        public DoExpressCheckoutPaymentResponseType DoExpressCheckoutPayment(DoExpressCheckoutPaymentReq request)
        {
            var details = request.DoExpressCheckoutPaymentRequest.DoExpressCheckoutPaymentRequestDetails;
            var response = new DoExpressCheckoutPaymentResponseType();
            string call = "METHOD=DoExpressCheckoutPayment&TOKEN=" + details.Token + "&PAYERID=" + details.PayerID;
            Checkout checkout;
            if (details.Token == null || !Checkouts.TryGetValue(details.Token, out checkout))
                return Answer(call, Fail(response, "10410", "Invalid token"));
            if (checkout.PayerID == null || checkout.PayerID != details.PayerID)
                return Answer(call, Fail(response, "10486", "This transaction couldn't be completed: the buyer has not paid."));
            response.DoExpressCheckoutPaymentResponseDetails = new DoExpressCheckoutPaymentResponseDetailsType
            {
                Token = details.Token,
                PaymentInfo = new List<PaymentInfoType> { new PaymentInfoType { TransactionID = Guid.NewGuid().ToString("N").Substring(0, 17).ToUpperInvariant(), PaymentStatus = PaymentStatusCodeType.COMPLETED } }
            };
            response.Ack = AckCodeType.SUCCESS;
            return Answer(call, response);
        }
    }
}
