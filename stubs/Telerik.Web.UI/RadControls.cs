// Stand-in for Telerik.Web.UI.RadComboBox and the progress controls (Telerik.Web.UI.dll). RadComboBox is a
// drop-down list keeping its items and selection over postback; with AutoPostBack a change posts back and
// raises SelectedIndexChanged. RadProgressArea shows the values the running request put in
// RadProgressContext.Current.
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
        public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue) { Text = text; OldText = oldText; Value = value; OldValue = oldValue; }
        public string Text { get; private set; }
        public string OldText { get; private set; }
        public string Value { get; private set; }
        public string OldValue { get; private set; }
    }

    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);

    /// <summary>
    /// Built on DropDownList, so items are ListItems and FindItemByValue and FindItemByText return
    /// a ListItem, not a RadComboBoxItem as in Telerik.
    /// </summary>
    public class RadComboBox : DropDownList
    {
        string _oldText = "", _oldValue = "";
        public new event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

        public ListItem FindItemByValue(string value) { return Items.FindByValue(value); }
        public ListItem FindItemByText(string text) { return Items.FindByText(text); }

        protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            if (SelectedItem != null) { _oldText = SelectedItem.Text; _oldValue = SelectedItem.Value; }
            return base.LoadPostData(postDataKey, postCollection);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, new RadComboBoxSelectedIndexChangedEventArgs(SelectedItem == null ? "" : SelectedItem.Text, _oldText, SelectedValue, _oldValue));
        }

        // a data source of ListItems (text and value) is taken as it is
        protected override void PerformDataBinding(IEnumerable dataSource)
        {
            var items = dataSource == null ? null : dataSource.Cast<object>().ToList();
            if (items == null || items.Count == 0 || !(items[0] is ListItem) || DataTextField != "") { base.PerformDataBinding(items); return; }
            if (!AppendDataBoundItems) Items.Clear();
            foreach (ListItem item in items) Items.Add(new ListItem(item.Text, item.Value));
        }

        // a selection set item by item keeps the last one, as Telerik's does
        protected override void OnPreRender(EventArgs e)
        {
            var selected = Items.Cast<ListItem>().Where(i => i.Selected).ToList();
            foreach (var item in selected.Take(selected.Count - 1)) item.Selected = false;
            base.OnPreRender(e);
        }
    }

    public class ProgressAreaStrings
    {
        public string Total { get; set; } = "Total";
        public string TotalFiles { get; set; } = "Total files";
        public string Uploaded { get; set; } = "Uploaded";
        public string UploadedFiles { get; set; } = "Uploaded files";
        public string CurrentFileName { get; set; } = "";
    }

    public class RadProgressContext
    {
        public object PrimaryTotal { get; set; }
        public object PrimaryValue { get; set; }
        public object PrimaryPercent { get; set; }
        public object SecondaryTotal { get; set; }
        public object SecondaryValue { get; set; }
        public object SecondaryPercent { get; set; }
        public object CurrentOperationText { get; set; }
        public object Speed { get; set; }
        public object TimeEstimated { get; set; }
        public bool OperationComplete { get; set; }

        public static RadProgressContext Current
        {
            get
            {
                var items = HttpContext.Current.Items;
                return (RadProgressContext)(items["RadProgressContext"] ?? (items["RadProgressContext"] = new RadProgressContext()));
            }
        }
    }

    /// <summary>
    /// Renders nothing, whereas Telerik's progress manager emits the client script that the
    /// progress area needs to poll for upload progress.
    /// </summary>
    public class RadProgressManager : WebControl
    {
        protected override void Render(HtmlTextWriter writer) { }
    }

    public class RadProgressArea : WebControl
    {
        public RadProgressArea() : base(HtmlTextWriterTag.Div) { }
        public string HeaderText { get; set; }
        /// <summary>
        /// RenderContents never reads ProgressIndicators and writes the same lines whenever a
        /// context exists, unlike Telerik, whose area shows only the chosen indicators.
        /// </summary>
        public Upload.ProgressIndicators ProgressIndicators { get; set; } = (Upload.ProgressIndicators)4095;
        public ProgressAreaStrings Localization { get; } = new ProgressAreaStrings();

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var progress = HttpContext.Current.Items["RadProgressContext"] as RadProgressContext;
            if (progress == null) return;
            writer.Write("<div class=\"ruProgressHeader\">" + HttpUtility.HtmlEncode(HeaderText) + "</div>");
            writer.Write("<div>" + HttpUtility.HtmlEncode(Localization.Total) + ": " + progress.PrimaryValue + " / " + progress.PrimaryTotal + " (" + progress.PrimaryPercent + "%)</div>");
            writer.Write("<div>" + HttpUtility.HtmlEncode(Localization.TotalFiles) + ": " + progress.SecondaryValue + " / " + progress.SecondaryTotal + " (" + progress.SecondaryPercent + "%)</div>");
            writer.Write("<div>" + HttpUtility.HtmlEncode(Localization.CurrentFileName) + " " + HttpUtility.HtmlEncode(Convert.ToString(progress.CurrentOperationText)) + "</div>");
        }
    }
}

namespace Telerik.Web.UI.Upload
{
    [Flags]
    public enum ProgressIndicators
    {
        TotalProgressBar = 1, TotalProgress = 2, TotalProgressPercent = 4, RequestSize = 8, FilesCountBar = 16, FilesCount = 32, FilesCountPercent = 64,
        SelectedFilesCount = 128, CurrentFileName = 256, TimeElapsed = 512, TimeEstimated = 1024, TransferSpeed = 2048
    }
}
