<%@ Application Language="C#" %>
<%@ Import Namespace="VALRELIO.Services.AccessGate.Web.Controller" %>
<script runat="server">
    void Application_Start()
    {
        if (SysSetting.Instance.IsSetupCache)
            ProcessRequest.SetupCache();
    }

    void Application_End()
    {
        ProcessRequest.ResetCache();
    }
</script>
