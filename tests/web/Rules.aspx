<%@ Page Language="C#" %>
<%@ Register Assembly="BinaryImage" Namespace="myControls" TagPrefix="my" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        FileFirst.Binary = BinaryFirst.Binary = BinaryOnly.Binary = BinaryImage.GetFromFile(Server.MapPath("binary.png"));
    }
</script>
<my:BinaryImage ID="FileFirst" runat="server" FixImageSrc="file.png" FixIsDefault="true" />
<my:BinaryImage ID="BinaryFirst" runat="server" FixImageSrc="file.png" />
<my:BinaryImage ID="BinaryOnly" runat="server" FixIsDefault="true" />
<my:BinaryImage ID="FileOnly" runat="server" FixImageSrc="file.png" />
