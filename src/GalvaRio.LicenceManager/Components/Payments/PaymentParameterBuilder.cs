/*
 * Produces the settings dictionary for the payment options. CreateDefaultParameters supplies the
 * default scheme entry. BuildPaymentParameters starts from that entry and appends HTML help text
 * for the registration model, the licence key model and the cart option, so it returns four
 * entries in all.
 */
using System.Collections.Generic;

namespace GalvaRio.LicenceManager.Components.Payments
{
    public static class PaymentParameterBuilder
    {
        #region Methods

        public static Dictionary<string, string> BuildPaymentParameters()
        {

            // Initialize the dictionary with default values
            Dictionary<string, string> settings = new Dictionary<string, string>() ;
            // The empty dictionary created above is replaced by the one returned here, which
            // already holds fpo_reg_scheme. The keys added below must differ from it, because
            // Dictionary.Add throws ArgumentException on a duplicate key.
            settings = CreateDefaultParameters() ;
            
            // Add the human-readable descriptions for each setting
            settings.Add("fpo_reg_descrip","<p>If you choose the <strong>Registration Payment Model</strong>,</p><ul><li>The user will pay evertime they elect to register for a License Manager enabled module. The amount users are charged is dictated by the <u>Registration Price</u></li><li>If a user has multiple modules in their cart, they may elect to combine the <u>Registration</u> prices into one price by selecting the appropriate radio button.</li><li>When a user deregisters from a module, they will not receive a refund for the purchase.</li></ul>") ;
            settings.Add("fpo_lic_reg_descrip","<p>If you choose the <strong>License Key Payment Model</strong>,</p><ul><li>The user will not pay for each <em>Registration</em> request, but will instead pay for a <em> License Key</em>, which will automatically activate the module(s).</li><li>Because purchasing the license key doesn't actually perform the module registration, it's possible to purchase the License Key, and not register for the module.</li></ul>"); 
            settings.Add("fpo_cart_descrip","<ul><li>Check this if you would rather hide the <u>Shopping Cart icon</u> from the toolbar, and have all cart-related modules appear on the Dashboard page.</li><li>This option is useful if you would rather have no cart-related icon clutter your page.</li></ul>");
            return settings ;
        }

        /// <summary>
        /// Returns a new dictionary on each call, so a caller can add entries without affecting
        /// other callers. The payment scheme defaults to Registration.
        /// </summary>
        public static Dictionary<string, string> CreateDefaultParameters()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>() ;
            settings.Add( "fpo_reg_scheme", "Registration" ) ;  
            return settings ;
        }

        #endregion
    }
}
