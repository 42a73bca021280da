<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Home.aspx.cs" Inherits="Home" %>
<%@ Register TagPrefix="uc" TagName="Menu" Src="~/MenuControl/MenuControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sales Dashboard</title><link rel="stylesheet" href="Images/site.css" /></head>
<body>
<form id="form1" runat="server">
<uc:Menu ID="Menu1" runat="server" />
<h2>Sales Dashboard - <asp:Label ID="MonthYear" runat="server" /></h2>
<div id="AdminDiv" runat="server">
<asp:LinkButton ID="btnNational" runat="server" Text="National" CssClass="blue_button_right2 active" OnClick="btnNational_Click" />
<asp:LinkButton ID="btnEast" runat="server" Text="East" CssClass="blue_button_right2" OnClick="btnNational_Click" />
<asp:LinkButton ID="btnWest" runat="server" Text="West" CssClass="blue_button_right2" OnClick="btnNational_Click" />
<asp:LinkButton ID="btnNorth" runat="server" Text="North" CssClass="blue_button_right2" OnClick="btnNational_Click" />
<asp:LinkButton ID="btnSouth" runat="server" Text="South" CssClass="blue_button_right2" OnClick="btnNational_Click" />
</div>
<div id="DealerDiv" runat="server">Ranking: <asp:Label ID="DlrRankingCountry" runat="server" /> <asp:Label ID="DlrRankingZone" runat="server" /></div>
<table>
<tr><td>NPS</td><td><div id="QTNPChart" runat="server" class="chart"></div><asp:HiddenField ID="QTNPChartColor" runat="server" /> <asp:Image ID="QTNPIMG" runat="server" /></td></tr>
<tr><td>Hot alerts %</td><td><div id="HotAlerts" runat="server" class="chart"></div><asp:HiddenField ID="HotAlertsColor" runat="server" /> <asp:Image ID="HAIMG" runat="server" /></td></tr>
<tr><td>Sample</td><td><asp:Label ID="HASAMPLE" runat="server" /></td></tr>
<tr><td>NPS sample</td><td><asp:Label ID="QTNPSAMPEL" runat="server" /></td></tr>
</table>
<table><tr><th></th><th>MTD</th><th>YTD</th></tr>
<tr><td>Hot alerts</td><td><asp:Label ID="HAMTD" runat="server" /></td><td><asp:Label ID="HAYTD" runat="server" /></td></tr>
<tr><td>Open</td><td><asp:Label ID="HAMTDOPEN" runat="server" /> <asp:Label ID="HAMMTDOPEN" runat="server" /></td><td><asp:Label ID="HAYTDOPEN" runat="server" /> <asp:Label ID="HAMMYTDOPEN" runat="server" /></td></tr>
<tr><td>Closed</td><td><asp:Label ID="HAMTDCLOSE" runat="server" /> <asp:Label ID="HAMMTDCLOSE" runat="server" /></td><td><asp:Label ID="HAYTDCLOSE" runat="server" /> <asp:Label ID="HAMYTDCLOSE" runat="server" /></td></tr>
<tr><td>Ageing</td><td><asp:Label ID="HAMMTDAGING" runat="server" /></td><td><asp:Label ID="HAMYTDAGING" runat="server" /></td></tr>
<tr><td>TAT</td><td><asp:Label ID="HAMMTDTAT" runat="server" /></td><td><asp:Label ID="HAMYTDTAT" runat="server" /></td></tr>
</table>
Question figures:
<table id="QuestionFigures"><tr><th>Question</th><th>MTD</th><th>YTD</th></tr>
<tr><td>Reasonable time (No %)</td><td><asp:HiddenField ID="MTD1" runat="server" /><%= MTD1.Value %></td><td><asp:HiddenField ID="YTD1" runat="server" /><%= YTD1.Value %></td></tr>
<tr><td>Knowledge (No %)</td><td><asp:HiddenField ID="MTD2" runat="server" /><%= MTD2.Value %></td><td><asp:HiddenField ID="YTD2" runat="server" /><%= YTD2.Value %></td></tr>
<tr><td>Overall delivery (No %)</td><td><asp:HiddenField ID="MTD3" runat="server" /><%= MTD3.Value %></td><td><asp:HiddenField ID="YTD3" runat="server" /><%= YTD3.Value %></td></tr>
<tr><td>Promised (No %)</td><td><asp:HiddenField ID="MTD4" runat="server" /><%= MTD4.Value %></td><td><asp:HiddenField ID="YTD4" runat="server" /><%= YTD4.Value %></td></tr>
<tr><td>Delivery timeline (No %)</td><td><asp:HiddenField ID="MTD5" runat="server" /><%= MTD5.Value %></td><td><asp:HiddenField ID="YTD5" runat="server" /><%= YTD5.Value %></td></tr>
<tr><td>Clean condition (No %)</td><td><asp:HiddenField ID="MTD6" runat="server" /><%= MTD6.Value %></td><td><asp:HiddenField ID="YTD6" runat="server" /><%= YTD6.Value %></td></tr>
<tr><td>Commitment (No %)</td><td><asp:HiddenField ID="MTD7" runat="server" /><%= MTD7.Value %></td><td><asp:HiddenField ID="YTD7" runat="server" /><%= YTD7.Value %></td></tr>
<tr><td>Payment experience (No %)</td><td><asp:HiddenField ID="MTD8" runat="server" /><%= MTD8.Value %></td><td><asp:HiddenField ID="YTD8" runat="server" /><%= YTD8.Value %></td></tr>
<tr><td>Loan taken (No %)</td><td><asp:HiddenField ID="MTD9" runat="server" /><%= MTD9.Value %></td><td><asp:HiddenField ID="YTD9" runat="server" /><%= YTD9.Value %></td></tr>
</table>
</form>
</body>
</html>
