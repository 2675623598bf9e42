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

// Sets up the table's select-all box. The table is in the page when this is called, unless there
// are no users to list.
function selectAll(e) {
    document.querySelectorAll('.input-checkboxes-users').forEach(c => c.checked = e.target.checked);
}
function initializeDataTable() { document.getElementById('select-all')?.addEventListener('change', selectAll); }
function destroyDataTable() { document.getElementById('select-all')?.removeEventListener('change', selectAll); }
function getSelectedEmails() {
    return Array.from(document.querySelectorAll('.input-checkboxes-users:checked'), c => c.value);
}
function clearAllSelectedEmails() {
    document.querySelectorAll('#select-all, .input-checkboxes-users').forEach(c => c.checked = false);
}
