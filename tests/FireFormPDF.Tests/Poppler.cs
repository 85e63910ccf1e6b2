using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FireFormPDF.Tests
{
    /// <summary>
    /// Reads a PDF the way a person sees it, through poppler-utils, form fields included.
    /// </summary>
    static class Poppler
    {
        public static string Run(string tool, params string[] arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(tool, arguments) { RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// The text of one page, or of one of the page's slots stacked between the templates'
        /// half-inch margins.
        /// </summary>
        public static string Text(string pdf, int page, int slot = 1, int slots = 1)
        {
            int height = 720 / slots;
            return Run("pdftotext", "-f", page.ToString(), "-l", page.ToString(), "-x", "0", "-y", (36 + (slot - 1) * height).ToString(),
                "-W", "612", "-H", height.ToString(), pdf, "-");
        }

        public static int Pages(string pdf)
        {
            return int.Parse(Regex.Match(Run("pdfinfo", pdf), @"Pages:\s+(\d+)").Groups[1].Value);
        }

        /// <summary>
        /// The left and lower edges of the word's first occurrence, in points from the page's
        /// top left.
        /// </summary>
        public static (double Left, double Bottom) Position(string pdf, string word)
        {
            Match match = Regex.Match(Run("pdftotext", "-bbox", pdf, "-"), "xMin=\"([\\d.]+)\" yMin=\"[\\d.]+\" xMax=\"[\\d.]+\" yMax=\"([\\d.]+)\">" + word + "<");
            return (double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture));
        }

        public static bool HasForm(string pdf)
        {
            return Regex.IsMatch(Run("pdfinfo", pdf), @"Form:\s+AcroForm");
        }
    }
}
