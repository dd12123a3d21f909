using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Sockets;
using System.Web.Security;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
namespace App.Sessions
{
using System;

using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web.Configuration;

internal class SessionSnapshot
{
    private string accountName;

    private string sourceKey;

    private List<string> tags;

    private DateTime expiresAt;

    private string displayTitle;

    private bool isActive;

    private bool isValid;

    private bool isAnonymous;

    private bool isWithinLimit;

    private string primaryLabel;

    private int tagCount;

    private string region;

    private string fullPath;

    private int itemCount;

    private string ownerName;

    #region Accessors

    public string GetAccountName()
    {
        return accountName;
    }

    public void SetAccountName(string e)
    {
        accountName = e;
    }

    public string GetSourceKey()
    {
        return sourceKey;
    }

    public void SetSourceKey(string e)
    {
        sourceKey = e;
    }

    public List<string> GetTags()
    {
        return tags;
    }

    public void SetTags(List<string> value)
    {
        tags = value;
    }

    public DateTime GetExpiresAt()
    {
        return expiresAt;
    }

    public void SetExpiresAt(DateTime e)
    {
        expiresAt = e;
    }

    public string GetDisplayTitle()
    {
        return displayTitle;
    }

    public void SetDisplayTitle(string e)
    {
        displayTitle = e;
    }

    public bool GetIsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool e)
    {
        isActive = e;
    }

    public bool GetIsValid()
    {
        return isValid;
    }

    public void SetIsValid(bool e)
    {
        isValid = e;
    }

    public bool GetIsAnonymous()
    {
        return isAnonymous;
    }

    public void SetIsAnonymous(bool e)
    {
        isAnonymous = e;
    }

    public bool GetIsWithinLimit()
    {
        return isWithinLimit;
    }

    public void SetIsWithinLimit(bool e)
    {
        isWithinLimit = e;
    }

    public string GetPrimaryLabel()
    {
        return primaryLabel;
    }

    public int GetTagCount()
    {
        return tagCount;
    }

    public string GetRegion()
    {
        return region;
    }

    public void SetRegion(string e)
    {
        region = e;
    }

    public string GetFullPath()
    {
        return fullPath;
    }

    public void SetFullPath(string e)
    {
        fullPath = e;
    }

    public string GetOwnerName()
    {
        return ownerName;
    }

    public void SetOwnerName(string e)
    {
        ownerName = e;
    }

    public int GetItemCount()
    {
        return itemCount;
    }

    #endregion

    // constructor
    internal SessionSnapshot(HostCaching.HostCacheEntry e)
    {
        this.tags = e.lwtw4of5mA();
        this.sourceKey = e.GyUwTEdSRq();
        this.accountName = e.GetContactEmail();
        if (DateTime.TryParse(e.GetExpiryDate(), out this.expiresAt) == false)
        {
            this.expiresAt = DateTime.MaxValue;
            this.isValid = false;
        }
        if (this.expiresAt < DateTime.Parse("9999-12-31"))
        {
            this.isValid = true;

            if (this.expiresAt < DateTime.Now)
            {
                this.isActive = true;
            }
        }

        if (e.GyUwTEdSRq() == "")
        {
            this.isAnonymous = true;
        }

        this.displayTitle = e.O0BwpyxVqE();
        this.isActive = e.iV8wRehYli();
        this.isWithinLimit = e.QjVwJDmrfi(1.4d);
        this.region = e.EVLwzl4mvU();
        this.fullPath = e.GetMajorVersion() + "." + e.GetMinorVersion();
        this.ownerName = e.HCxOFjhV25();
        if (this.isValid == true)
        {
            this.primaryLabel = e.xNbwaprSX5() + "";
        }
        else
        {
            this.primaryLabel = e.xNbwaprSX5();
        }

        this.itemCount = e.BL5O7Z2MZU().Count;
        this.tagCount = e.lwtw4of5mA().Count;
    }
}
}
