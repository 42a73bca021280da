<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/masterreport.master" CodeFile="ServiceSummaryReport.aspx.cs" Inherits="ServiceSummaryReport_ServiceSummaryReport" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
Summary <asp:DropDownList ID="ddlregion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlregion_SelectedIndexChanged"><asp:ListItem>Employee Summary</asp:ListItem><asp:ListItem>Dealer Summary</asp:ListItem><asp:ListItem>City Summary</asp:ListItem><asp:ListItem>Zone Summary</asp:ListItem><asp:ListItem>RSM Summary</asp:ListItem></asp:DropDownList>
<div id="RSM" runat="server">RSM <asp:DropDownList ID="ddlrsm" runat="server" /></div>
<div id="DealerCode" runat="server">Dealer code <asp:DropDownList ID="ddldealercode" runat="server" /></div>
<div id="employeetype" runat="server">Employee type <asp:DropDownList ID="ddlemployeetype" runat="server"><asp:ListItem>--Select--</asp:ListItem><asp:ListItem>Supervisor</asp:ListItem></asp:DropDownList></div>
<div id="name" runat="server">Name <asp:DropDownList ID="ddllblname" runat="server" /></div>
<div id="City" runat="server">City <asp:DropDownList ID="ddlcity" runat="server" /></div>
<div id="year" runat="server">Year <asp:DropDownList ID="ddlYear" runat="server" /></div>
<div id="period" runat="server">Month <asp:DropDownList ID="ddlperiod" runat="server"><asp:ListItem Value="0">--All--</asp:ListItem><asp:ListItem Value="1">January</asp:ListItem><asp:ListItem Value="2">February</asp:ListItem><asp:ListItem Value="3">March</asp:ListItem><asp:ListItem Value="4">April</asp:ListItem><asp:ListItem Value="5">May</asp:ListItem><asp:ListItem Value="6">June</asp:ListItem><asp:ListItem Value="7">July</asp:ListItem><asp:ListItem Value="8">August</asp:ListItem><asp:ListItem Value="9">September</asp:ListItem><asp:ListItem Value="10">October</asp:ListItem><asp:ListItem Value="11">November</asp:ListItem><asp:ListItem Value="12">December</asp:ListItem></asp:DropDownList></div>
<div id="Zone" runat="server">Zone <asp:DropDownList ID="ddlzone" runat="server"><asp:ListItem Value="">--Select--</asp:ListItem><asp:ListItem>East</asp:ListItem><asp:ListItem>West</asp:ListItem><asp:ListItem>North</asp:ListItem><asp:ListItem>South</asp:ListItem></asp:DropDownList></div>
<asp:Button ID="btnsearch" runat="server" Text="Search" OnClick="btnsearch_Click" />
<h3><asp:Label ID="TrendName" runat="server" /></h3>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" AllowPaging="true" PageSize="2" OnPageIndexChanging="GridView1_PageIndexChanging" />
</asp:Content>
