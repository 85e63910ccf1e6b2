/*
 * Calls Print on two forms with a PrePrintedOffset of (20, 10) and waits for a new job file to
 * appear in $HOME/PDF. It then compares where words sit in that file and in the PrintToPDF output
 * of the same input. The directory listing taken before printing separates the new job from
 * earlier files.
 */
using System.Drawing;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using Xunit;
using static FireFormInterfaces.PrintParameters;

namespace FireFormPDF.Tests
{
    /// <summary>
    /// Needs the stand-in printer of stubs/printer.sh, which writes each job into $HOME/PDF.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public void Print_SendsThePagesMovedByThePrePrintedOffset()
        {
            Type layout = typeof(Print_5111_1099NEC_2023_CopyB_Output);
            PrintParameters parameters = new PrintParameters { FormKind = FormKindEnum.Recipient, PrePrintedOffset = new Point(20, 10) };
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(folder);
            string[] before = Directory.GetFiles(folder);
            string expected = LayoutTests.ToPdf(layout, LayoutTests.Forms(2), parameters);

            ((IPrint)Activator.CreateInstance(layout)).Print(LayoutTests.Forms(2), parameters);

            string printed = null;
            // Polls every half second for up to a minute. A file counts only once pdfinfo reports
            // its pages, so a job still being written is passed over.
            for (DateTime end = DateTime.Now.AddMinutes(1); printed == null && DateTime.Now < end; Thread.Sleep(500))
            {
                printed = Directory.GetFiles(folder).Except(before).FirstOrDefault(file => Poppler.Run("pdfinfo", file).Contains("Pages:"));
            }
            Assert.NotNull(printed);
            foreach (string word in new[] { "Alpha", "Bravo", "1,000.50", "2,001.00" })
            {
                (double Left, double Bottom) original = Poppler.Position(expected, word);
                (double Left, double Bottom) moved = Poppler.Position(printed, word);
                // Poppler measures from the top left, and Render.Move shifts content right by X
                // and down by Y, so Left grows by about 20 and Bottom by about 10. The size offset
                // is zero, so the scale stays 1. The range allows one point for rounding.
                Assert.InRange(moved.Left - original.Left, 19, 21);
                Assert.InRange(moved.Bottom - original.Bottom, 9, 11);
            }
            File.Delete(printed);
        }
    }
}
