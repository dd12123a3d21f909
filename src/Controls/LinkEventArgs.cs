/*
 * Event arguments that carry one DownloadLinkInfo through the settable link property.
 */
using System.Web.UI;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
	public class LinkEventArgs : System.EventArgs
	{
		public DownloadLinkInfo link { get; set; }
	}
}
