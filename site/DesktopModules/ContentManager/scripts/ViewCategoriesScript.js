// The content view's client actions (ViewCategories): confirmations before the grid's postbacks, and the library viewer.
function ViewDocLibrary(url) { window.open(url, '_blank'); return false; }
function MoveContentAction(title) { return confirm('Move "' + title + '" to the recycle bin?'); }
function MoveDeletedContentAction(title) { return confirm('Delete "' + title + '" for good?'); }
function delCheck() { return confirm('Move the checked items to the recycle bin?'); }
// Copy and Move of a library's documents: their screens get the checked rows' ids (arcIdDictionary holds
// "checkbox client id;ArcId;PermaLink" per row), in a pop-up when the address asks for one (isPopup=true).
function checkedArchiveIds(separator) {
    var ids = [], rows = document.getElementById(cmArcIdDictionary).value.split(',');
    for (var i = 0; i < rows.length; i++) {
        var row = rows[i].split(';'), box = document.getElementById(row[0]);
        if (box && box.checked) ids.push(row[1]);
    }
    return ids.join(separator);
}
function openArchiveAction(url, ids) {
    if (!ids) { alert('Check the documents first.'); return false; }
    if (url.indexOf('isPopup=true') >= 0) window.open(url, '_blank', 'height=250,width=550,scrollbars=yes'); else location.href = url;
    return false;
}
function copyCheck() { var ids = checkedArchiveIds(','); return openArchiveAction(cmCopyArchiveUrl + '&ids=' + encodeURIComponent(ids), ids); }
function moveCheck() { var ids = checkedArchiveIds(';'); return openArchiveAction(cmMoveArchiveUrl + '&Dst=' + encodeURIComponent(ids) + '&Src=', ids); }
