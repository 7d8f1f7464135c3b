/*
 * Runs the DoConvert program end to end against a small PDF and checks what each conversion
 * writes. xUnit makes a new instance for every test, so each one builds its own three-page PDF in
 * a fresh temporary folder, and Dispose deletes that folder afterwards. Run starts from a full
 * default argument list, overrides chosen positions, and invokes the program's entry point by
 * reflection. The tests then read back the RTF, spreadsheet XML, HTML, pictures or TIFF that the
 * run wrote, or check that nothing was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Tiff.Constants;
using SixLabors.ImageSharp.PixelFormats;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

public class DoConvertTests : IDisposable
{
    /// <summary>
    /// A random folder name keeps the files of one test apart from those of any other.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    readonly string pdf;

    // A PDF of three 200 x 100 point pages, each with two lines of text; page 1 also holds a picture.
    public DoConvertTests()
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var png = new MemoryStream();
        new Image<Rgba32>(4, 4, Color.Red).SaveAsPng(png);
        for (int i = 1; i <= 3; i++)
        {
            var page = builder.AddPage(200, 100);
            page.AddText("Page " + i + " {£5}", 12, new PdfPoint(10, 70), font);
            page.AddText("second line", 12, new PdfPoint(10, 40), font);
            if (i == 1)
                page.AddPng(png.ToArray(), new PdfRectangle(150, 10, 190, 50));
        }
        pdf = Path.Combine(dir, "in.pdf");
        File.WriteAllBytes(pdf, builder.Build());
    }

    public void Dispose() => Directory.Delete(dir, true);

    // Runs the program's entry point with its 23 arguments; set gives pairs of index and value.
    string Run(string type, string output, params object[] set)
    {
        // Index 0 is the conversion type, 1 is the input and 2 is the output. Later positions
        // carry the page range, the Excel, HTML, image and TIFF settings, so a test only overrides
        // the values it checks.
        string[] args = { type, pdf, Path.Combine(dir, output), "-1", "-1", "Flowing", "0", "0", "WithFormatting", "SingleSheet", "0",
            "PreserveImages", "IncludeImagesInHTML", "80", "Title", "PNG", "72", "Colored 24-bit, Truecolor", "None", "0",
            "72", "Colored 24-bit, Truecolor", "LZW" };
        for (int i = 0; i < set.Length; i += 2)
            args[(int)set[i]] = (string)set[i + 1];
        // The entry point gets the array as its single argument, and the output path is returned
        // for the caller to open.
        Assembly.Load("DoConvert").EntryPoint.Invoke(null, new object[] { args });
        return args[2];
    }

    [Fact]
    public void InputThatIsNotAPdfWritesNothing()
    {
        File.WriteAllText(pdf, "not a pdf");
        Assert.False(File.Exists(Run("WORD", "out.doc")));
    }

    [Fact]
    public void UnknownTypeWritesNothing()
    {
        Run("PDF", "out.doc");
        // The only file left in the folder is in.pdf, so an unknown type creates no output.
        Assert.Single(Directory.GetFiles(dir));
    }

    [Fact]
    public void WordHoldsTheChosenPagesInOrder()
    {
        string all = File.ReadAllText(Run("WORD", "all.doc"));
        Assert.Contains("Page 1 \\{\\u163?5\\}\\par\nsecond line\\par\n\\page\nPage 2", all);
        Assert.True(all.IndexOf("Page 2") < all.IndexOf("Page 3"));
        string range = File.ReadAllText(Run("WORD", "range.doc", 3, "2", 4, "3"));
        Assert.DoesNotContain("Page 1", range);
        Assert.StartsWith("{\\rtf1", range);
        Assert.Contains("Page 2", range);
        Assert.Contains("Page 3", range);
    }

    [Fact]
    public void ExcelPutsThePagesOnOneSheetWithIndentsOrOnASheetEach()
    {
        XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
        var one = XDocument.Load(Run("EXCEL", "one.xls", 6, "2", 7, "1", 10, "3"));
        Assert.Single(one.Descendants(ss + "Worksheet"));
        // The rows come from top indent 1 at index 7: page 1 takes rows 2 and 3. Spacing 3 at
        // index 10 then moves page 2 to rows 7 and 8 and page 3 to rows 12 and 13.
        Assert.Equal(new[] { 2, 3, 7, 8, 12, 13 }, one.Descendants(ss + "Row").Select(r => (int)r.Attribute(ss + "Index")));
        // Left indent 2 at index 6 places the first cell in column 3.
        Assert.Equal(3, (int)one.Descendants(ss + "Cell").First().Attribute(ss + "Index"));
        Assert.Equal(new[] { "Page", "1", "{£5}" }, one.Descendants(ss + "Row").First().Descendants(ss + "Data").Select(d => d.Value));
        var each = XDocument.Load(Run("EXCEL", "each.xls", 9, "NotSingleSheet"));
        Assert.Equal(3, each.Descendants(ss + "Worksheet").Count());
    }

    [Fact]
    public void HtmlKeepsThePictureInlineAsAFileOrNot()
    {
        string inline = File.ReadAllText(Run("HTML", "inline.html"));
        Assert.Contains("<title>Title</title>", inline);
        Assert.Contains("<p>second line</p>\n<img src=\"data:image/jpeg;base64,", inline);
        string linked = File.ReadAllText(Run("HTML", "linked.html", 12, "NotIncludeImagesInHTML"));
        Assert.Contains("<img src=\"linked_1.jpg\">", linked);
        Assert.Equal("JPEG", Image.DetectFormat(Path.Combine(dir, "linked_1.jpg")).Name);
        Assert.DoesNotContain("<img", File.ReadAllText(Run("HTML", "none.html", 11, "NotPreserveImages")));
    }

    [Fact]
    public void ImageWritesAPicturePerPageAtTheDpiOrResizedInBlackAndWhite()
    {
        Run("IMAGE", "x", 16, "144");
        for (int i = 1; i <= 3; i++)
        {
            var info = Image.Identify(Path.Combine(dir, "Page" + i + ".png"));
            // A 200 by 100 point page at 144 dpi is 200 × 2 by 100 × 2 pixels.
            Assert.Equal(400, info.Width);
            Assert.Equal(200, info.Height);
            // PNG stores resolution per meter, and 0.0254 meters per inch turns it back into dpi.
            Assert.Equal(144, Math.Round(info.Metadata.HorizontalResolution * 0.0254));
        }
        Run("IMAGE", "x", 15, "BMP", 17, "Monochrome (Black and White)", 18, "Width", 19, "100");
        Assert.Equal(1, Image.Identify(Path.Combine(dir, "Page3.bmp")).PixelType.BitsPerPixel);
        using (var page = Image.Load<Rgba32>(Path.Combine(dir, "Page3.bmp")))
        {
            // At the default 72 dpi the page is 200 by 100 pixels, so a width of 100 with the
            // ratio kept gives a height of 50.
            Assert.Equal(50, page.Height);
            // Every distinct pixel is collected, so any gray left after thresholding would make
            // the comparison fail.
            var pixels = Enumerable.Range(0, page.Width * page.Height).Select(p => page[p % page.Width, p / page.Width]).Distinct();
            Assert.Equal(new[] { Color.Black.ToPixel<Rgba32>(), Color.White.ToPixel<Rgba32>() }, pixels.OrderBy(p => p.R));
        }
    }

    [Fact]
    public void MultipageTiffWritesAFramePerPageWithTheCompressionInBlackAndWhiteForFax()
    {
        using (var tiff = Image.Load(Run("MultipageTIFF", "fax.tif", 22, "CCITT4")))
        {
            Assert.Equal(3, tiff.Frames.Count);
            Assert.Equal(TiffCompression.CcittGroup4Fax, tiff.Frames[2].Metadata.GetTiffMetadata().Compression);
            // The fax compression forces 1 bit per pixel even though the color depth stays at its
            // 24-bit default.
            Assert.Equal(TiffBitsPerPixel.Bit1, tiff.Frames[2].Metadata.GetTiffMetadata().BitsPerPixel);
        }
        using (var tiff = Image.Load(Run("MultipageTIFF", "lzw.tif")))
            Assert.Equal(TiffBitsPerPixel.Bit24, tiff.Frames[0].Metadata.GetTiffMetadata().BitsPerPixel);
        // ZIP is not one of the accepted compressions, so no TIFF file is written.
        Assert.False(File.Exists(Run("MultipageTIFF", "none.tif", 22, "ZIP")));
    }
}
