using System.Web.UI;

[assembly: WebResource("myControls.WebRes.BinaryImage_Error.png", "image/png")]
[assembly: WebResource("myControls.WebRes.BinaryImage_Design.png", "image/png")]
