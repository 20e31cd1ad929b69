<%@ Page Language="C#" %>
<%@ Register Assembly="BinaryImage" Namespace="myControls" TagPrefix="my" %>
<script runat="server">
    // Binary is kept in a field only: set it on every request, the picture's own request included.
    void Page_Load(object sender, EventArgs e)
    {
        FromBytes.Binary = BinaryImage.GetFromFile(Server.MapPath("sample.png"));
    }
</script>
<!DOCTYPE html>
<html>
<head><title>BinaryImage example</title></head>
<body>
    <p>From bytes: <my:BinaryImage ID="FromBytes" runat="server" /></p>
    <p>From a file: <my:BinaryImage ID="FromFile" runat="server" FixImageSrc="fixed.png" FixIsDefault="true"
        Width="192" Height="128" ImageAlign="Middle" ToolTip="A fixed picture" CssClass="framed" /></p>
    <p>Not initialised: <my:BinaryImage ID="Empty" runat="server" /></p>
</body>
</html>
