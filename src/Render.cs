using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using iTextSharp.text.pdf;
using Document = iTextSharp.text.Document;

namespace FireFormPDF
{
    /// <summary>
    /// Sends PDF files to the default printer through CUPS's lp, with their content moved and
    /// stretched to line up with pre-printed paper.
    /// </summary>
    public class Render
    {
        private readonly List<string> files;
        private readonly Point offset;
        private readonly Size sizeOffset;

        public Render(List<string> files, Point offset, Size sizeOffset)
        {
            this.files = files;
            this.offset = offset;
            this.sizeOffset = sizeOffset;
        }

        /// <summary>
        /// Prints every file and deletes it with its moved copy. Throws with lp's message when lp
        /// fails.
        /// </summary>
        public void PrintPdf()
        {
            foreach (string file in files)
            {
                string moved = Path.GetTempFileName();
                try
                {
                    Move(file, moved);
                    Process lp = Process.Start(new ProcessStartInfo("lp", new[] { moved }) { RedirectStandardOutput = true, RedirectStandardError = true });
                    string error = lp.StandardError.ReadToEnd();
                    lp.WaitForExit();
                    if (lp.ExitCode != 0)
                    {
                        throw new Exception(error.Trim());
                    }
                }
                finally
                {
                    File.Delete(file);
                    File.Delete(moved);
                }
            }
        }

        /// <summary>
        /// Writes the file's pages to the copy, their content moved right by offset.X and down by
        /// offset.Y, and stretched by the size offset with the top-left corner kept.
        /// </summary>
        private void Move(string file, string moved)
        {
            // Fields are flattened first, for an imported page holds the page's content alone.
            PdfReader source = new PdfReader(file);
            MemoryStream flat = new MemoryStream();
            PdfStamper stamper = new PdfStamper(source, flat);
            stamper.FormFlattening = true;
            stamper.Close();

            PdfReader reader = new PdfReader(flat.ToArray());
            using (FileStream output = new FileStream(moved, FileMode.Create))
            {
                Document document = new Document(reader.GetPageSize(1));
                PdfWriter writer = PdfWriter.GetInstance(document, output);
                document.Open();
                for (int i = 1; i <= reader.NumberOfPages; i++)
                {
                    iTextSharp.text.Rectangle size = reader.GetPageSize(i);
                    document.SetPageSize(size);
                    document.NewPage();
                    float scaleX = (size.Width + sizeOffset.Width) / size.Width;
                    float scaleY = (size.Height + sizeOffset.Height) / size.Height;
                    writer.DirectContent.AddTemplate(writer.GetImportedPage(reader, i), scaleX, 0, 0, scaleY, offset.X, size.Height - offset.Y - scaleY * size.Height);
                }
                document.Close();
            }
        }
    }
}
