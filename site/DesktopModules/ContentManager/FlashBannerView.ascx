<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.FlashBannerView" %>
<asp:Panel ID="specialListPanel" runat="server" CssClass="cmFlashBanner">
  <div id="ContentPane" runat="server" class="slides"></div>
</asp:Panel>
<script type="text/javascript">
  (function () {
    var pane = document.getElementById("<%= ContentPane.ClientID %>"), style = "<%= SwitchStyle %>", nav = <%= ShowNav %>;
    if (!pane) return;
    pane.style.width = "<%= ImageWidth %>px"; pane.style.height = "<%= ImageHeight %>px"; pane.style.overflow = "hidden";
    var slides = pane.querySelectorAll(".slide"), current = 0;
    if (slides.length == 0) return;
    function show(n) {
      for (var i = 0; i < slides.length; i++) slides[i].style.display = i == n ? "" : "none";
      pane.setAttribute("data-effect", style);
      current = n;
    }
    if (nav) {
      var bar = document.createElement("div"); bar.className = "slidesNav";
      for (var i = 0; i < slides.length; i++) (function (n) {
        var a = document.createElement("a"); a.href = "javascript:void(0)"; a.title = slides[n].getAttribute("data-href"); a.innerHTML = n + 1;
        a.onclick = function () { show(n); }; bar.appendChild(a);
      })(i);
      pane.parentNode.appendChild(bar);
    }
    show(0);
    setInterval(function () { show((current + 1) % slides.length); }, 5000);
  })();
</script>
