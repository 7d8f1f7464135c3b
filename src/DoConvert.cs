/*
 * Converts one PDF to Word, Excel, HTML, separate image files or a multipage TIFF through the
 * SautinSoft PdfFocus library, driven by 23 positional command-line arguments. Main reads and
 * parses every argument first, opens the PDF, and only when it has pages branches on the first
 * argument. Each branch copies that format's options onto the PdfFocus instance and then calls the
 * matching conversion. An option string that matches none of the expected labels leaves that
 * library setting at its default. An unknown target name writes nothing and the program ends
 * quietly.
 */
using System;
using SautinSoft;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace DoConvert
{
    class DoConvert
    {
        /// <summary>
        /// All 23 arguments are required whatever the target, because each one is indexed before
        /// any branching. Fewer arguments throw IndexOutOfRangeException, and a non-numeric value
        /// in an integer slot throws FormatException from Convert.ToInt32, so callers must pass
        /// placeholder values for options they do not use.
        /// </summary>
        static void Main(string[] args)
        {
            string convert_as = args[0];
            string filepath = args[1];
            string newfilepath = args[2];
            // downfrom and downto form a page range that only the Word, Excel and HTML branches
            // use.
            int downfrom = Convert.ToInt32(args[3]);
            int downto = Convert.ToInt32(args[4]);
            string word_rendermode = args[5];
            int excel_leftindent = Convert.ToInt32(args[6]);
            int excel_topindent = Convert.ToInt32(args[7]);
            string excel_rendermode = args[8];
            string excel_singlesheetmode = args[9];
            int excel_spacingbetweentables = Convert.ToInt32(args[10]);
            string html_preserveimages = args[11];
            string html_includeimages = args[12];
            int html_quality = Convert.ToInt32(args[13]);
            string html_title = args[14];
            string image_format = args[15];
            int image_dpi = Convert.ToInt32(args[16]);
            string image_colordepth = args[17];
            string image_resizeby = args[18];
            int image_pixels = Convert.ToInt32(args[19]);
            int tiff_dpi = Convert.ToInt32(args[20]);
            string tiff_colordepth = args[21];
            string tiff_compression = args[22];

            PdfFocus pdf = new PdfFocus();

            pdf.Serial = "YOUR-SERIAL";

            pdf.OpenPdf(filepath);
            // A document with zero pages skips every branch, so no output is written and the
            // process still exits normally.
            if (pdf.PageCount > 0)
            {
                if (convert_as == "WORD")
                {
                    // The label comparisons are exact and case-sensitive. These are separate ifs
                    // rather than else-ifs, but at most one can match, and an unmatched label
                    // keeps the library's render mode.
                    if (word_rendermode == "Flowing")
                    {
                        pdf.WordOptions.RenderMode = PdfFocus.CWordOptions.eRenderMode.Flowing;
                    }
                    if (word_rendermode == "Continuous")
                    {
                        pdf.WordOptions.RenderMode = PdfFocus.CWordOptions.eRenderMode.Continuous;
                    }
                    if (word_rendermode == "Exact")
                    {
                        pdf.WordOptions.RenderMode = PdfFocus.CWordOptions.eRenderMode.Exact;
                    }
            

                    // A negative value in either bound selects the whole document. For example, -1
                    // and 5 converts every page, not pages 1 to 5. Only when both bounds are
                    // non-negative is the range handed to the library.
                    if (downfrom < 0 || downto < 0)
                    {
                        pdf.ToWord(newfilepath);
                    }
                    else
                    {
                        pdf.ToWord(newfilepath, downfrom, downto);
                    }
                }
                else if (convert_as == "EXCEL")
                {
                    // Indents and table spacing are passed through unchecked, with no range
                    // validation here.
                    pdf.ExcelOptions.LeftIndent = excel_leftindent;
                    pdf.ExcelOptions.TopIndent = excel_topindent;
                    if (excel_rendermode == "WithFormatting")
                    {
                        pdf.ExcelOptions.RenderMode = PdfFocus.CExcelOptions.eRenderMode.WithFormatting;
                    }
                    if (excel_rendermode == "WithoutFormatting")
                    {
                        pdf.ExcelOptions.RenderMode = PdfFocus.CExcelOptions.eRenderMode.WithoutFormatting;
                    }
                    // SingleSheet changes only for these two exact labels, so any other text keeps
                    // the library default.
                    if (excel_singlesheetmode == "SingleSheet")
                    {
                        pdf.ExcelOptions.SingleSheet = true;
                    }
                    if (excel_singlesheetmode == "NotSingleSheet")
                    {
                        pdf.ExcelOptions.SingleSheet = false;
                    }
                    pdf.ExcelOptions.SpacingBetweenTables = excel_spacingbetweentables;

                    // Same whole-document rule as the Word branch: one negative bound means all
                    // pages.
                    if (downfrom < 0 || downto < 0)
                    {
                        pdf.ToExcel(newfilepath);
                    }
                    else
                    {
                        pdf.ToExcel(newfilepath, downfrom, downto);
                    }
                }
                else if (convert_as == "HTML")
                {
                    // Each image flag is set true or false only for its two exact labels, so
                    // anything else keeps the default.
                    if (html_preserveimages == "PreserveImages")
                    {
                        pdf.HtmlOptions.PreserveImages = true;
                    }
                    if (html_preserveimages == "NotPreserveImages")
                    {
                        pdf.HtmlOptions.PreserveImages = false;
                    }
                    if (html_includeimages == "IncludeImagesInHTML")
                    {
                        pdf.HtmlOptions.IncludeImageInHtml = true;
                    }
                    if (html_includeimages == "NotIncludeImagesInHTML")
                    {
                        pdf.HtmlOptions.IncludeImageInHtml = false;
                    }
                    // Quality and title go to the library unvalidated.
                    pdf.HtmlOptions.Quality = html_quality;
                    pdf.HtmlOptions.Title = html_title;

                    // Same page-range rule as the other document formats.
                    if (downfrom < 0 || downto < 0)
                    {
                        pdf.ToHtml(newfilepath);
                    }
                    else
                    {
                        pdf.ToHtml(newfilepath, downfrom, downto);
                    }
                }
                else if (convert_as == "IMAGE")
                {
                    // The format label must match exactly in upper case, for example "JPG" rather
                    // than "jpg", or the library's default format is kept.
                    if (image_format == "JPG")
                    {
                        pdf.ImageOptions.ImageFormat = ImageFormat.Jpeg;
                    }
                    if (image_format == "PNG")
                    {
                        pdf.ImageOptions.ImageFormat = ImageFormat.Png;
                    }
                    if (image_format == "GIF")
                    {
                        pdf.ImageOptions.ImageFormat = ImageFormat.Gif;
                    }
                    if (image_format == "BMP")
                    {
                        pdf.ImageOptions.ImageFormat = ImageFormat.Bmp;
                    }
                    if (image_format == "TIFF")
                    {
                        pdf.ImageOptions.ImageFormat = ImageFormat.Tiff;
                    }
                    pdf.ImageOptions.Dpi = image_dpi;
                    // Labels must match character for character, including spaces, parentheses and
                    // commas. For example, "Colored 24-bit, Truecolor" selects Format24bpp. The
                    // same label table is repeated in the MultipageTIFF branch, so edits must be
                    // made in both places to keep them consistent.
                    if (image_colordepth == "Monochrome (Black and White)")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format1bpp;
                    }
                    if (image_colordepth == "Grayscale 24-bit")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format8bpp;
                    }
                    if (image_colordepth == "Grayscale 32-bit")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format32bpp;
                    }
                    if (image_colordepth == "Colored 24-bit, Truecolor")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format24bpp;
                    }
                    if (image_colordepth == "Colored 32-bit, Truecolor")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format32bppARGB;
                    }
                    // Resizing fixes one dimension and passes zero for the other. For example,
                    // "Width" with 800 gives Size(800, 0). Any other resize label leaves the size
                    // unchanged.
                    if (image_resizeby == "Width")
                    {
                        pdf.ImageOptions.Resize(new Size(image_pixels, 0), true);
                    }
                    // After resizing, only the directory part of newfilepath is used, and its file
                    // name is discarded. The output names start with "Page", and no page range is
                    // passed, so downfrom and downto have no effect here.
                    if (image_resizeby == "Height")
                    {
                        pdf.ImageOptions.Resize(new Size(0, image_pixels), true);
                    }
                    //get directory of new file
                    string dir_of_new_file = Path.GetDirectoryName(newfilepath);
                    //"Page" is a default name for all image files
                    pdf.ToImage(dir_of_new_file, "Page");
                }
                else if (convert_as == "MultipageTIFF")
                {
                    // This branch reads its own tiff_dpi and tiff_colordepth arguments.
                    // image_format, the resize options and the page range are not used.
                    pdf.ImageOptions.Dpi = tiff_dpi;

                    if (tiff_colordepth == "Monochrome (Black and White)")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format1bpp;
                    }
                    if (tiff_colordepth == "Grayscale 24-bit")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format8bpp;
                    }
                    if (tiff_colordepth == "Grayscale 32-bit")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format32bpp;
                    }
                    if (tiff_colordepth == "Colored 24-bit, Truecolor")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format24bpp;
                    }
                    if (tiff_colordepth == "Colored 32-bit, Truecolor")
                    {
                        pdf.ImageOptions.ColorDepth = PdfFocus.CImageOptions.eColorDepth.Format32bppARGB;
                    }

                    // The conversion call sits inside the compression checks, so a compression
                    // label matching none of the five values below produces no output file at all.
                    if (tiff_compression == "CCITT3")
                    {
                        pdf.ToMultipageTiff(newfilepath, EncoderValue.CompressionCCITT3);
                    }
                    if (tiff_compression == "CCITT4")
                    {
                        pdf.ToMultipageTiff(newfilepath, EncoderValue.CompressionCCITT4);
                    }
                    if (tiff_compression == "LZW")
                    {
                        pdf.ToMultipageTiff(newfilepath, EncoderValue.CompressionLZW);
                    }
                    if (tiff_compression == "RLE")
                    {
                        pdf.ToMultipageTiff(newfilepath, EncoderValue.CompressionRle);
                    }
                    // The label includes the parentheses, so "None" on its own would match nothing
                    // and write nothing.
                    if (tiff_compression == "(None)")
                    {
                        pdf.ToMultipageTiff(newfilepath, EncoderValue.CompressionNone);
                    }
                }
            }
        }
    }
}
