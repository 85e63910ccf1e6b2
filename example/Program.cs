// The calling program's part: finds the one layout whose FormType, FormYear and Print attributes
// equal the arguments, and prints the forms of a JSON file with it.
//   dotnet run --project example -- <form type> <year> <template file name> <input.json> [<output.pdf>]
// With an output file it writes PrintToPDF's PDF there; without one it calls Print, which sends
// the pages to the default printer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using FireFormData.Forms2023;
using FireFormInterfaces;

Type layoutType = typeof(IPrint).Assembly.GetTypes().Single(type => typeof(IPrint).IsAssignableFrom(type)
    && type.GetCustomAttribute<FormTypeAttribute>()?.FormType == args[0]
    && type.GetCustomAttribute<FormYearAttribute>()?.FormYear == int.Parse(args[1])
    && type.GetCustomAttribute<PrintAttribute>()?.TemplateFileName == args[2]);
IPrint layout = (IPrint)Activator.CreateInstance(layoutType);

JsonSerializerOptions options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
Input input = JsonSerializer.Deserialize<Input>(File.ReadAllText(args[3]), options);
List<object> forms = input.Forms.Cast<object>().ToList();

if (args.Length > 4)
{
    using Stream pdf = layout.PrintToPDF(forms, input.Parameters);
    using FileStream output = File.Create(args[4]);
    pdf.CopyTo(output);
}
else
{
    layout.Print(forms, input.Parameters);
}

/// <summary>
/// The input file: the print parameters and the forms to print.
/// </summary>
class Input
{
    public PrintParameters Parameters { get; set; }

    public List<_1099_NEC> Forms { get; set; }
}
