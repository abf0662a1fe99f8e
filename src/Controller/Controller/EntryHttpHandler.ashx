<%@ WebHandler Language="C#" Class="VALRELIO.Services.AccessGate.Web.Controller.EntryHttpHandler" %>
