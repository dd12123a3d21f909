/*
 * Module control that runs the base LicenceModule initialisation, then builds a Literal, and reads
 * the postback state when the page loads.
 */
using System;
using System.Web.UI;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;

namespace GalvaRio.LicenceManager
{
    public class LicenceStatusControl2 : LicenceModule
    {
        private Literal Lm_response;

        [MethodImpl(MethodImplOptions.NoInlining)]

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Lm_response = new Literal();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            var x = IsPostBack;
        }
    }
}
