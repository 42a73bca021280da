<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/masterreport.master" Inherits="Admin_Reports_MonthWiseOpenCount" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<asp:Label ID="lblMsg" runat="server" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound"><Columns><asp:BoundField DataField="Month" HeaderText="Month" /><asp:BoundField DataField="Hot Alerts" HeaderText="Hot Alerts" /><asp:BoundField DataField="Open Count" HeaderText="Open Count" /><asp:BoundField DataField="Year" HeaderText="Year" /></Columns></asp:GridView>
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
</asp:Content>
