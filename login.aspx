<%@ Page Language="C#" AutoEventWireup="true" Inherits="login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Customer Satisfaction Portal - Login</title>
    <link id="Link1" runat="server" rel="stylesheet" href="~/Images/site.css" />
    <link id="Link2" runat="server" rel="shortcut icon" href="~/Images/favicon.png" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div class="login">
            <h2><asp:Label ID="LblCompanyName" runat="server" Text="Customer Satisfaction Portal" /></h2>
            <p>User Name<br />
                <asp:TextBox ID="UserName" runat="server" />
                <cc1:RequiredFieldValidator ID="RequiredFieldAdminUserName" runat="server" ControlToValidate="UserName" ErrorMessage="Enter the user name" Display="Dynamic" />
                <ajaxToolkit:ValidatorCalloutExtender ID="RequiredFieldAdminUserName_ValidatorCalloutExtender" runat="server" TargetControlID="RequiredFieldAdminUserName" />
            </p>
            <p>Password<br />
                <asp:TextBox ID="Password" runat="server" TextMode="Password" />
                <cc1:RequiredFieldValidator ID="RequiredFieldAdminPassword" runat="server" ControlToValidate="Password" ErrorMessage="Enter the password" Display="Dynamic" />
                <ajaxToolkit:ValidatorCalloutExtender ID="RequiredFieldAdminPassword_ValidatorCalloutExtender" runat="server" TargetControlID="RequiredFieldAdminPassword" />
            </p>
            <p><asp:CheckBox ID="chkprivacy" runat="server" Text="I have read the Privacy &amp; Disclaimer" /></p>
            <p><asp:Button ID="Login" runat="server" Text="Login" OnClick="AdminLogin_Click" /></p>
            <asp:Label ID="lblMessage1" runat="server" />
            <div id="ShowError" runat="server" visible="false" class="error"><asp:Label ID="ErrorMessage" runat="server" /></div>
        </div>
    </form>
</body>
</html>
