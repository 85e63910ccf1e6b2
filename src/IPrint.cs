using System.Collections.Generic;
using System.IO;

namespace FireFormInterfaces
{
    /// <summary>
    /// A print layout: fills its template with the forms it can print and either returns the PDF
    /// or sends it to the printer.
    /// </summary>
    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);

        void Print(List<object> forms, PrintParameters parameters);
    }
}
