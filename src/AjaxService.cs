/*
 * Answers authenticated JSON requests by reading the request content as a VerifyObject, picking a
 * handler by its FunctionName and writing that handler's JSON string back as the response body.
 * OperateVerify is the only handler, and it checks the submitted value against a pattern taken
 * from the content type field definitions.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using DotNetNuke;
using DotNetNuke.Framework;
using DotNetNuke.Services.Localization;
using DotNetNuke.Common;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Common.Utilities;
namespace GalvaRio.ContentManager
{
    public class AjaxService : BaseHttpHandler
    {
        /// <summary>
        /// Gets the content MIME type.
        /// </summary>
        public override string ContentMimeType
        {
            get
            {
                return "application/json";
            }
        }
        /// <summary>
        /// Only the "lo_l" field type is checked; for any other type the VerifyResults is
        /// serialized without setting VerifyResult or VerifyMsg. VerifyMsg is left empty whether
        /// the check passes or fails.
        /// </summary>
        private string OperateVerify(VerifyObject verifyz)
        {
            VerifyResults result = new VerifyResults();
            if (verifyz.FieldType == "lo_l")
            {
                // The field value is tested as a regular expression against the pattern returned
                // for ArchiveInfo.EmailType; unless that pattern is anchored, a match anywhere in
                // the value counts as "Right".
                if (Regex.IsMatch(verifyz.FieldValue, ContentTypeFieldDefController.GetDisplayNameKey(ArchiveInfo.EmailType)))
                {
                    result.VerifyResult = "Right";
                    result.VerifyMsg = "";
                }
                else
                {
                    result.VerifyResult = "Error";
                    result.VerifyMsg = "";
                }
            }
            return result.ToJson();
        }

        /// <summary>
        /// Handles the request.
        /// </summary>
        public override void HandleRequest()
        {
            string result = "";
            VerifyObject verify = Content.FromJson<VerifyObject>();
            // An unknown or missing function name leaves result as the empty string, so an empty
            // body is written.
            switch (verify.FunctionName)
            {
                case "OperateVerify":
                    result = OperateVerify(verify);
                    break;
                default: break;
            }
            Response.Write(result);
        }

        /// <summary>
        /// Validates the parameters.
        /// </summary>
        /// <returns></returns>
        public override bool ValidateParameters()
        {
            // Every request passes this check, so no parameters are validated before HandleRequest
            // runs.
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has permission.
        /// </summary>
        public override bool HasPermission
        {
            get
            {
                // Any signed-in user passes; no role or module permission is consulted.
                return Context.User.Identity.IsAuthenticated;
            }
        }
    }
}
