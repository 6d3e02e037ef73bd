<%@ Page Language="C#" MasterPageFile="~/Site.Master" Inherits="Import" Title="Excel Import" %>

<asp:Content ID="cntImport" ContentPlaceHolderID="cphMain" runat="server">
    <script type="text/javascript">
        // Asks before the existing records of the form and quarter are deleted; on OK the page
        // posts back with the argument "Delete", which imports the kept records.
        function ConfirmDelete() {
            if (confirm('Existing records of the selected form and quarter will be deleted before the import.\nDo you want to continue?')) {
                document.getElementById('<%= hdnDeleteExistingRecords.ClientID %>').value = '1';
                __doPostBack('<%= updatePanel.UniqueID %>', 'Delete');
            }
        }

        // Sets the text of the delete box for the chosen import type.
        function ChangeText() {
            var salary = document.getElementById('<%= rdbSalaryImport.ClientID %>');
            var text = document.getElementById('<%= lblCheckBoxText.ClientID %>');
            if (text) {
                text.innerHTML = (salary && salary.checked) ? 'Delete Existing Salary Records' : 'Delete Existing Deduction &amp; Challan Records';
            }
        }

        // Salary details are imported for the year: Form 24Q, quarter 4, both fixed.
        // Deductions and challans let the user pick the form and quarter.
        function ImportType() {
            var salary = document.getElementById('<%= rdbSalaryImport.ClientID %>');
            var form = document.getElementById('<%= cmbForm.ClientID %>');
            var quarter = document.getElementById('<%= cmbQuarter.ClientID %>');
            var isSalary = salary != null && salary.checked;
            if (isSalary) {
                form.value = '1';
                quarter.value = '4';
            }
            form.disabled = isSalary;
            quarter.disabled = isSalary;
        }

        // As EnableDisableCheckBox does on the server: with chkMaster ticked only the deductee masters
        // are loaded, so no existing records are deleted.
        function OnlyMaster() {
            var master = document.getElementById('<%= chkMaster.ClientID %>');
            var deleteRecords = document.getElementById('<%= chkDeleteRecords.ClientID %>');
            if (deleteRecords) {
                deleteRecords.checked = !master.checked;
                deleteRecords.disabled = master.checked;
            }
        }

        function ShowAlert() {
            alert('Data imported successfully.');
        }

        // Keeps the session alive while a queued import runs: loads a page of the site in the hidden frame.
        function ResetSessionTimeout() {
            document.getElementById('<%= ifrmSession.ClientID %>').src = '../Shared/Home.aspx';
        }
    </script>

    <asp:ScriptManager ID="scriptManager" runat="server" />

    <asp:UpdatePanel ID="updatePanel" runat="server">
        <Triggers>
            <asp:PostBackTrigger ControlID="btnImport" />
        </Triggers>
        <ContentTemplate>
            <asp:HiddenField ID="hdnDeleteExistingRecords" runat="server" Value="0" />
            <asp:HiddenField ID="hdnFinYear" runat="server" />
            <asp:HiddenField ID="hdnEnableButton" runat="server" />
            <asp:HiddenField ID="hdnIsQuarterLocked" runat="server" />
            <asp:HiddenField ID="hdnHide" runat="server" />
            <asp:Timer ID="UpdateTimer" runat="server" Interval="60000" OnTick="UpdateTime_Tick" />

            <table class="import">
                <tr>
                    <td>Import</td>
                    <td>
                        <asp:RadioButton ID="rdbDedChallanImport" runat="server" GroupName="ImportType" Checked="true"
                            Text="Deduction &amp; Challan" onclick="ChangeText();ImportType();" />
                        <asp:RadioButton ID="rdbSalaryImport" runat="server" GroupName="ImportType"
                            Text="Salary Details" onclick="ChangeText();ImportType();" />
                    </td>
                </tr>
                <tr>
                    <td>Form</td>
                    <td>
                        <asp:DropDownList ID="cmbForm" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ShowHideOnlyMasters" />
                        <asp:CheckBox ID="chkMaster" runat="server" Visible="false" onclick="OnlyMaster()" />
                    </td>
                </tr>
                <tr>
                    <td>Quarter</td>
                    <td><asp:DropDownList ID="cmbQuarter" runat="server" /></td>
                </tr>
                <tr>
                    <td>Excel file (.xls)</td>
                    <td><asp:FileUpload ID="uploadfile" runat="server" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td id="tdCustID" runat="server">
                        <asp:CheckBox ID="chkCustID" runat="server" />
                        <asp:Label ID="lblCustID" runat="server" AssociatedControlID="chkCustID" Text="Match deductees by Customer ID (Reference No.)" />
                    </td>
                </tr>
                <tr>
                    <td></td>
                    <td>
                        <asp:CheckBox ID="chkDeleteRecords" runat="server" />
                        <asp:Label ID="lblCheckBoxText" runat="server" AssociatedControlID="chkDeleteRecords" Text="Delete Existing Deduction &amp; Challan Records" />
                    </td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td>
                        <asp:HyperLink ID="hlnkOpenErrors" runat="server" Target="_blank" />
                        <asp:HyperLink ID="hlnkOpenWarnings" runat="server" Target="_blank" />
                    </td>
                </tr>
                <tr>
                    <td></td>
                    <td>
                        <asp:Label ID="lblStatus" runat="server" />
                        <asp:Label ID="lblImportStatus" runat="server" />
                        <asp:Label ID="lblStatus_Of_File" runat="server" />
                    </td>
                </tr>
            </table>
            <iframe id="ifrmSession" runat="server" style="display: none"></iframe>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
