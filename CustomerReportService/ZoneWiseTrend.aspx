<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/masterreport.master" CodeFile="ZoneWiseTrend.aspx.cs" Inherits="CustomerReportService_ZoneWiseTrend" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table class="filters"><tr><td>Question</td><td><asp:DropDownList ID="ddcharttype" runat="server"><asp:ListItem>Service Experience</asp:ListItem><asp:ListItem>Service Advisor</asp:ListItem><asp:ListItem>Vehicle Collection</asp:ListItem></asp:DropDownList></td><td><asp:Button ID="btnsearch" runat="server" Text="Search" OnClick="btnsearch_Click1" /></td></tr></table>
<asp:HiddenField ID="Mtdnorth" runat="server" /><asp:HiddenField ID="Mtdeast" runat="server" /><asp:HiddenField ID="Mtdsouth" runat="server" /><asp:HiddenField ID="Mtdwest" runat="server" /><asp:HiddenField ID="ytdnorth" runat="server" /><asp:HiddenField ID="ytdeast" runat="server" /><asp:HiddenField ID="ytdsouth" runat="server" /><asp:HiddenField ID="ytdwest" runat="server" /><asp:HiddenField ID="GraphName" runat="server" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
</asp:Content>
