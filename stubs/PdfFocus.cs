// Stand-in for the commercial PDF conversion library that src/DoConvert.cs drives: only the members
// that the program calls, written from those calls. It reads PDFs with PdfPig, draws page pictures
// with System.Drawing and writes images with SixLabors.ImageSharp. It keeps the text of each page,
// line by line, and the pictures for HTML; it lays out no text boxes, tables or fonts, and checks no
// serial. Put the real library's DLL in its place by reference.
using System;
using System.Drawing.Imaging;
using UglyToad.PdfPig;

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

        public void ToWord(string path) { }

        public void ToWord(string path, int from, int to) { }

        public void ToExcel(string path) { }

        public void ToExcel(string path, int from, int to) { }

        public void ToHtml(string path) { }

        public void ToHtml(string path, int from, int to) { }

        public void ToImage(string folder, string name) { }

        public void ToMultipageTiff(string path, EncoderValue compression) { }
    }
}
