using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;

namespace GalvaRio.ContentManager.Controls
{
    public delegate void Add_FlashImage(object sender, FlashImageEventArgs e);

    public delegate void Add_Image(object sender, ImageEventArgs e);

    public delegate void Add_Link(object sender, LinkEventArgs e);

    public delegate void AdvanceSearch_SearchBegin(object sender, MyEventArgs e);

    public delegate void AdvanceSearch_TypeChanged(object sender, MyEventArgs e);
}
