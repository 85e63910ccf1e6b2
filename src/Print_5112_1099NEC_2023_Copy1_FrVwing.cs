/*
 * Fills an embedded PDF template with 1099-NEC records at one form per page, and either returns
 * the result as a memory stream or prints the generated page files. Both public methods filter a
 * mixed object list down to 1099-NEC records and convert each to FieldData. FillFormsData builds
 * one page per record, and those pages are applied to Generate in order.
 */
using FireFormData.Forms2023;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FireFormPDF.Forms2023
{
    [FormType("1099-NEC")]
    [FormYear(2023)]
    [Print("5112-1099NEC-2023_Copy1_FrVwing.pdf")]
    public class Print_5112_1099NEC_2023_Copy1_FrVwing : IPrint
    {
        /// <summary>
        /// Name looked up with GetManifestResourceStream in the executing assembly; that call
        /// returns null if nothing is embedded under this name.
        /// </summary>
        public const string RESOURCE_NAME = @"8878b6c6-024c-4e37-98f0-52e2c583b44f";

        /// <summary>
        /// With one slot per page, both layouts give one page per record; they differ only in which
        /// default fields are added.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Keeps, in order, the elements whose runtime type implements I_1099_NEC and drops all
        /// others without error.
        /// </summary>
        public List<I_1099_NEC> ExtractOperableItems(List<object> objects)
        {
            Type desiredType = typeof(I_1099_NEC);
            List<I_1099_NEC> extracted = objects
                .Where(q => desiredType.IsAssignableFrom(q.GetType()))
                .Select(q => (I_1099_NEC)q)
                .ToList();

            return extracted;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<I_1099_NEC> operables = ExtractOperableItems(forms);
            // An input with no 1099-NEC records raises an exception before the template resource
            // is opened.
            if(operables.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            foreach (I_1099_NEC item in operables)
            {
                // Each record is cast to the concrete _1099_NEC class because ToFieldData is
                // called on that type.
                _1099_NEC converted_item = item as _1099_NEC;
                List<FieldData> frmData = converted_item.ToFieldData();

                data.Add(frmData);
            }

            // True only for the Recipient form kind, which adds every default field; other kinds
            // add just those whose names end in '1'.
            List<List<FieldData>> forms_filled = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);
            var assembly = Assembly.GetExecutingAssembly();
            Stream resource = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate generate = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Original);
            foreach (var page_data in forms_filled)
            {
                generate.ApplyDataToPage(page_data);
            }

            // The temporary file is deleted in the finally block after its bytes have been copied
            // into the MemoryStream, so the returned stream does not depend on the file.
            string filename = Path.GetTempFileName();
            try
            {
                generate.Save(filename);
                MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(filename));
                memoryStream.Position = 0;
                return memoryStream;
            }
            finally
            {
                File.Delete(filename);
            }
        }

        public void Print(List<object> forms, PrintParameters parameters)
        {
            List<I_1099_NEC> operables = ExtractOperableItems(forms);
            if (operables.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            foreach (I_1099_NEC item in operables)
            {
                _1099_NEC converted_item = item as _1099_NEC;
                List<FieldData> frmData = converted_item.ToFieldData();

                data.Add(frmData);
            }

            List<List<FieldData>> forms_filled = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);
            var assembly = Assembly.GetExecutingAssembly();
            Stream resource = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate generate = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Original);
            foreach (var page_data in forms_filled)
            {
                generate.ApplyDataToPage(page_data);
            }

            // Printing skips the in-memory copy: the generator saves its own files, and Render
            // receives their paths and the pre-printed offsets.
            List<string> files = generate.SaveToFiles();
            Render render = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }
        /// <summary>
        /// Builds one field list per page, cloning each FieldData and appending the slot number to
        /// names containing '#', so the record's own fields keep their names.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> output = new List<List<FieldData>>();

            if (sameRecipientPerPage)
            {
                foreach (var item in data)
                {
                    //Add the item to the output as many times as required
                    List<FieldData> page = new List<FieldData>();
                    // The loop runs once here, so a field 'Amount#' becomes 'Amount#1' and the
                    // complete default list is appended once.
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (FieldData field in item)
                        {
                            FieldData clone = field.Clone();
                            if (clone.Name.Contains("#"))
                            {
                                clone.Name += i;
                            }
                            page.Add(clone);
                        }
                        //Add default data if available
                        if (defaultData.Count > 0)
                        {
                            page.AddRange(defaultData);
                        }
                    }
                    output.Add(page);
                }
            }
            else
            {
                int formNo = 1;
                var page = new List<FieldData>();

                foreach (var item in data)
                {
                    foreach (FieldData field in item)
                    {
                        FieldData clone = field.Clone();
                        if (clone.Name.Contains("#"))
                        {
                            clone.Name += formNo;
                        }
                        page.Add(clone);
                    }

                    //Add default data if available
                    if (defaultData.Count > 0)
                    {
                        //We dont just add the default data, we also need to filter out the one relevant of this index/form number
                        var defaultForFormIndex = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        // formNo is always 1 at this point, so only defaults whose names end in
                        // '1' are kept.
                        page.AddRange(defaultForFormIndex);
                    }

                    //Move on to next form
                    if (formNo >= numberOfFormsPerPage)
                    {
                        output.Add(page);
                        // The page closes after every record, since formNo reaches the limit of 1
                        // each time. The reset and increment return it to 1, so the remainder
                        // check after the loop finds an empty page.
                        formNo = 0;
                        page = new List<FieldData>();
                    }

                    formNo++;

                }
                //If there's anything remaining
                if (page.Count > 0)
                {
                    //Add it to the output
                    output.Add(page);
                }
            }

            return output;
        }
    }
}
