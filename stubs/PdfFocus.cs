// Stand-in for the commercial PDF conversion library that src/DoConvert.cs drives: only the members
// that the program calls, written from those calls. It reads PDFs with PdfPig, draws page pictures
// with System.Drawing and writes images with SixLabors.ImageSharp. It keeps the text of each page,
// line by line, and the pictures for HTML; it lays out no text boxes, tables or fonts, and checks no
// serial. Put the real library's DLL in its place by reference.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Tiff.Constants;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace SautinSoft
{
    public class PdfFocus
    {
        public class CWordOptions
        {
            public enum eRenderMode { Flowing, Continuous, Exact }
            public eRenderMode RenderMode;
        }

        public class CExcelOptions
        {
            public enum eRenderMode { WithFormatting, WithoutFormatting }
            public eRenderMode RenderMode;
            public int LeftIndent, TopIndent, SpacingBetweenTables;
            public bool SingleSheet;
        }

        public class CHtmlOptions
        {
            public bool PreserveImages, IncludeImageInHtml;
            public int Quality;
            public string Title;
        }

        public class CImageOptions
        {
            public enum eColorDepth { Format1bpp, Format8bpp, Format24bpp, Format32bpp, Format32bppARGB }
            public ImageFormat ImageFormat = ImageFormat.Png;
            public int Dpi;
            public eColorDepth ColorDepth = eColorDepth.Format24bpp;
            internal System.Drawing.Size Size;
            internal bool KeepAspectRatio;

            public void Resize(System.Drawing.Size size, bool keepAspectRatio)
            {
                Size = size;
                KeepAspectRatio = keepAspectRatio;
            }
        }

        public string Serial;
        public CWordOptions WordOptions = new CWordOptions();
        public CExcelOptions ExcelOptions = new CExcelOptions();
        public CHtmlOptions HtmlOptions = new CHtmlOptions();
        public CImageOptions ImageOptions = new CImageOptions();
        private PdfDocument document;

        public int PageCount => document == null ? 0 : document.NumberOfPages;

        public void OpenPdf(string path)
        {
            try
            {
                document = PdfDocument.Open(path);
            }
            catch (Exception)
            {
                document = null;
            }
        }

        private IEnumerable<Page> Pages(int from, int to)
        {
            for (int i = Math.Max(from, 1); i <= Math.Min(to, PageCount); i++)
                yield return document.GetPage(i);
        }

        // Each line's words, left to right; lines by baseline, top line first.
        private static IEnumerable<string[]> Lines(Page page)
        {
            return page.GetWords().GroupBy(w => Math.Round(w.Letters[0].StartBaseLine.Y))
                .OrderByDescending(g => g.Key)
                .Select(g => g.OrderBy(w => w.BoundingBox.Left).Select(w => w.Text).ToArray());
        }

        public void ToWord(string path) => ToWord(path, 1, PageCount);

        public void ToWord(string path, int from, int to)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Times New Roman;}}" + "\n");
            foreach (Page page in Pages(from, to))
            {
                if (page.Number > Math.Max(from, 1))
                    rtf.Append("\\page\n");
                foreach (string[] line in Lines(page))
                {
                    foreach (char c in string.Join(" ", line))
                        rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
                    rtf.Append("\\par\n");
                }
            }
            File.WriteAllText(path, rtf.Append("}\n").ToString(), Encoding.ASCII);
        }

        public void ToExcel(string path) => ToExcel(path, 1, PageCount);

        public void ToExcel(string path, int from, int to)
        {
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var book = new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss));
            XElement table = null;
            int row = 0;
            foreach (Page page in Pages(from, to))
            {
                if (table == null || !ExcelOptions.SingleSheet)
                {
                    table = new XElement(ss + "Table");
                    book.Add(new XElement(ss + "Worksheet", new XAttribute(ss + "Name", "Sheet" + page.Number), table));
                    row = ExcelOptions.TopIndent;
                }
                else
                    row += ExcelOptions.SpacingBetweenTables;
                foreach (string[] line in Lines(page))
                    table.Add(new XElement(ss + "Row", new XAttribute(ss + "Index", ++row),
                        line.Select((word, i) => new XElement(ss + "Cell",
                            i == 0 ? new XAttribute(ss + "Index", ExcelOptions.LeftIndent + 1) : null,
                            new XElement(ss + "Data", new XAttribute(ss + "Type", "String"), word)))));
            }
            new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""), book).Save(path);
        }

        public void ToHtml(string path) => ToHtml(path, 1, PageCount);

        public void ToHtml(string path, int from, int to)
        {
            var body = new StringBuilder();
            int pictures = 0;
            foreach (Page page in Pages(from, to))
            {
                foreach (string[] line in Lines(page))
                    body.Append("<p>" + WebUtility.HtmlEncode(string.Join(" ", line)) + "</p>\n");
                foreach (IPdfImage image in HtmlOptions.PreserveImages ? page.GetImages() : new IPdfImage[0])
                {
                    var jpeg = new MemoryStream();
                    using (Image picture = Image.Load(image.TryGetPng(out byte[] png) ? png : image.RawBytes.ToArray()))
                        picture.SaveAsJpeg(jpeg, new JpegEncoder { Quality = HtmlOptions.Quality });
                    string src = "data:image/jpeg;base64," + Convert.ToBase64String(jpeg.ToArray());
                    if (!HtmlOptions.IncludeImageInHtml)
                    {
                        src = Path.GetFileNameWithoutExtension(path) + "_" + ++pictures + ".jpg";
                        File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), src), jpeg.ToArray());
                        src = Uri.EscapeDataString(src);
                    }
                    body.Append("<img src=\"" + src + "\">\n");
                }
            }
            File.WriteAllText(path, "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(HtmlOptions.Title)
                + "</title></head><body>\n" + body + "</body></html>\n");
        }

        // The page drawn white at Dpi with its letters in black, resized, then reduced to black and white (1 bit)
        // or gray (8 bits).
        private Image<Rgba32> Picture(Page page, int bits)
        {
            float scale = ImageOptions.Dpi / 72f;
            var stream = new MemoryStream();
            using (var bitmap = new System.Drawing.Bitmap((int)Math.Round(page.Width * scale), (int)Math.Round(page.Height * scale)))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Clear(System.Drawing.Color.White);
                foreach (var sameSize in page.Letters.GroupBy(l => Math.Max(l.PointSize, 1) * scale))
                    using (var font = new System.Drawing.Font("DejaVu Sans", (float)sameSize.Key, System.Drawing.GraphicsUnit.Pixel))
                    {
                        float ascent = font.Size * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
                        foreach (Letter letter in sameSize)
                            graphics.DrawString(letter.Value, font, System.Drawing.Brushes.Black, (float)letter.StartBaseLine.X * scale,
                                (float)(page.Height - letter.StartBaseLine.Y) * scale - ascent, System.Drawing.StringFormat.GenericTypographic);
                    }
                bitmap.Save(stream, ImageFormat.Png);
            }
            Image<Rgba32> picture = Image.Load<Rgba32>(stream.ToArray());
            System.Drawing.Size size = ImageOptions.Size;
            if (size.Width > 0 || size.Height > 0)
                picture.Mutate(x => x.Resize(size.Width > 0 || ImageOptions.KeepAspectRatio ? size.Width : picture.Width,
                    size.Height > 0 || ImageOptions.KeepAspectRatio ? size.Height : picture.Height));
            if (bits == 1)
                picture.Mutate(x => x.BinaryThreshold(0.5f));
            if (bits == 8)
                picture.Mutate(x => x.Grayscale());
            picture.Metadata.ResolutionUnits = SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerInch;
            picture.Metadata.HorizontalResolution = picture.Metadata.VerticalResolution = ImageOptions.Dpi;
            return picture;
        }

        private int ColorBits => new[] { 1, 8, 24, 32, 32 }[(int)ImageOptions.ColorDepth];

        private static TiffEncoder Tiff(TiffCompression compression, int bits)
        {
            return new TiffEncoder { BitsPerPixel = bits == 32 ? TiffBitsPerPixel.Bit24 : (TiffBitsPerPixel)bits, Compression = compression };
        }

        public void ToImage(string folder, string name)
        {
            string extension = ImageOptions.ImageFormat.ToString().ToLower();
            int bits = ColorBits;
            IImageEncoder encoder = extension == "png" ? new PngEncoder { BitDepth = bits == 1 ? PngBitDepth.Bit1 : PngBitDepth.Bit8,
                    ColorType = bits < 24 ? PngColorType.Grayscale : bits == 24 ? PngColorType.Rgb : PngColorType.RgbWithAlpha }
                : extension == "bmp" ? new BmpEncoder { BitsPerPixel = (BmpBitsPerPixel)bits }
                : extension == "tiff" ? Tiff(TiffCompression.None, bits)
                : extension == "gif" ? new GifEncoder() : (IImageEncoder)new JpegEncoder();
            for (int i = 1; i <= PageCount; i++)
                using (Image<Rgba32> picture = Picture(document.GetPage(i), bits))
                    picture.Save(Path.Combine(folder, name + i + "." + extension), encoder);
        }

        public void ToMultipageTiff(string path, EncoderValue compression)
        {
            var tiff = new Dictionary<EncoderValue, TiffCompression> {
                { EncoderValue.CompressionCCITT3, TiffCompression.CcittGroup3Fax }, { EncoderValue.CompressionCCITT4, TiffCompression.CcittGroup4Fax },
                { EncoderValue.CompressionLZW, TiffCompression.Lzw }, { EncoderValue.CompressionRle, TiffCompression.Ccitt1D },
                { EncoderValue.CompressionNone, TiffCompression.None } }[compression];
            // The fax compressions hold black and white alone.
            int bits = tiff == TiffCompression.Lzw || tiff == TiffCompression.None ? ColorBits : 1;
            using (Image<Rgba32> file = Picture(document.GetPage(1), bits))
            {
                for (int i = 2; i <= PageCount; i++)
                    using (Image<Rgba32> picture = Picture(document.GetPage(i), bits))
                        file.Frames.AddFrame(picture.Frames.RootFrame);
                file.Save(path, Tiff(tiff, bits));
            }
        }
    }
}
