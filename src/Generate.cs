using System.Collections.Generic;
using System.IO;
using FireFormInterfaces;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FireFormPDF
{
    /// <summary>
    /// Fills a PDF template once a page and keeps the filled pages until they are saved.
    /// </summary>
    public class Generate
    {
        private readonly byte[] template;
        private readonly bool isDraft;
        private readonly bool flatten;
        private readonly List<byte[]> pages = new List<byte[]>();

        public Generate(Stream template, bool isDraft, bool flatten)
        {
            MemoryStream copy = new MemoryStream();
            template.CopyTo(copy);
            this.template = copy.ToArray();
            this.isDraft = isDraft;
            this.flatten = flatten;
        }

        /// <summary>
        /// Fills a fresh copy of the template with the data, field by field. A name that the
        /// template lacks is passed over.
        /// </summary>
        public void ApplyDataToPage(List<FieldData> data)
        {
            PdfReader reader = new PdfReader(template);
            MemoryStream output = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, output);
            foreach (FieldData field in data)
            {
                stamper.AcroFields.SetField(field.Name, field.Value ?? "");
            }
            if (isDraft)
            {
                Rectangle size = reader.GetPageSize(1);
                PdfContentByte over = stamper.GetOverContent(1);
                over.BeginText();
                over.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, BaseFont.NOT_EMBEDDED), 120);
                over.SetGrayFill(0.8f);
                over.ShowTextAligned(Element.ALIGN_CENTER, "DRAFT", size.Width / 2, size.Height / 2, 0);
                over.EndText();
            }
            stamper.FormFlattening = flatten;
            stamper.Close();
            pages.Add(output.ToArray());
        }

        /// <summary>
        /// Writes all kept pages, in order, as one PDF.
        /// </summary>
        public void Save(string fileName)
        {
            using (FileStream file = new FileStream(fileName, FileMode.Create))
            {
                PdfCopyFields copy = new PdfCopyFields(file);
                foreach (byte[] page in pages)
                {
                    copy.AddDocument(new PdfReader(page));
                }
                copy.Close();
            }
        }

        /// <summary>
        /// Writes each kept page to a temporary PDF file of its own and returns their paths in order.
        /// </summary>
        public List<string> SaveToFiles()
        {
            List<string> files = new List<string>();
            foreach (byte[] page in pages)
            {
                string file = Path.GetTempFileName();
                File.WriteAllBytes(file, page);
                files.Add(file);
            }
            return files;
        }
    }
}
