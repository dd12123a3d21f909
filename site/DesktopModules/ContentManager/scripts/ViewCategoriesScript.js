// The content view's client actions (ViewCategories): confirmations before the grid's postbacks, and the library viewer.
function ViewDocLibrary(url) { window.open(url, '_blank'); return false; }
function MoveContentAction(title) { return confirm('Move "' + title + '" to the recycle bin?'); }
function MoveDeletedContentAction(title) { return confirm('Delete "' + title + '" for good?'); }
function delCheck() { return confirm('Move the checked items to the recycle bin?'); }
function copyCheck() { return true; }
function moveCheck() { return true; }
