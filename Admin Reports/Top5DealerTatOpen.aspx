<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/masterreport.master" Inherits="Admin_Reports_Top5DealerTatOpen" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<asp:Label ID="lblMsg" runat="server" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" OnRowDataBound="GridView1_RowDataBound" />
<asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="true" OnRowDataBound="GridView2_RowDataBound" />
<asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="true" OnRowDataBound="GridView3_RowDataBound" />
<asp:GridView ID="GridView4" runat="server" AutoGenerateColumns="true" OnRowDataBound="GridView4_RowDataBound" />
<asp:GridView ID="GridView5" runat="server" AutoGenerateColumns="true" OnRowDataBound="GridView5_RowDataBound" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
</asp:Content>
