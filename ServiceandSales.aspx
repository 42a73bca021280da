<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ServiceandSales.aspx.cs" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Choose a survey</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Customer Satisfaction Portal</h2>
        <p><a id="lnkSales" href="Home.aspx<%= PandaCode %>">Sales</a></p>
        <p><a id="lnkService" href="ServiceHome.aspx<%= PandaCode %>">Service</a></p>
    </form>
</body>
</html>
