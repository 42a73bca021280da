<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/masterreport.master" CodeFile="ZoneTrend.aspx.cs" Inherits="CustomerReportService_ZoneTrend" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table class="filters"><tr><td>Chart</td><td><asp:DropDownList ID="ddcharttype" runat="server"><asp:ListItem>Score</asp:ListItem><asp:ListItem>Sample</asp:ListItem></asp:DropDownList></td><td>Year</td><td><asp:DropDownList ID="ddlYear" runat="server" /></td><td>Question</td><td><asp:DropDownList ID="ddlquestion" runat="server"><asp:ListItem>Overall Service Experience</asp:ListItem><asp:ListItem>Service Advisor Overall</asp:ListItem><asp:ListItem>Vehicle Collection</asp:ListItem><asp:ListItem>Cleanliness</asp:ListItem></asp:DropDownList></td><td><asp:Button ID="btnsearch" runat="server" Text="Search" OnClick="btnsearch_Click1" /></td></tr></table>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
</asp:Content>
