/*
 * Takes a licence order from a form, checks the module codes it lists, stores a generated licence
 * record and then takes payment through PayPal Express Checkout. On the first GET, OnLoad fills
 * the lists and either completes a payment returning from PayPal or pre-selects values from the
 * query string. The GenerateButton postback runs checkForm, which fills aRolesToBeCreated;
 * btnSubmit_Click then reads it in the same request to build the licence through IConfigSource and
 * save it with LicenceGateway. The PayPalButton postback finds that record by CommandArgument,
 * stores the PayPal token on it and redirects to PayPal. The return request looks the licence up
 * by token, activates it and writes a downloadable licence file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Security;
using DotNetNuke.Services.FileSystem;
using GalvaRio.LicenceManager.Components.LicEntities;
using GalvaRio.LicenceManager.Components.Payments;
using NDs1qZ3y4efMbU0aea;
using PayPal.PayPalAPIInterfaceService;
using PayPal.PayPalAPIInterfaceService.Model;

namespace GalvaRio.LicenceManager
{
    /// <summary>
    /// Lets a customer request a licence, stores it and takes the payment through PayPal Express Checkout.
    /// </summary>
    public class LicenceRequestPage : LicenceModule
    {
        protected UserControl HeaderControl;
        protected DropDownList ProductList;
        protected UserControl ProductControl;
        protected DropDownList VersionList;
        protected UserControl VersionControl;
        protected DropDownList PaymentMethodList;
        protected UserControl PaymentMethodControl;
        protected DropDownList LicenceTypeList;
        protected UserControl LicenceTypeControl;
        protected TextBox CompanyTextBox;
        protected UserControl CompanyControl;
        protected TextBox EmailTextBox;
        protected UserControl EmailControl;
        protected TextBox DomainTextBox;
        protected HtmlTableRow LicenceRow;
        protected UserControl RowControl;
        protected Label ExpiryLabel;
        protected DropDownList YearsList;
        protected UserControl YearsControl;
        protected UserControl DomainControl;
        public TextBox DescriptionBox;
        protected TextBox QuantityBox;
        protected UserControl QuantityControl;
        protected TextBox PriceBox;
        protected TextBox NoteBox;
        protected UserControl NoteControl;
        protected TextBox AddressBox;
        protected TextBox PostcodeBox;
        protected UserControl PostcodeControl;
        protected TextBox TownBox;
        protected TextBox CountryBox;
        protected UserControl CountryControl;
        protected TextBox ContactBox;
        protected TextBox PhoneBox;
        protected UserControl PhoneControl;
        protected TextBox ModulesBox;
        protected UserControl ModulesControl;
        protected TextBox ExtraModulesBox;
        /// <summary>
        /// checkForm reads ModuleListInput as ';'-separated module codes and ModuleVersionInput as
        /// ';'-separated groups of ','-separated version ids, one group per module position;
        /// btnSubmit_Click stores both values, with ';' trimmed from the ends, in Status and
        /// Comment.
        /// </summary>
        protected HtmlInputHidden ModuleListInput;
        protected HtmlInputHidden ModuleVersionInput;
        protected Button GenerateButton;
        protected Button PayPalButton;
        protected HyperLink DownloadLink;

        /// <summary>
        /// Used for every InputFilter call that strips markup, and in one place scripting, from
        /// user-entered text before it is validated or stored.
        /// </summary>
        private DotNetNuke.Security.PortalSecurity objSec = new DotNetNuke.Security.PortalSecurity();
        /// <summary>
        /// Defaults to true; on a first GET that carries PayerID it becomes false unless that value
        /// contains "whmcs". Being a plain field, it does not survive postbacks.
        /// </summary>
        private bool RootOrWhmcs = true;
        /// <summary>
        /// Maps each module code to the version ids accepted for it. checkForm, CheckModuleVersion
        /// and CheckExtraModule fill it, and btnSubmit_Click passes it to IConfigSource. A fresh
        /// control instance is built for each request, so it only holds data within the postback
        /// that ran checkForm.
        /// </summary>
        private Dictionary<string, ArrayList> aRolesToBeCreated = new Dictionary<string, ArrayList>();

        #region Event Handlers

        /// <summary>
        /// Runs on every request, before view state is restored. Because of that, the Enabled and
        /// Visible values set here are overridden on postbacks by any changes saved in view state
        /// during a previous response, such as PayPalButton being enabled by btnSubmit_Click.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The client scripts setProductVersions and WhmcsPayment_setValues are attached as
            // onchange and onclick handlers. The onclick script runs in the browser before
            // GenerateButton posts back.
            LicenceTypeList.Attributes.Add("onchange", "setProductVersions();");
            this.GenerateButton.Attributes.Add("onclick", "WhmcsPayment_setValues()");
            this.GenerateButton.Click += new System.EventHandler(this.btnSubmit_Click);
            this.PayPalButton.Click += new System.EventHandler(this.btnConfigure_Click);
            // When the check on the administrator role id fails, the fixed expiry label is shown.
            // That matches the 10-day expiry btnSubmit_Click applies in this case. Otherwise
            // YearsList lets the user choose the period.
            if (!DotNetNuke.Security.PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()))
            {
                this.ExpiryLabel.Visible = true;
                this.YearsList.Visible = false; 
            }
            else
            {
                this.ExpiryLabel.Visible = false;
                this.YearsList.Visible = true;
            }
            this.PayPalButton.Enabled = false;
        }

        /// <summary>
        /// Builds the Express Checkout request from the form with setDetails and sends it to
        /// PayPal. It then loads the licence whose unique id btnSubmit_Click put in
        /// PayPalButton.CommandArgument. If no licence matches, it returns before any redirect and
        /// the token is not kept.
        /// </summary>
        private void btnConfigure_Click(Object sender, EventArgs e)
        {
            SetExpressCheckoutRequestType setEcReqType = new SetExpressCheckoutRequestType();
            setDetails(setEcReqType);

            SetExpressCheckoutReq wrapper = new SetExpressCheckoutReq();
            wrapper.SetExpressCheckoutRequest = setEcReqType;

            // Create PayPalAPIInterfaceServiceService service object to make the API call
            Dictionary<string, string> sdkConfig = PaymentParameterBuilder.BuildPaymentParameters();
            PayPalAPIInterfaceServiceService service = new PayPalAPIInterfaceServiceService(sdkConfig);

            // # API call 
            // Invoke the SetExpressCheckout method in service wrapper object  
            SetExpressCheckoutResponseType setEcResponse = service.SetExpressCheckout(wrapper);

            // The token is saved in Remarks and the record is updated. This lets the return
            // request find the licence again with FindLicenceByPaypalToken and the token from the
            // query string.
            LicenceGateway objLicTransactions = new LicenceGateway();
            LicenceInfo objTransaction = objLicTransactions.FindLicenceByUniqueId(this.PayPalButton.CommandArgument);
            if (objTransaction == null) { return; }
            objTransaction.Remarks = setEcResponse.Token;
            objTransaction.RenewalDate = System.DateTime.Now;
            objLicTransactions.UpdateLicence2(objTransaction);

            HttpContext context = HttpContext.Current;

            // HttpContext.Items only lives for this request. Items.Add throws on a key that is
            // already present, so each key here may be added once per request.
            context.Items.Add("PAYMENTINFO_0_AMT", setEcReqType.SetExpressCheckoutRequestDetails.PaymentDetails);
            SetResponseContextDetails(service, setEcResponse);
        }
        /// <summary>
        /// Records the SetExpressCheckout outcome in HttpContext.Items and then redirects to the
        /// URL stored under Response_redirectURL. Response.Redirect(string) ends the response, so
        /// nothing in the caller runs after this method.
        /// </summary>
        private void SetResponseContextDetails(PayPalAPIInterfaceServiceService service, SetExpressCheckoutResponseType responseType)
        {
            Dictionary<String, String> responseDictionary = new Dictionary<String, String>();
            responseDictionary.Add("Ack", responseType.Ack.ToString());
            HttpContext context = HttpContext.Current;
            // A response counts as failed when Ack is FAILURE or when it carries any error at all,
            // even if Ack reports success.
            if (responseType.Ack.Equals(AckCodeType.FAILURE) || (responseType.Errors != null && responseType.Errors.Count > 0))
            {
                context.Items.Add("Response_error", responseType.Errors);
                context.Items.Add("Response_redirectURL", null);
            }
            else
            {
                // Success
                context.Items.Add("Response_error", null);
                responseDictionary.Add("Token", responseType.Token);

                // PayPal sends the buyer back to details.ReturnURL with this token as a query
                // parameter. OnLoad detects that parameter to finish the payment.
                context.Items.Add("Response_redirectURL", "https://www.paypal.com/cgi-bin/webscr?cmd=_express-checkout&token=" + responseType.Token);
            }
            context.Items.Add("Response", responseDictionary);
            context.Items.Add("Response_apiName", "SetExpressCheckout");
            context.Items.Add("Request", service.getLastRequest());
            context.Items.Add("LastResponse", service.getLastResponse());
            Response.Redirect((String)context.Items["Response_redirectURL"]);
        }



        /// <summary>
        /// Fills one PaymentDetails entry with one DIGITAL line item per module in the selected
        /// licence type, priced in CAD by PaymentMethodList. For example, type "3" with Year gives
        /// three items of 200, so ItemTotal and OrderTotal are both 600. The same type with Month
        /// gives 150.
        /// </summary>
        private void setDetails(SetExpressCheckoutRequestType setEcReqType)
        {
            double itemTotalValue = 0.0;
            double orderTotalValue = 0.0;
            CurrencyCodeType currCodeType;
            SetExpressCheckoutRequestDetailsType details = new SetExpressCheckoutRequestDetailsType();
            // ReturnURL points to this module's tab, so the buyer returns to OnLoad. CancelURL is
            // the page as it was requested.
            details.ReturnURL = Globals.NavigateURL(this.TabId);
            details.CancelURL = Request.Url.AbsoluteUri;

            if (EmailTextBox.Text.Trim() != string.Empty)
            {
                details.BuyerEmail = EmailTextBox.Text.Trim();
            }
            details.ReqConfirmShipping = "1";
            details.NoShipping = "1";
            PaymentDetailsType paymentDetails;
            paymentDetails = new PaymentDetailsType();
            details.PaymentDetails.Add(paymentDetails);

            PaymentDetailsItemType itemDetails;
            string itemCategory;
            int inCtr, inCount;
            double dAmt;
            currCodeType = (CurrencyCodeType)System.Enum.Parse(typeof(CurrencyCodeType), "CAD");
            paymentDetails.PaymentAction = (PaymentActionCodeType)System.Enum.Parse(typeof(PaymentActionCodeType), "SALE");
            dAmt = 0;
            // LoadData only offers the values "1" to "5", so up to five items are added.
            inCount = Convert.ToInt32(LicenceTypeList.SelectedValue);
            itemCategory = "DIGITAL";
            for (inCtr = 0; inCtr < inCount; inCtr++)
            {
                // Values are compared in lower case against Month and Year. Any other value keeps
                // dAmt at its previous value, which starts at 0.
                switch (PaymentMethodList.SelectedValue.ToLower())
                {
                    case "month":
                        dAmt = 50;
                        break;
                    case "year":
                        dAmt = 200;
                        break;
                }

                itemDetails = new PaymentDetailsItemType();
                itemDetails.Name = ProductList.SelectedItem.Text;
                itemDetails.Amount = new BasicAmountType(currCodeType, dAmt.ToString());
                itemDetails.Quantity = 1;
                itemDetails.ItemCategory = (ItemCategoryType)System.Enum.Parse(typeof(ItemCategoryType), itemCategory);

                // Quantity is always 1 here, so each item adds exactly its amount to the total.
                itemTotalValue += Convert.ToDouble(itemDetails.Amount.value) * (itemDetails.Quantity.Value);

                // Descriptions are set only when DescriptionBox has text. Item 0 then takes
                // DescriptionBox, and items 1 to 4 take PriceBox, AddressBox, TownBox and
                // ContactBox in that order.
                if (DescriptionBox.Text != string.Empty)
                {
                    switch (inCtr)
                    {
                        case 0:
                            itemDetails.Description = DescriptionBox.Text;
                            break;
                        case 1:
                            itemDetails.Description = PriceBox.Text;
                            break;
                        case 2:
                            itemDetails.Description = AddressBox.Text;
                            break;
                        case 3:
                            itemDetails.Description = TownBox.Text;
                            break;
                        case 4:
                            itemDetails.Description = ContactBox.Text;
                            break;
                    }
                }

                paymentDetails.PaymentDetailsItem.Add(itemDetails);
            }

            // No tax or shipping is added, so the order total equals the item total.
            orderTotalValue += itemTotalValue;
            paymentDetails.ItemTotal = new BasicAmountType(currCodeType, itemTotalValue.ToString());
            paymentDetails.OrderTotal = new BasicAmountType(currCodeType, orderTotalValue.ToString());

            // Populate the setExpressCheckoutRequest object with the setECReqType object
            setEcReqType.SetExpressCheckoutRequestDetails = details;
        }

        /// <summary>
        /// Makes two PayPal calls in sequence. GetExpressCheckoutDetails exchanges the token for
        /// the payer id and the payment details fixed during SetExpressCheckout.
        /// DoExpressCheckoutPayment then settles them as a SALE. It returns true only when the
        /// final response has no FAILURE ack and no errors.
        /// </summary>
        protected bool CompletePayment(string token)
        {
            Dictionary<string, string> configurationMap = PaymentParameterBuilder.BuildPaymentParameters();   
            PayPalAPIInterfaceServiceService service = new PayPalAPIInterfaceServiceService(configurationMap);

            // Create GetExpressCheckoutDetailsReq request object
            GetExpressCheckoutDetailsReq getExpressCheckoutReq = new GetExpressCheckoutDetailsReq();
            getExpressCheckoutReq.GetExpressCheckoutDetailsRequest = new GetExpressCheckoutDetailsRequestType(token);

            // # API call
            // Invoke the GetExpressCheckoutDetails method in service wrapper object
            GetExpressCheckoutDetailsResponseType getExpressCheckoutResponse = service.GetExpressCheckoutDetails(getExpressCheckoutReq);    

            DoExpressCheckoutPaymentRequestType doCheckoutPaymentRequestType = new DoExpressCheckoutPaymentRequestType();
            DoExpressCheckoutPaymentRequestDetailsType doCheckoutPaymentRequestDetails = new DoExpressCheckoutPaymentRequestDetailsType();
            doCheckoutPaymentRequestType.DoExpressCheckoutPaymentRequestDetails = doCheckoutPaymentRequestDetails;
            // The payment details are copied from PayPal's own record of the checkout, so the
            // amount charged is the one built in setDetails and not a value recalculated from the
            // form.
            doCheckoutPaymentRequestDetails.PaymentDetails = getExpressCheckoutResponse.GetExpressCheckoutDetailsResponseDetails.PaymentDetails;
            doCheckoutPaymentRequestDetails.Token = getExpressCheckoutResponse.GetExpressCheckoutDetailsResponseDetails.Token;
            doCheckoutPaymentRequestDetails.PayerID = getExpressCheckoutResponse.GetExpressCheckoutDetailsResponseDetails.PayerInfo.PayerID;
            doCheckoutPaymentRequestDetails.PaymentAction = (PaymentActionCodeType)System.Enum.Parse(typeof(PaymentActionCodeType), "SALE");

            // Create request object
            DoExpressCheckoutPaymentReq doExpressCheckoutPaymentReq = new DoExpressCheckoutPaymentReq();
            doExpressCheckoutPaymentReq.DoExpressCheckoutPaymentRequest = doCheckoutPaymentRequestType;
            // # API call
            // Invoke the DoExpressCheckoutPayment method in service wrapper object
            DoExpressCheckoutPaymentResponseType doCheckoutPaymentResponseType = service.DoExpressCheckoutPayment(doExpressCheckoutPaymentReq);                    

            // Response map
            DoExpressCheckoutResponseContextDetails(service, doCheckoutPaymentResponseType);
            if (doCheckoutPaymentResponseType.Ack.Equals(AckCodeType.FAILURE) || (doCheckoutPaymentResponseType.Errors != null && doCheckoutPaymentResponseType.Errors.Count > 0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Stores the DoExpressCheckoutPayment outcome in HttpContext.Items. These are the same
        /// keys SetResponseContextDetails uses, so only one of the two may run in a request. On
        /// success it reads PaymentInfo[0], so it expects at least one payment entry.
        /// </summary>
        private void DoExpressCheckoutResponseContextDetails(PayPalAPIInterfaceServiceService service, DoExpressCheckoutPaymentResponseType responseType)
        {
            Dictionary<String, String> responseDictionary = new Dictionary<String, String>();
            responseDictionary.Add("Correlation Id", responseType.CorrelationID);
            responseDictionary.Add("Ack", responseType.Ack.ToString());

            HttpContext context = HttpContext.Current;
            if (responseType.Ack.Equals(AckCodeType.FAILURE) || (responseType.Errors != null && responseType.Errors.Count > 0))
            {
                context.Items.Add("Response_error", responseType.Errors);
            }
            else
            {
                context.Items.Add("Response_error", null);
                responseDictionary.Add("Token", responseType.DoExpressCheckoutPaymentResponseDetails.Token);
                responseDictionary.Add("Transaction Id", responseType.DoExpressCheckoutPaymentResponseDetails.PaymentInfo[0].TransactionID);
                responseDictionary.Add("Payment Status", responseType.DoExpressCheckoutPaymentResponseDetails.PaymentInfo[0].PaymentStatus.ToString());
                // Pending Reason and Billing Agreement ID are added only when PayPal returned
                // them.
                if (responseType.DoExpressCheckoutPaymentResponseDetails.PaymentInfo[0].PendingReason != null)
                {
                    responseDictionary.Add("Pending Reason", responseType.DoExpressCheckoutPaymentResponseDetails.PaymentInfo[0].PendingReason.ToString());
                }
                if (responseType.DoExpressCheckoutPaymentResponseDetails.BillingAgreementID != null)
                {
                    responseDictionary.Add("Billing Agreement ID", responseType.DoExpressCheckoutPaymentResponseDetails.BillingAgreementID);
                }
            }
            context.Items.Add("Response", responseDictionary);
            context.Items.Add("Response_apiName", "SetExpressCheckout");
            context.Items.Add("Response_redirectURL", null);
            context.Items.Add("Request", service.getLastRequest());
            context.Items.Add("LastResponse", service.getLastResponse());
        }

 
        /// <summary>
        /// Page_Load runs when the control is loaded
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Does nothing on postbacks. On a first GET, LoadData must run first so the
            // SelectedValue assignments below find their items. The branches are then tried in
            // order, each ending the method: PayPal return, ReferenceID prefill, then the default
            // prefill from ProductID, Domain and PayerID.
            LicenceGateway objLicTransactions;
            LicenceInfo objLic;
            int inProductId;
            string sPayer;
            base.OnLoad(e);

            if (IsPostBack == false )
            {
                LoadData();
                objLicTransactions = new LicenceGateway();

                // The payment is completed only when a token is present and the browser sent a
                // referrer whose host contains "paypal.com". Without a referrer, the request falls
                // through to the prefill branches.
                if (Request.Params["token"] != null && Request.UrlReferrer != null && Request.UrlReferrer.Host.IndexOf("paypal.com") > -1)
                {
                    // If completion fails, the method returns without touching the licence. The
                    // form is left with only its lists loaded.
                    if (CompletePayment(Request.Params["token"]))
                    {
                        PayPalButton.Enabled = false;
                        // The licence is activated and stamped with the current date, the
                        // reference "PayPal" and the payer id, which is kept in SupportLevel.
                        objLic = new LicenceGateway().FindLicenceByPaypalToken(Request.Params["token"]);
                        if (objLic == null) { return; }
                        objLic.IsActive = true;
                        objLic.RenewalDate = System.DateTime.Now;
                        objLic.Reference = "PayPal";
                        objLic.SupportLevel = Request.Params["PayerID"];
                        objLicTransactions.UpdateLicence2(objLic);
                        // ProductName was set from nNcbHjxtsv() in btnSubmit_Click, the same value
                        // used as the licence's unique id. That is why it is passed here as the id
                        // to look up.
                        ShowDownloadLink(objLic.ProductName);
                    }
                    return;
                }

                if (Request.Params["ReferenceID"] != null)
                {
                    objLic = objLicTransactions.FindLicenceByUniqueId(Request.Params["ReferenceID"]);
                    if (objLic != null && objLic.IsTrial == false)
                    {
                        ProductList.SelectedValue = objLic.ProductId.ToString();
                        // Maps the tier word that btnSubmit_Click stored in CustomerName back to a
                        // module count. Both "five" and "one package" give "5". An unknown word
                        // leaves the licence type unchanged.
                        switch (objLic.CustomerName.ToLower())
                        {
                            case "single":
                                LicenceTypeList.SelectedValue = "1";
                                break;
                            case "double":
                                LicenceTypeList.SelectedValue = "2";
                                break;
                            case "triple":
                                LicenceTypeList.SelectedValue = "3";
                                break;
                            case "quad":
                                LicenceTypeList.SelectedValue = "4";
                                break;
                            case "five":
                                LicenceTypeList.SelectedValue = "5";
                                break;
                            case "one package":
                                LicenceTypeList.SelectedValue = "5";
                                break;
                        }
                        // Reads back the fields where btnSubmit_Click saved the rVb7odXHN() and
                        // LIStuAsSp() values.
                        CompanyTextBox.Text = objLic.ActivationCode;
                        EmailTextBox.Text = objLic.Edition;
                    }
                    return;
                }

                if (Request.Params["ProductID"] != null)
                {
                    // A ProductID that is not an integer is ignored.
                    if (int.TryParse(Request.Params["ProductID"], out inProductId))
                    {
                        ProductList.SelectedValue = inProductId.ToString();
                    }
                }
                LicenceTypeList.SelectedValue = "1";
                // Shows the same 10-days-from-now date, in MM/dd/yyyy, that btnSubmit_Click
                // applies for users who fail the administrator check.
                ExpiryLabel.Text = System.DateTime.Now.AddDays(10).ToString("MM/dd/yyyy");
                if (Request.Params["Domain"] != null)
                {
                    DomainTextBox.Text = Request.Params["Domain"];
                }

                if (Request.Params["PayerID"] == null)
                {
                    return;
                }
                // The substring checks run in order and later matches win. For example,
                // "whmcs-single-quad" selects "4" and leaves RootOrWhmcs true.
                sPayer = Request.Params["PayerID"].ToLower();
                if (sPayer.IndexOf("onepackage") != -1)
                {
                    LicenceTypeList.SelectedValue = "5";
                }
                if (sPayer.IndexOf("single") != -1)
                {
                    LicenceTypeList.SelectedValue = "1";
                }
                if (sPayer.IndexOf("double") != -1)
                {
                    LicenceTypeList.SelectedValue = "2";
                }
                if (sPayer.IndexOf("triple") != -1)
                {
                    LicenceTypeList.SelectedValue = "3";
                }
                if (sPayer.IndexOf("quad") != -1)
                {
                    LicenceTypeList.SelectedValue = "4";
                }
                if (sPayer.IndexOf("five") != -1)
                {
                    LicenceTypeList.SelectedValue = "5";
                }
                if (sPayer.IndexOf("whmcs") == -1)
                {
                    RootOrWhmcs = false;
                }
                else
                {
                    RootOrWhmcs = true;
                }
            }
        }

        #endregion

        // Load initial data into ddls
        private void LoadData()
        {
            // Only called on the first GET; the list items then persist in view state across
            // postbacks. The LicenceTypeList values "1" to "5" are the module counts that
            // checkForm and setDetails read.
            this.ProductList.Items.Add(new ListItem("-- Package --", "0"));
            this.LicenceTypeList.Items.Add(new ListItem(DotNetNuke.Services.Localization.Localization.GetString("SingleModule", this.LocalResourceFile), "1"));
            this.LicenceTypeList.Items.Add(new ListItem(DotNetNuke.Services.Localization.Localization.GetString("TwoModules", this.LocalResourceFile), "2"));
            this.LicenceTypeList.Items.Add(new ListItem(DotNetNuke.Services.Localization.Localization.GetString("ThreeModules", this.LocalResourceFile), "3"));
            this.LicenceTypeList.Items.Add(new ListItem(DotNetNuke.Services.Localization.Localization.GetString("FourModules", this.LocalResourceFile), "4"));
            this.LicenceTypeList.Items.Add(new ListItem(DotNetNuke.Services.Localization.Localization.GetString("FiveModules", this.LocalResourceFile), "5"));
            this.VersionList.Items.Add(new ListItem("-- Version --", "0"));
            this.VersionList.Items.Add(new ListItem("2.05", "2.05"));
            this.VersionList.Items.Add(new ListItem("2.06", "2.06"));
            this.VersionList.Items.Add(new ListItem("2.07", "2.07"));
            this.VersionList.Items.Add(new ListItem("2.08", "2.08"));
            this.VersionList.Items.Add(new ListItem("2.09", "2.09"));
            this.VersionList.Items.Add(new ListItem("2.10", "2.10"));
            this.VersionList.Items.Add(new ListItem("2.11", "2.11"));
            this.VersionList.Items.Add(new ListItem("2.12", "2.12"));
            this.VersionList.Items.Add(new ListItem("2.13", "2.13"));
            this.VersionList.Items.Add(new ListItem("2.14", "2.14"));
            this.VersionList.Items.Add(new ListItem("2.15", "2.15"));
            this.VersionList.Items.Add(new ListItem("2.16", "2.16"));
            this.VersionList.SelectedValue = "2.06";
            this.PaymentMethodList.Items.Add(new ListItem("Month", "Month"));
            this.PaymentMethodList.Items.Add(new ListItem("Year", "Year"));
            this.PaymentMethodList.SelectedValue = "Month";
        }

        // Generates and stores the licence, then enables the payment button
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string strMessage = "";
            string[] saVersion;
            int iCurRole;
            // checkForm must run first. Besides validating, it fills aRolesToBeCreated, which is
            // read further down in this method.
            if (checkForm(out strMessage))
            {
                IConfigSource objConfig = new IConfigSource();
                objConfig.BwFe0TmSQ(1.4);
                // Turns the selected count into the tier word that OnLoad's ReferenceID branch
                // later maps back to a count.
                switch (LicenceTypeList.SelectedValue.ToLower())
                {
                    case "1":
                        objConfig.Dt75OIlSG("Single");
                        break;
                    case "2":
                        objConfig.Dt75OIlSG("Double");
                        break;
                    case "3":
                        objConfig.Dt75OIlSG("Triple");
                        break;
                    case "4":
                        objConfig.Dt75OIlSG("Quad");
                        break;
                    case "5":
                        objConfig.Dt75OIlSG("Five");
                        break;
                    case "one package":
                        objConfig.Dt75OIlSG("One Package");
                        break;
                }

                objConfig.aUv07Hq5a(objSec.InputFilter(ProductList.SelectedItem.Text.Trim(), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup | DotNetNuke.Security.PortalSecurity.FilterFlag.NoScripting));
                // Splits the version on '.'. For example, "2.06" gives "2" and "06", which are
                // passed separately to obBbbJT5KW and IdDbgjLGvg.
                saVersion = objSec.InputFilter(VersionList.SelectedValue, DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup).Split(new char[] { '.' });
                objConfig.obBbbJT5KW(saVersion[0]);
                objConfig.IdDbgjLGvg(saVersion[1]);
                objConfig.rmwbQsv1ne(PaymentMethodList.SelectedValue);
                objConfig.dbbVkuLR4(objSec.InputFilter(CompanyTextBox.Text.Trim(), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup));
                objConfig.SkNHnVTQb(objSec.InputFilter(EmailTextBox.Text.Trim(), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup));
                iCurRole = base.PortalSettings.AdministratorRoleId;
                if (DotNetNuke.Security.PortalSecurity.IsInRole(iCurRole.ToString()))
                {
                    // For users who pass the administrator check, the YearsList value is added as
                    // years. For example, "2" selected on 03/15 gives an expiry two years later in
                    // MM/dd/yyyy format. The text "Expiry Period" gives "Never".
                    if (YearsList.SelectedValue != "Expiry Period")
                    {
                        objConfig.dR2OQHL3Q(System.DateTime.Now.AddYears(Convert.ToInt32(YearsList.SelectedValue)).ToString("MM/dd/yyyy"));
                    }
                    else
                    {
                        objConfig.dR2OQHL3Q("Never");
                    }
                }
                else
                {
                    objConfig.dR2OQHL3Q(System.DateTime.Now.AddDays(10).ToString("MM/dd/yyyy"));
                }

                // The domain is passed to IConfigSource only when XhOu4CZX1() returns "One
                // Package".
                if (objConfig.XhOu4CZX1() == "One Package")
                {
                    objConfig.CO08ZcPXw(objSec.InputFilter(DomainTextBox.Text.Trim(), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup));
                }

                // Each module code is passed to AJhUODrpX, and then each version id recorded for
                // it is passed to GlrPaJYgX together with the code.
                foreach (string sKey in aRolesToBeCreated.Keys)
                {
                    objConfig.AJhUODrpX(sKey);
                    if (aRolesToBeCreated[sKey] != null && aRolesToBeCreated[sKey].Count > 0)
                    {
                        foreach (string sId in aRolesToBeCreated[sKey])
                        {
                            objConfig.GlrPaJYgX(sKey, sId);
                        }
                    }
                }
                objConfig.HU1bIOVGy1(System.DateTime.Now.Date);
                objConfig.rKUbKIbI03(System.DateTime.Now.Date);

                try
                {
                    LicenceInfo objLic = new LicenceInfo();
                    objLic.PortalId = 0;
                    objLic.ProductName = objConfig.nNcbHjxtsv();
                    objLic.Company = objConfig.Ph4soVUWC();
                    // The value is turned into a string and trimmed of whitespace, then of any '0'
                    // characters at either end. For example, "0012300" becomes "123".
                    objLic.CustomerEmail = objConfig.usYaA1Nv8().ToString().Trim().Trim(new char[] { '0' });
                    objLic.MachineCode = objConfig.Hc8b1TA3aY();
                    objLic.CustomerName = objConfig.XhOu4CZX1();
                    objLic.ProductId = Convert.ToInt32(ProductList.SelectedValue);
                    // Domain joins the two getter results with a '.'.
                    objLic.Domain = objConfig.CEBbjSXdud() + "." + objConfig.NtablxfCZF();
                    objLic.ActivationCode = objConfig.rVb7odXHN();
                    objLic.Edition = objConfig.LIStuAsSp();
                    objLic.PurchaseDate = Convert.ToDateTime(objConfig.FWRwI63UK());
                    objLic.Status = ModuleListInput.Value.Trim().Trim(new char[] { ';' });
                    objLic.Comment = ModuleVersionInput.Value.Trim().Trim(new char[] { ';' });
                    objLic.StartDate = objConfig.W39bLFAH4S();
                    objLic.EndDate = objConfig.wAPbmbKJ7C();
                    objLic.Contact = objConfig.FDhnPp5k9();
                    objLic.Phone = objConfig.SYiWNoPcw();
                    objLic.Country = objConfig.FCxkSRV23();
                    // The span is PurchaseDate minus the current time. Any date before now gives a
                    // negative span, so the licence is marked as a trial. Only a date more than 30
                    // days ahead gives a non-trial licence.
                    TimeSpan tsPeriod = objLic.PurchaseDate - System.DateTime.Now;
                    if (tsPeriod.TotalDays <= 30)
                    {
                        objLic.IsTrial = true;
                    }
                    else
                    {
                        objLic.IsTrial = false;
                    }
                    // UserCount is filled with the id of the current user.
                    objLic.UserCount = base.UserId;
                    // vpmQ3ohm7() is called before Omfb9P9jAU.OuterXml is read into LicenceKey,
                    // and that order is kept here.
                    objConfig.vpmQ3ohm7();
                    objLic.LicenceKey = objConfig.Omfb9P9jAU.OuterXml;

                    LicenceGateway objLics = new LicenceGateway();
                    // The current time is passed as the positional argument between EndDate and
                    // Status.
                    objLics.AddLicence(objLic.PortalId, objLic.ProductName, objLic.ProductId, objLic.CustomerName, objLic.CustomerEmail, objLic.MachineCode, objLic.Domain, objLic.ActivationCode, objLic.Edition, objLic.PurchaseDate, objLic.Company, objLic.Contact, objLic.Phone, objLic.Country, objLic.StartDate, objLic.EndDate, System.DateTime.Now, objLic.Status, objLic.Comment, objLic.IsTrial, objLic.UserCount, objLic.LicenceKey);

                    // After the licence is saved, the form cannot be submitted again and payment
                    // becomes possible. CommandArgument carries the licence's unique id to
                    // btnConfigure_Click through view state.
                    GenerateButton.Enabled = false;
                    PayPalButton.Enabled = true;
                    PayPalButton.CommandArgument = objConfig.nNcbHjxtsv();
                }
                catch
                {
                    // Any exception while building or storing the record ends the handler
                    // silently. No warning is shown and the buttons keep their earlier state.
                    return;
                }
            }
            else
            {
                // strMessage holds every message checkForm collected, each followed by "<br/>".
                ShowWarning(strMessage);
            }
        }

        // Writes the licence file into the portal and shows the download link
        private void ShowDownloadLink(string licenceId)
        {
            // Rebuilds an IConfigSource from the stored licence. The file is written to
            // Licences/{QmM4tJO82()}/{nNcbHjxtsv()}/{QmM4tJO82()}.lic under the portal root, and
            // the folder is created in the default folder mapping if it does not exist yet.
            LicenceGateway objLics = new LicenceGateway();
            LicenceInfo objLic = objLics.FindLicenceByUniqueId(licenceId);
            IConfigSource objConfig = new IConfigSource(objLic);
            FolderMappingInfo objMapping = FolderMappingController.Instance.GetDefaultFolderMapping(PortalId);
            string sFolder = "Licences/" + objConfig.QmM4tJO82() + "/" + objConfig.nNcbHjxtsv();
            if (!FolderManager.Instance.FolderExists(PortalId, sFolder))
            {
                FolderManager.Instance.AddFolder(objMapping, sFolder);
            }

            // The physical path and the URL below mirror each other. With getter values X and Y,
            // the file is Licences\X\Y\X.lic under the portal root folder, and the link is
            // /Portals/{PortalId}/Licences/X/Y/X.lic on the portal alias.
            string sPath = string.Concat(new string[] {
                PathUtils.Instance.GetRootFolderMapPath(PortalId),
                "Licences\\",
                objConfig.QmM4tJO82(),
                "\\",
                objConfig.nNcbHjxtsv(),
                "\\",
                objConfig.QmM4tJO82(),
                ".lic" });
            sPath = PathUtils.Instance.MapPath(sPath);
            // ynqFKu9Eo receives the mapped physical path.
            objConfig.ynqFKu9Eo(sPath);

            string sUrl = string.Concat(new string[] {
                Request.Url.Scheme,
                "://",
                PortalSettings.PortalAlias.HTTPAlias,
                "/Portals/",
                PortalId.ToString(),
                "/Licences/",
                objConfig.QmM4tJO82(),
                "/",
                objConfig.nNcbHjxtsv(),
                "/",
                objConfig.QmM4tJO82(),
                ".lic" });
            GenerateButton.Enabled = false;
            DownloadLink.Enabled = true;
            DownloadLink.NavigateUrl = sUrl;
            DownloadLink.Target = "_blank";
        }

        /// <summary>
        /// Collects every localized message, each followed by "&lt;br/&gt;", in sOut and returns
        /// true only when sOut is empty. The "custom" type validates ModulesBox and
        /// ExtraModulesBox. A numeric type validates the hidden inputs against the selected count.
        /// As a side effect, it adds accepted codes and version ids to aRolesToBeCreated, even when
        /// it later returns false.
        /// </summary>
        protected bool checkForm(out string sOut)
        {
            string sError;
            string sModules, sVersions, sMainModules, sExtraModules;
            string[] saModules, saVersions, saIds;
            int inCtr, inNum, inCount;
            sOut = "";
            if (CompanyTextBox.Text.Trim() == "")
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage4", this.LocalResourceFile) + "<br/>";
            }
            if (EmailTextBox.Text.Trim() == "")
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage11", this.LocalResourceFile) + "<br/>";
            }
            else if (!IsValidEmail(EmailTextBox.Text.Trim()))
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage15", this.LocalResourceFile) + "<br/>";
            }
            // Under the "one package" type, a domain is required.
            if (LicenceTypeList.SelectedValue.Trim().ToLower() == "one package" && DomainTextBox.Text.Trim() == "")
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage12", this.LocalResourceFile) + "<br/>";
            }

            if (LicenceTypeList.SelectedValue.Trim().ToLower() == "custom")
            {
                // Main module codes are comma-separated. Commas are trimmed from the ends before
                // filtering, and ';' is trimmed afterwards.
                sMainModules = objSec.InputFilter(ModulesBox.Text.Trim().Trim(new char[] { ',' }), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup).Trim(new char[] { ';' });
                sExtraModules = objSec.InputFilter(ExtraModulesBox.Text.Trim().Trim(new char[] { ',' }), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup);
                if (sMainModules == "")
                {
                    sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage14", this.LocalResourceFile) + "<br/>";
                    return false;
                }
                // Invalid codes are reported but do not stop the loop, so every bad code gets its
                // own message.
                foreach (string sModule in sMainModules.Split(new char[] { ',' }))
                {
                    if (!IsValidModuleCode(sModule))
                    {
                        sOut = sOut + "'" + sModule + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage18", this.LocalResourceFile) + "<br/>";
                    }
                }
                if (sExtraModules.Length > 0)
                {
                    foreach (string sExtra in sExtraModules.Split(new char[] { ',' }))
                    {
                        if (!CheckExtraModule(sMainModules, sExtra, out sError))
                        {
                            sOut = sOut + sError + "<br/>";
                        }
                    }
                }
                return sOut.Length <= 0;
            }

            inCount = 0;
            // A type that is neither "custom" nor an integer skips the module checks. Only the
            // company, email and domain results decide the outcome.
            if (!int.TryParse(LicenceTypeList.SelectedValue.Trim(), out inCount))
            {
                return sOut.Length <= 0;
            }
            if (inCount > 5)
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage3", this.LocalResourceFile) + "<br/>";
                return false;
            }

            // ';' is trimmed from the ends before splitting, so a trailing separator does not
            // count as an extra module. For example, "A;B;" yields two entries.
            sModules = objSec.InputFilter(ModuleListInput.Value.Trim(), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup).Trim(new char[] { ';' });
            sVersions = objSec.InputFilter(ModuleVersionInput.Value.Trim(), DotNetNuke.Security.PortalSecurity.FilterFlag.NoMarkup).Trim(new char[] { ';' });
            saModules = sModules.Split(new char[] { ';' });
            saVersions = sVersions.Split(new char[] { ';' });
            // An empty string still splits into one empty entry, so it is rejected separately.
            // With a count of 3, "A;B" fails as too few and "A;B;C;D" fails as too many. Only an
            // exact match continues.
            if (sModules == "" || saModules.Length < inCount)
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage17", this.LocalResourceFile) + "<br/>";
                return false;
            }
            if (saModules.Length > inCount)
            {
                sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage13", this.LocalResourceFile) + "<br/>";
                return false;
            }

            // An empty entry adds a message and checking continues. A malformed code ends the
            // check at once. A valid code is registered even if it has no version ids.
            for (inCtr = 0; inCtr < inCount; inCtr++)
            {
                if (saModules[inCtr].Trim() == "")
                {
                    sOut = sOut + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage5", this.LocalResourceFile) + "<br/>";
                }
                else
                {
                    if (!IsValidModuleCode(saModules[inCtr].Trim()))
                    {
                        sOut = sOut + "'" + saModules[inCtr].Trim() + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage16", this.LocalResourceFile) + "<br/>";
                        return false;
                    }
                    if (!aRolesToBeCreated.ContainsKey(saModules[inCtr].Trim()))
                    {
                        aRolesToBeCreated.Add(saModules[inCtr].Trim(), new ArrayList());
                    }
                }

                // A version group for a position is optional. Each comma-separated id in it, other
                // than "0", must pass CheckModuleVersion, which also records the id under the
                // module code.
                if (saVersions.Length > inCtr && saVersions[inCtr].Trim() != "")
                {
                    saIds = saVersions[inCtr].Split(new char[] { ',' });
                    for (inNum = 0; inNum < saIds.Length; inNum++)
                    {
                        if (saIds[inNum] != "0")
                        {
                            if (!CheckModuleVersion(saModules[inCtr].Trim(), saIds[inNum], out sError))
                            {
                                sOut = sOut + sError + "<br/>";
                            }
                        }
                    }
                }
            }

            return sOut.Length <= 0;
        }


        private bool IsValidEmail(string id)
        {
            bool bOut;
            bOut = false;
            if (Regex.IsMatch(id, @"^[-A-Za-z0-9_]+(\.[-A-Za-z0-9_]+)*@[-A-Za-z0-9]+(\.[-A-Za-z0-9]+)*$"))
            {
                bOut = true;
            }
            return bOut;
        }
        /// <summary>
        /// Empty input is rejected. Otherwise the id must be one or more groups of three digits,
        /// one of the separators "-", ":", ";" or ",", and three letters. For example, "123-ABC"
        /// and "123-ABC456:DEF" pass, and "12-ABC" fails.
        /// </summary>
        private bool IsValidVersionId(string s)
        {
            bool bOut;
            bOut = true;
            Regex rgx;
            if (s == string.Empty) { return false; }
            rgx = new Regex(@"^((\d){3}[-:;,][A-Za-z]{3})+$",
                      RegexOptions.IgnoreCase);
            if (rgx.IsMatch(s) == false) { return false; }
            return bOut;
        }
        /// <summary>
        /// Requires five alphanumeric groups joined by '-', of lengths 3, 3, 4 or 5, 3 and 3. For
        /// example, "AB1-CD2-EF34-GH5-IJ6" passes. Callers rely on the first group plus its hyphen
        /// being exactly four characters.
        /// </summary>
        private bool IsValidModuleCode(string key)
        {
            bool bOut;
            bOut = false;
            Regex rgx;
            rgx = new Regex(@"^[a-zA-Z0-9]{3}-[a-zA-Z0-9]{3}-[a-zA-Z0-9]{4,5}-[a-zA-Z0-9]{3}-[a-zA-Z0-9]{3}$",
                       RegexOptions.IgnoreCase);
            if (rgx.IsMatch(key) == true) { bOut = true; }
            return bOut;
        }

        /// <summary>
        /// The id must pass IsValidVersionId and must end with the module code minus its first four
        /// characters. That tail must appear after position 0, and the text from its first
        /// occurrence must equal it exactly. For key "AB1-CD2-EF34-GH5-IJ6", the compared tail is
        /// "CD2-EF34-GH5-IJ6". An accepted id is appended to the key's list in aRolesToBeCreated,
        /// and duplicates are kept.
        /// </summary>
        private bool CheckModuleVersion(string key, string id, out string sError)
        {
            int intPos;
            sError = "";
            if (!IsValidVersionId(id))
            {
                sError = "'" + id + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage25", this.LocalResourceFile);
                return false;
            }
            intPos = id.IndexOf(key.Substring(4));
            if (intPos == -1 || intPos == 0)
            {
                sError = "'" + id + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage9", this.LocalResourceFile) + " '" + key + "'";
                return false;
            }
            if (id.Substring(intPos) != key.Substring(4))
            {
                sError = "'" + id + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage11", this.LocalResourceFile) + " '" + key + "'";
                return false;
            }
            if (!aRolesToBeCreated.ContainsKey(key))
            {
                aRolesToBeCreated.Add(key, new ArrayList());
            }
            aRolesToBeCreated[key].Add(id);
            return true;
        }
        /// <summary>
        /// An extra id must pass IsValidVersionId and must not itself be a valid module code. It is
        /// then assigned to the first main code whose tail, from the fifth character onward,
        /// appears in it after position 0. The search stops at that first match. If no code
        /// matches, the id is rejected.
        /// </summary>
        private bool CheckExtraModule(string keys, string ids, out string sError)
        {
            string[] aCodes;
            int inCtr;
            string key;
            sError = "";
            if (!IsValidVersionId(ids))
            {
                sError = "'" + ids + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage22", this.LocalResourceFile);
                return false;
            }
            if (IsValidModuleCode(ids))
            {
                sError = "'" + ids + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage20", this.LocalResourceFile);
                return false;
            }
            aCodes = keys.Split(new char[] { ',' });
            for (inCtr = 0; inCtr < aCodes.Length; inCtr++)
            {
                key = aCodes[inCtr];
                if (ids.IndexOf(key.Substring(4)) > 0)
                {
                    if (!aRolesToBeCreated.ContainsKey(key))
                    {
                        aRolesToBeCreated.Add(key, new ArrayList());
                    }
                    aRolesToBeCreated[key].Add(ids);
                    return true;
                }
            }
            sError = "'" + ids + "' " + DotNetNuke.Services.Localization.Localization.GetString("PurchaseMessage24", this.LocalResourceFile);
            return false;
        }
    }
}
