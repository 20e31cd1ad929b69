/*
 * Checks the BinaryImage control end to end by fetching pages from a running site, reading one
 * attribute of the control's img tag and downloading the URL it names. Get fetches raw bytes,
 * Image parses one page for one decoded attribute, and Sample reads the expected file from disk.
 * Served bytes are compared with those files or with the control assembly's embedded resource.
 * BINARYIMAGE_URL must be set, since every request URL starts with it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using myControls;
using Xunit;

// Requests the example site and tests/web, served by tests/run at BINARYIMAGE_URL.
public class BinaryImageTests
{
    static readonly string Site = Environment.GetEnvironmentVariable("BINARYIMAGE_URL");
    /// <summary>
    /// Climbs four levels from the test binaries, so names such as example/sample.png resolve from
    /// the folder that holds example and tests.
    /// </summary>
    static readonly string Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..");

    static byte[] Get(string path)
    {
        using (WebClient web = new WebClient())
            return web.DownloadData(Site + path);
    }

    static string Image(string path, string id, string attribute)
    {
        string page = Encoding.UTF8.GetString(Get(path));
        // If no tag or attribute matches, the match values are empty strings, so Image returns an
        // empty string rather than throwing.
        string img = Regex.Match(page, "<img [^>]*id=\"" + id + "_image\"[^>]*>").Value;
        // The leading space stops a name such as src from matching the end of a longer attribute
        // name, and HtmlDecode turns an encoded ampersand in a src back into a usable one.
        return WebUtility.HtmlDecode(Regex.Match(img, " " + attribute + "=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value);
    }

    static byte[] Sample(string name)
    {
        return File.ReadAllBytes(Path.Combine(Root, name));
    }

    [Fact]
    public void ImageFromBytes()
    {
        string src = Image("/Default.aspx", "FromBytes", "src");
        Assert.Equal("/Default.aspx?BinaryImage=FromBytes", src);
        Assert.Equal(Sample("example/sample.png"), Get(src));
        // Extra path info comes back decoded and stays inside the attribute.
        src = Image("/Default.aspx/a%22b", "FromBytes", "src");
        // %22 arrives as a double quote; the capture stops at the first raw quote, so this passes
        // only if the attribute encodes it.
        Assert.Equal("/Default.aspx/a\"b?BinaryImage=FromBytes", src);
        Assert.Equal(Sample("example/sample.png"), Get(src));
    }

    [Fact]
    public void FixedFile()
    {
        Assert.Equal(Sample("example/fixed.png"), Get(Image("/Default.aspx", "FromFile", "src")));
    }

    [Fact]
    public void PlaceholderWhenEmpty()
    {
        string src = Image("/Default.aspx", "Empty", "src");
        Assert.StartsWith("/WebResource.axd?", src);
        MemoryStream embedded = new MemoryStream();
        typeof(BinaryImage).Assembly.GetManifestResourceStream("myControls.WebRes.BinaryImage_Error.png").CopyTo(embedded);
        Assert.Equal(embedded.ToArray(), Get(src));
        Assert.Equal("控件未曾初始化", Image("/Default.aspx", "Empty", "title"));
        // Asking for the empty control's picture gets the page, whose links replace that BinaryImage value.
        Assert.Equal("/Default.aspx?BinaryImage=FromBytes", Image("/Default.aspx?BinaryImage=Empty", "FromBytes", "src"));
    }

    [Fact]
    public void LayoutAttributesAndQueryString()
    {
        string path = "/Default.aspx?x=1";
        Assert.Equal("192px", Image(path, "FromFile", "width"));
        Assert.Equal("128px", Image(path, "FromFile", "height"));
        Assert.Equal("middle", Image(path, "FromFile", "align"));
        Assert.Equal("framed", Image(path, "FromFile", "class"));
        Assert.Equal("A fixed picture", Image(path, "FromFile", "title"));
        // The existing x=1 query is kept and the control's key follows an ampersand.
        Assert.Equal("/Default.aspx?x=1&BinaryImage=FromFile", Image(path, "FromFile", "src"));
    }

    [Theory]
    [InlineData("FileFirst", "file.png")]
    [InlineData("BinaryFirst", "binary.png")]
    [InlineData("BinaryOnly", "binary.png")]
    [InlineData("FileOnly", "file.png")]
    public void FixIsDefaultChoosesTheSource(string id, string served)
    {
        Assert.Equal(Sample("tests/web/" + served), Get(Image("/web/Rules.aspx", id, "src")));
    }

    [Fact]
    public void ImageAlignOutsideTheEnumIsRefused()
    {
        // 99 names no ImageAlign member, so the setter must reject it.
        Assert.Throws<ArgumentOutOfRangeException>(() => new BinaryImage().ImageAlign = (ImageAlign)99);
    }
}
