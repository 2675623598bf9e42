// Script functions the components call through IJSRuntime.
function showAlert(id) {
    ['successAlert', 'dangerAlert'].forEach(a => {
        const div = document.getElementById(a);
        if (div) div.style.display = a === id ? 'block' : 'none';
    });
}
function successAlert() { showAlert('successAlert'); }
function dangerAlert() { showAlert('dangerAlert'); }
function reloadPage() { location.href = document.baseURI; }
// The sign-in is stored by the OIDC client in session storage.
function clearAuthData() { sessionStorage.clear(); }
// The report dates are native date inputs, which need no set-up.
function initializeDatePicker() { }

// The select-all box is listened for on the document, because the table is not yet in the page
// when this is called.
function selectAll(e) {
    if (e.target.id === 'select-all')
        document.querySelectorAll('.input-checkboxes-users').forEach(c => c.checked = e.target.checked);
}
function initializeDataTable() { document.addEventListener('change', selectAll); }
function destroyDataTable() { document.removeEventListener('change', selectAll); }
function getSelectedEmails() {
    return Array.from(document.querySelectorAll('.input-checkboxes-users:checked'), c => c.value);
}
function clearAllSelectedEmails() {
    document.querySelectorAll('#select-all, .input-checkboxes-users').forEach(c => c.checked = false);
}
