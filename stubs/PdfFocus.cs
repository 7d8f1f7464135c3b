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
using SixLabors.ImageSharp.Formats.Jpeg;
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

        public void ToImage(string folder, string name) { }

        public void ToMultipageTiff(string path, EncoderValue compression) { }
    }
}
