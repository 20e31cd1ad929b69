using System.Web.UI;

[assembly: WebResource("myControls.WeblRes.BinaryImage_Erro.png", "image/png")]
[assembly: WebResource("myControls.WeblRes.BinaryImage_Desgin.png", "image/png")]
