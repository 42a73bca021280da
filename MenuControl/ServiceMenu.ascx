<%@ Control Language="C#" AutoEventWireup="true" Inherits="MenuControl_ServiceMenu" %>
<eo:Menu ID="Menu1" runat="server" CssClass="menu" />
