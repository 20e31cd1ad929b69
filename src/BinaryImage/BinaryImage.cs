/*
 * Renders an img tag whose src points back to the current page with a BinaryImage query value
 * equal to the control's ClientID, and on that second request it sends raw image bytes instead of
 * the page. The bytes come from the Binary array or from the file at FixImageSrc, and FixIsDefault
 * decides which one is used first. OnLoad detects the image request through IsImageShowing and
 * ends the response, so Render runs only for the ordinary page request. When neither source is
 * set, an embedded error picture is shown instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Collections.Specialized;
using System.IO; 

namespace myControls
{
    [ToolboxData("<{0}:BinaryImage runat=server></{0}:BinaryImage>")]
    [Designer(typeof(BinaryImageDesigner))]
    [Description("")]

    public class BinaryImage : WebControl
    {
        /// <summary>
        /// Held only in a field, not in ViewState, so it must be assigned again on the image
        /// request, before this control's load phase, or that request cannot use it.
        /// </summary>
        private byte[] m_Binary;
        /// <summary>
        /// When true, the file at FixImageSrc takes precedence over Binary; when false, Binary
        /// takes precedence and the file is the fallback. Like Binary, it is not kept in ViewState.
        /// </summary>
        private bool m_FixIsDefault;
        
        public BinaryImage()
        {
           
        }
  
        [Description("图片二进制数据"), Browsable(false)]

        public byte[] Binary
        {
            get
            {
                return m_Binary;
            }
            set
            {
                m_Binary = value;
            }
        }

        [Description("是否以固定图片为首选项：true优先显示固定图片，false则优先显示二进制图片")]
        [DefaultValue(false)]

        public bool FixIsDefault
        {
            get
            {
                return m_FixIsDefault;

            }
            set
            {
                m_FixIsDefault = value;

            }
           
        }

        /// <summary>
        /// 获取或设置值，该值指示要为 BinaryImage 显示的文本图片的 URL
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(ImageUrlEditor), typeof(UITypeEditor))]
        [Description("设置固定图片地址")]
        public virtual string FixImageSrc
        {
            get
            {
                object saved = this.ViewState["FixImageSrc"];
                // A missing ViewState entry reads as an empty string, which IsNothing treats as no
                // file source.
                return ((saved == null) ? string.Empty : saved.ToString());
            }
            set
            {
                this.ViewState["FixImageSrc"] = value;
            }
        }



        /// <summary>
        /// 获取或设置对齐方式
        /// </summary>
        [Description("图片对齐方式")]
        [DefaultValue(ImageAlign.NotSet)]
        [Category("Layout")]
        public virtual ImageAlign ImageAlign
        {
            get
            {
                object saved = this.ViewState["ImageAlign"];
                if (saved != null)
                {
                    return (ImageAlign)saved;
                }

                return ImageAlign.NotSet;
            }
            set
            {
                // Accepts NotSet through TextTop; any other integer cast to the enum is rejected
                // before it reaches ViewState.
                if (value < ImageAlign.NotSet || value > ImageAlign.TextTop)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.ViewState["ImageAlign"] = value;
            }
        }

        private bool IsImageShowing
        {
            get
            {
                try
                {
                    // The Request indexer searches the query string, form, cookies and server
                    // variables. The request counts as an image request only when the value equals
                    // this control's ClientID, so several BinaryImage controls on one page each
                    // answer only their own URL. Any exception, such as having no Page yet, yields
                    // false.
                    return this.Page.Request["BinaryImage"] != null && this.Page.Request["BinaryImage"] == this.ClientID;
                }
                catch
                {
                    return false;
                }
            }
        }

        private bool IsNothing
        {
            get
            {
                // True only when both sources are absent: Binary is null or empty and FixImageSrc
                // is empty.
                if ((Binary == null || Binary.Length == 0)&& string.IsNullOrEmpty(FixImageSrc))
                {
                    return true;
                }
                
                return false;
            }
        }

        protected virtual string ImageUrl
        {
            get
            {
                NameValueCollection col = new NameValueCollection();
                col.Add("BinaryImage", this.ClientID);
                // For the request /a.aspx?id=5 and ClientID img1, the result is
                // /a.aspx?id=5&BinaryImage=img1.
                return BuildUrlString(col);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad. On a matching request that has a source, RenderImage ends
            // the response, so nothing after it runs for that request.
            if (this.IsImageShowing)
            {
                if (!this.IsNothing)
                    this.RenderImage();
            }
            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The tag is written by hand instead of through base rendering, so only the attributes
            // below appear, followed by a bare closing angle bracket.
            writer.WriteBeginTag("img");
           
            if (this.TabIndex != 0)
            {
                writer.WriteAttribute("tabindex", this.TabIndex.ToString());
            }
            writer.WriteAttribute("border", "0");
            if (!this.IsNothing)
            {
                // The third argument asks for HTML-encoding of the URL, which can contain
                // ampersands from the query string.
                writer.WriteAttribute("src", this.ImageUrl, true);
                writer.WriteAttribute("Title", this.ToolTip);
            }
            else
            {
                // When neither source is set, an embedded resource is shown with a fixed title,
                // and this URL triggers no image request.
                writer.WriteAttribute("src", this.Page.ClientScript.GetWebResourceUrl(typeof(BinaryImage), "myControls.WebRes.BinaryImage_Error.png"));
                writer.WriteAttribute("Title", "控件未曾初始化");
            }
            writer.WriteAttribute("id", this.ClientID + "_image");
            if (!string.IsNullOrEmpty(this.CssClass))
                writer.WriteAttribute("Class", this.CssClass);

            // Width and height are copied from the WebControl unit values as text, for example
            // 120px.
            if (!base.Width.IsEmpty)
                writer.WriteAttribute("Width", base.Width.ToString());
            if (!this.Height.IsEmpty)
                writer.WriteAttribute("Height", base.Height.ToString());
            ImageAlign align = this.ImageAlign;
            if (align != ImageAlign.NotSet)
            {
                string text;
                switch (align)
                {
                    case ImageAlign.Left:
                        text = "left";
                        break;

                    case ImageAlign.Right:
                        text = "right";
                        break;

                    case ImageAlign.Baseline:
                        text = "baseline";
                        break;

                    case ImageAlign.Top:
                        text = "top";
                        break;

                    case ImageAlign.Middle:
                        text = "middle";
                        break;

                    case ImageAlign.Bottom:
                        text = "bottom";
                        break;

                    case ImageAlign.AbsBottom:
                        text = "absbottom";
                        break;

                    case ImageAlign.AbsMiddle:
                        text = "absmiddle";
                        break;

                    // The setter rejects values outside NotSet through TextTop, and NotSet is
                    // skipped above, so TextTop is the only valid value that reaches this case.
                    default:
                        text = "texttop";
                        break;
                }
                writer.WriteAttribute("align", text);
            }
            writer.Write(HtmlTextWriter.TagRightChar);
        }

        /// <summary>
        /// 呈现图片流，输出图片
        /// </summary>
        private void RenderImage()
        {
            byte[] byteImg;
            // With FixIsDefault true and FixImageSrc "~/a.png", the file is read even when Binary
            // is filled; with FixImageSrc empty, Binary is used. Because IsNothing was false, the
            // branch chosen in either case has a source present.
            if (FixIsDefault)
            {
                byteImg = string.IsNullOrEmpty(this.FixImageSrc) ? Binary : GetFromFile(this.Page.Server.MapPath(FixImageSrc));
            }
            else
            {
                // With FixIsDefault false, a non-empty Binary is used; otherwise the virtual path
                // in FixImageSrc is mapped to a disk path and the file is read.
                byteImg = (Binary == null || Binary.Length == 0) ? GetFromFile(this.Page.Server.MapPath(FixImageSrc)) : Binary;
            }
            
            RenderImage(byteImg);
        }



        /// <summary>
        /// Merges the pairs in col into the current query string and appends the result to the
        /// request path.
        /// </summary>
        private string BuildUrlString(NameValueCollection col)
        {
            string path = this.Page.Request.Path;
            NameValueCollection queryString = this.Page.Request.QueryString;
            // With no existing query string, the pairs from col are joined without encoding.
            // Substring(1) drops the leading ampersand, so col must hold at least one pair.
            if ((queryString == null) || (queryString.Count <= 0))
            {
                string query = "";
                for (int i = 0; i < col.Count; i++)
                {
                    query = query + "&" + col.Keys[i] + "=" + col[i];
                }
                return (path + "?" + query.Substring(1));
            }
            // Works on a copy so the request's own collection is left unchanged. Keys are
            // lowercased only in the lookup array, and the copy keeps their original casing.
            NameValueCollection destination = new NameValueCollection(queryString);
            string[] allKeys = destination.AllKeys;
            for (int i = 0; i < allKeys.Length; i++)
            {
                if (allKeys[i] != null)
                    allKeys[i] = allKeys[i].ToLower();
            }
            for (int j = 0; j < col.Count; j++)
            {
                // A key that is already present is overwritten instead of being added a second
                // time.
                if (Array.IndexOf(allKeys, col.Keys[j].ToLower()) < 0)
                    destination.Add(col.Keys[j], col[j]);
                else
                    destination[col.Keys[j]] = col[j];
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < destination.Count; i++)
            {
                builder.Append("&");
                builder.Append(HttpUtility.UrlEncode(destination.Keys[i]));
                builder.Append("=");
                builder.Append(HttpUtility.UrlEncode(destination[i]));
            }
            // Keys and values are URL-encoded here, unlike in the branch for an empty query
            // string.
            return (path + "?" + builder.ToString().Substring(1));
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static byte[] GetFromFile(string path)
        {
            // OpenRead throws if the file is missing, and the array is sized to the stream length.
            FileInfo f = new FileInfo(path);
            using (FileStream fs = f.OpenRead())
            {
                //让字节数组的长度和FileStream的长度相同
                byte[] photo_byte = new byte[fs.Length];
                //将文件写入字节数组中
                fs.Read(photo_byte, 0, photo_byte.Length);

                return photo_byte;
            }

        }

        /// <summary>
        /// 绘制图象
        /// </summary>
        /// <param name="byteImg">图象数据</param>
        private static void RenderImage(byte[] byteImg)
        {
            // Decoding the bytes makes data that is not an image throw here, before the response
            // is cleared; the Image object is not used after this.
            System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(byteImg));
            HttpContext.Current.Response.ClearContent();
            HttpContext.Current.Response.BinaryWrite(byteImg);
            // Response.End stops the page lifecycle, so the response holds only the image bytes
            // and no page markup.
            HttpContext.Current.Response.End();
        }
    }
}
