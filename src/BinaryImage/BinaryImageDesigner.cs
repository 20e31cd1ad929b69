/*
 * Supplies design-time markup for BinaryImage: an img tag pointing at an embedded design picture,
 * carrying the control's width and height when they are set, so the designer never needs image
 * data.
 */
using System.Web.UI.Design;

namespace myControls
{
    /// <summary>
    /// BinaryImage 控件的设计器类
    /// </summary>
    [SupportsPreviewControl(true)]
    public class BinaryImageDesigner : ControlDesigner
    {
      

        /// <summary>
        /// 重写父类方法，获取控件的HTML代码
        /// </summary>
        /// <returns>返回控件的HTML代码</returns>
        public override string GetDesignTimeHtml()
        {
            BinaryImage binaryImg = (BinaryImage)this.Component;
            string imageUrl = binaryImg.Page.ClientScript.GetWebResourceUrl(typeof(BinaryImage), "myControls.WebRes.BinaryImage_Design.png");
           
            string width = (binaryImg.Width.IsEmpty ? string.Empty : string.Format(" Width='{0}' ", binaryImg.Width.ToString()));
            string height = (binaryImg.Height.IsEmpty ? string.Empty : string.Format(" Height='{0}' ", binaryImg.Height.ToString()));
            // The width and height strings carry their own surrounding spaces, so empty values
            // still leave the tag well formed.
            return string.Format("<img border='0' src='{0}'{1}{2} Title='设计模式'>", imageUrl, width, height);
        }
    }
}
