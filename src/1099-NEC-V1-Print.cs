/*
 * Fills 1099-NEC records into blank PDF templates embedded in the assembly, three forms to a page,
 * and either returns the finished PDF as an in-memory stream or writes it to files and sends them
 * to a printer. Each of the four IPrint classes is bound to one template by RESOURCE_NAME and runs
 * the same pipeline. ExtractOperableItems filters the input, each form becomes a list of
 * FieldData, and FillFormsData groups those lists into pages. Generate then fills the template
 * page by page. When FormKind is Copy, one recipient fills every slot of its own page; otherwise
 * up to three recipients share a page.
 */
using FireFormData.Forms2023;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using static FireFormInterfaces.PrintParameters;
namespace FireFormPDF.Forms2023 {
    /// <summary>
    /// The attributes tag this printer with form type, year and the PDF name given in Print, while
    /// the template it fills comes from the embedded resource named below.
    /// </summary>
    [FormType("1099-NEC")]
    [FormYear(2023)]
    [Print("5110-1099NEC-2022_CopyA_Output.pdf")]
    public class Print_5110_1099NEC_2022_CopyA_Output : IPrint {
        /// <summary>
        /// Manifest resource name of the blank template; GetManifestResourceStream returns null
        /// when no resource in this assembly has exactly this name, and that value is passed
        /// straight to Generate.
        /// </summary>
        public const string RESOURCE_NAME = "c5020380-db63-4050-9433-c4a3bf8b295a";
        /// <summary>
        /// Number of form slots on one template page; FillFormsData uses it both to repeat one
        /// recipient in copy mode and to decide when a page is full in packing mode.
        /// </summary>
        public const int FORMS_PER_PAGE = 3;

        /// <summary>
        /// Keeps only the objects whose runtime type implements I_1099_NEC, in their original
        /// order, and drops everything else without error. A null entry in the list makes
        /// q.GetType() throw.
        /// </summary>
        public List<I_1099_NEC> ExtractOperableItems(List<object> objects) {
            Type type = typeof(I_1099_NEC);
            var forms = objects.Where(q => type.IsAssignableFrom(q.GetType()))
                      .Select(q => (I_1099_NEC)q)
                      .ToList();

            return forms;
        }

        /// <summary>
        /// Builds the whole PDF and returns it as a stream the caller owns. It throws when no input
        /// object implements I_1099_NEC, before any template is opened.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            // Each form becomes its own flat field list, so formsData holds one list per recipient
            // in input order, which FillFormsData later maps onto page slots.
            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            // The Copy kind puts one recipient in all three slots of its own page, and any other
            // kind packs up to three recipients per page. DefaultData is merged into the pages
            // either way.
            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            // Both flags go to Generate as booleans: the draft setting and whether the print type
            // is FIRECYCLE.
            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            // Pages are applied in the order FillFormsData built them, so page order in the output
            // follows recipient order in the input.
            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            // Generate is saved to a path here, so the document goes through a temporary file
            // before it becomes a stream.
            string tmpFile = Path.GetTempFileName();
            try {
                gen.Save(tmpFile);

                // All bytes are copied into memory first, which lets the finally block delete the
                // temp file while the returned stream stays readable.
                MemoryStream stream = new MemoryStream(File.ReadAllBytes(tmpFile));
                stream.Position = 0;
                return stream;
            } finally {
                File.Delete(tmpFile);
            }
        }

        /// <summary>
        /// Runs the same preparation as PrintToPDF, but the filled pages are written to files and
        /// sent to the printer through Render, and nothing is returned.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            // SaveToFiles returns the list of written paths. Render receives these paths together
            // with the pre-printed position and size offsets from the parameters.
            List<string> tmpFile = gen.SaveToFiles();
            Render printer = new Render(tmpFile, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printer.PrintPdf();
        }
        /// <summary>
        /// Groups per-recipient field lists into per-page field lists. A field name containing '#'
        /// gets the slot number appended so that each slot on a page has its own field names, e.g.
        /// 'Amount#' in slot 2 becomes 'Amount#2'. Names without '#' are copied unchanged. Every
        /// recipient field is cloned, so renaming never alters the input lists.
        /// </summary>
        List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData) {
            List<List<FieldData>> result = new List<List<FieldData>>();

            //Fill all the forms with the same data for the same recipient
            if (sameRecipientPerPage) {
                // Copy mode: one page per recipient. With three slots, fields 'A#' and 'B' come
                // out on a single page as 'A#1', 'B', 'A#2', 'B', 'A#3', 'B'.
                foreach (List<FieldData> recipientData in data) {
                    List<FieldData> pageData = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++) {
                        foreach (FieldData field in recipientData) {
                            FieldData newField = field.Clone();
                            if (newField.Name.Contains("#")) {
                                newField.Name = newField.Name + i;
                            }
                            pageData.Add(newField);
                        }
                        // The whole default list is appended after every slot, so it appears on
                        // the page once per slot, unfiltered and uncloned.
                        if (defaultData.Count > 0) {
                            pageData.AddRange(defaultData);
                        }
                    }
                    result.Add(pageData);
                }
            }
            else {
                // Packing mode: formNo is the 1-based slot the current recipient goes into, and
                // pageData collects fields until the page holds numberOfFormsPerPage recipients.
                int formNo = 1;
                List<FieldData> pageData = new List<FieldData>();
                foreach (List<FieldData> recipientData in data) {
                    foreach (FieldData field in recipientData) {
                        FieldData newField = field.Clone();
                        if (newField.Name.Contains("#")) {
                            newField.Name = newField.Name + formNo;
                        }
                        pageData.Add(newField);
                    }

                    if (defaultData.Count > 0) {
                        // Only default fields whose name ends with the current slot number are
                        // added, e.g. slot 3 picks 'Payer3' but not 'Payer1'. The match is on
                        // trailing text, so a name ending in '13' also matches slot 3.
                        List<FieldData> filteredDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pageData.AddRange(filteredDefaultData);
                    }

                    // Once the last slot is filled, the page is stored and formNo is set to 0 so
                    // that the increment below restarts at slot 1. With five recipients, page one
                    // takes slots 1 to 3 and page two takes slots 1 and 2.
                    if (formNo >= numberOfFormsPerPage) {
                        result.Add(pageData);
                        formNo = 0;
                        pageData = new List<FieldData>();
                    }
                    formNo++;
                }
                // A partly filled last page is still kept. An empty data list adds nothing, so the
                // result is empty.
                if (pageData.Count > 0) {
                    result.Add(pageData);
                }
            }

            return result;
        }
    }


    /// <summary>
    /// Bound to its own embedded template through RESOURCE_NAME; apart from that, it extracts,
    /// groups, fills and outputs forms the same way as the class above.
    /// </summary>
    [FormType("1099-NEC")]
    [FormYear(2023)]
    [Print("5110-1099NEC-2023_CopyA_Output.pdf")]
    public class Print_5110_1099NEC_2023_CopyA_Output : IPrint {
        /// <summary>
        /// Embedded template for this layout. A name that matches no resource gives a null stream,
        /// which goes on to Generate.
        /// </summary>
        public const string RESOURCE_NAME = "eaa87a4c-93b5-4196-8f73-11a0099c4a98";
        public const int FORMS_PER_PAGE = 3;

        public List<I_1099_NEC> ExtractOperableItems(List<object> objects) {
            Type type = typeof(I_1099_NEC);
            var forms = objects.Where(q => type.IsAssignableFrom(q.GetType()))
                      .Select(q => (I_1099_NEC)q)
                      .ToList();

            return forms;
        }

        /// <summary>
        /// Returns a new MemoryStream at position zero. The temp file it was read from is deleted
        /// whether Save succeeds or throws.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            // FORMS_PER_PAGE is 3 here as well, so field names and default data use the same slot
            // numbers 1 to 3.
            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            // The draft flag and the FIRECYCLE check are passed through unchanged; this class adds
            // no print-type logic of its own.
            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            string tmpFile = Path.GetTempFileName();
            try {
                gen.Save(tmpFile);

                MemoryStream stream = new MemoryStream(File.ReadAllBytes(tmpFile));
                stream.Position = 0;
                return stream;
            } finally {
                File.Delete(tmpFile);
            }
        }

        /// <summary>
        /// Sends the pages to the printer directly. Its only result is the effect of
        /// Render.PrintPdf, and an input with no I_1099_NEC objects raises the same exception as in
        /// PrintToPDF.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            List<string> tmpFile = gen.SaveToFiles();
            Render printer = new Render(tmpFile, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printer.PrintPdf();
        }
        /// <summary>
        /// Grouping works as in the class above. Copy mode gives one page per recipient, and
        /// packing mode gives n / 3 pages rounded up, e.g. seven recipients fill three pages with
        /// 3, 3 and 1 slots used.
        /// </summary>
        List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData) {
            List<List<FieldData>> result = new List<List<FieldData>>();

            //Fill all the forms with the same data for the same recipient
            if (sameRecipientPerPage) {
                foreach (List<FieldData> recipientData in data) {
                    List<FieldData> pageData = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++) {
                        foreach (FieldData field in recipientData) {
                            FieldData newField = field.Clone();
                            if (newField.Name.Contains("#")) {
                                newField.Name = newField.Name + i;
                            }
                            pageData.Add(newField);
                        }
                        if (defaultData.Count > 0) {
                            pageData.AddRange(defaultData);
                        }
                    }
                    result.Add(pageData);
                }
            }
            else {
                int formNo = 1;
                List<FieldData> pageData = new List<FieldData>();
                foreach (List<FieldData> recipientData in data) {
                    foreach (FieldData field in recipientData) {
                        FieldData newField = field.Clone();
                        if (newField.Name.Contains("#")) {
                            newField.Name = newField.Name + formNo;
                        }
                        pageData.Add(newField);
                    }

                    if (defaultData.Count > 0)
                    {
                        // The lambda captures formNo, but ToList runs the filter immediately, so
                        // the slot number used is the one current for this recipient.
                        List<FieldData> filteredDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pageData.AddRange(filteredDefaultData);
                    }

                    if (formNo >= numberOfFormsPerPage) {
                        result.Add(pageData);
                        formNo = 0;
                        pageData = new List<FieldData>();
                    }
                    formNo++;
                }
                // Keeps a last page with one or two recipients. Empty slots on that page get no
                // recipient fields and no slot-specific defaults.
                if (pageData.Count > 0) { 
                    result.Add(pageData);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Printer for the layout whose Print attribute names the Copy B output. It uses the same
    /// three-slot pipeline and its own embedded template.
    /// </summary>
    [FormType("1099-NEC")]
    [FormYear(2023)]
    [Print("5111-1099NEC-2023_CopyB_Output.pdf")]
    public class Print_5111_1099NEC_2023_CopyB_Output : IPrint {
        /// <summary>
        /// Resource name of the template this class fills; changing it switches the template
        /// without touching the grouping logic.
        /// </summary>
        public const string RESOURCE_NAME = "22e4489e-2a48-429a-83df-b4bf6cebf1e3";
        public const int FORMS_PER_PAGE = 3;

        public List<I_1099_NEC> ExtractOperableItems(List<object> objects) {
            Type type = typeof(I_1099_NEC);
            var forms = objects.Where(q => type.IsAssignableFrom(q.GetType()))
                      .Select(q => (I_1099_NEC)q)
                      .ToList();

            return forms;
        }

        /// <summary>
        /// Produces the PDF in memory. Both output paths depend on ExtractOperableItems finding at
        /// least one I_1099_NEC object, or they throw.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            // Here too the FormKind decides between one recipient per page and three recipients
            // per page.
            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            // The temp path is created before Save, so the finally block always has a path to
            // delete.
            string tmpFile = Path.GetTempFileName();
            try {
                gen.Save(tmpFile);

                MemoryStream stream = new MemoryStream(File.ReadAllBytes(tmpFile));
                stream.Position = 0;
                return stream;
            } finally {
                File.Delete(tmpFile);
            }
        }

        /// <summary>
        /// Writes the filled pages to files and passes them, with the pre-printed offsets, to
        /// Render for printing.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            List<string> tmpFile = gen.SaveToFiles();
            Render printer = new Render(tmpFile, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printer.PrintPdf();
        }
        /// <summary>
        /// Repeats the page grouping above: clones fields, appends slot numbers to names containing
        /// '#', and merges default data per page or per slot.
        /// </summary>
        List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData) {
            List<List<FieldData>> result = new List<List<FieldData>>();

            //Fill all the forms with the same data for the same recipient
            if (sameRecipientPerPage) {
                foreach (List<FieldData> recipientData in data) {
                    List<FieldData> pageData = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++) {
                        foreach (FieldData field in recipientData) {
                            FieldData newField = field.Clone();
                            // Only names with '#' are numbered, so a field without it keeps one
                            // shared name that recurs in every slot of the page.
                            if (newField.Name.Contains("#")) {
                                newField.Name = newField.Name + i;
                            }
                            pageData.Add(newField);
                        }
                        if (defaultData.Count > 0) {
                            pageData.AddRange(defaultData);
                        }
                    }
                    result.Add(pageData);
                }
            }
            else {
                int formNo = 1;
                List<FieldData> pageData = new List<FieldData>();
                foreach (List<FieldData> recipientData in data) {
                    foreach (FieldData field in recipientData) {
                        FieldData newField = field.Clone();
                        if (newField.Name.Contains("#")) {
                            newField.Name = newField.Name + formNo;
                        }
                        pageData.Add(newField);
                    }

                    if (defaultData.Count > 0) {
                        // Slot 1 picks default fields ending in '1', which also includes names
                        // ending in '11' or '21'.
                        List<FieldData> filteredDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pageData.AddRange(filteredDefaultData);
                    }

                    // Packing flush point: the third recipient completes a page, and the fourth
                    // starts a new page in slot 1.
                    if (formNo >= numberOfFormsPerPage) {
                        result.Add(pageData);
                        formNo = 0;
                        pageData = new List<FieldData>();
                    }
                    formNo++;
                }
                if (pageData.Count > 0) {
                    result.Add(pageData);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Printer for the layout whose Print attribute names the Copy C output. It shares the pipeline
    /// of the other classes in this file and fills its own embedded template.
    /// </summary>
    [FormType("1099-NEC")]
    [FormYear(2023)]
    [Print("5112-1099NEC-2023_CopyC_Output.pdf")]
    public class Print_5112_1099NEC_2023_CopyC_Output : IPrint {
        /// <summary>
        /// Embedded template name for this layout; GetManifestResourceStream looks it up by exact
        /// name.
        /// </summary>
        public const string RESOURCE_NAME = "ce1eb687-58b6-416c-83d6-b65ee80dacbc";
        public const int FORMS_PER_PAGE = 3;

        public List<I_1099_NEC> ExtractOperableItems(List<object> objects) {
            Type type = typeof(I_1099_NEC);
            var forms = objects.Where(q => type.IsAssignableFrom(q.GetType()))
                      .Select(q => (I_1099_NEC)q)
                      .ToList();

            return forms;
        }

        /// <summary>
        /// Returns the completed PDF in memory after the temporary file has been removed.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            // One page per recipient when FormKind is Copy; otherwise recipients are packed three
            // to a page.
            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            string tmpFile = Path.GetTempFileName();
            try {
                gen.Save(tmpFile);

                // The byte copy keeps the returned stream independent of the file deleted in the
                // finally block.
                MemoryStream stream = new MemoryStream(File.ReadAllBytes(tmpFile));
                stream.Position = 0;
                return stream;
            } finally {
                File.Delete(tmpFile);
            }
        }

        /// <summary>
        /// Prints rather than returning anything. The page data is built the same way as for the
        /// PDF stream before it goes to SaveToFiles and Render.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            List<I_1099_NEC> printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0) {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> formsData = new List<List<FieldData>>();

            foreach (I_1099_NEC form in printableItems) {
                _1099_NEC data = form as _1099_NEC;
                List<FieldData> fields_data = data.ToFieldData();
                formsData.Add(fields_data);
            }

            List<List<FieldData>> finalData = FillFormsData(formsData, FORMS_PER_PAGE, parameters.FormKind.Equals(FormKindEnum.Copy), parameters.DefaultData);

            Assembly asm = Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(RESOURCE_NAME);

            Generate gen = new Generate(resource, parameters.IsDraft, parameters.PrintType.Equals(PrintParameters.PrintTypeEnum.FIRECYCLE));

            foreach (List<FieldData> pageData in finalData) {
                gen.ApplyDataToPage(pageData);
            }
            List<string> tmpFile = gen.SaveToFiles();
            Render printer = new Render(tmpFile, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printer.PrintPdf();
        }
        List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData) {
            List<List<FieldData>> result = new List<List<FieldData>>();

            //Fill all the forms with the same data for the same recipient
            if (sameRecipientPerPage) {
                foreach (List<FieldData> recipientData in data) {
                    List<FieldData> pageData = new List<FieldData>();
                    // i runs from 1 to numberOfFormsPerPage, so with 3 slots each recipient's
                    // fields are added three times, once per slot suffix.
                    for (int i = 1; i <= numberOfFormsPerPage; i++) {
                        foreach (FieldData field in recipientData) {
                            FieldData newField = field.Clone();
                            if (newField.Name.Contains("#")) {
                                newField.Name = newField.Name + i;
                            }
                            pageData.Add(newField);
                        }
                        if (defaultData.Count > 0) {
                            pageData.AddRange(defaultData);
                        }
                    }
                    result.Add(pageData);
                }
            }
            else {
                // formNo starts at 1 so that the first recipient lands in slot 1 and its '#'
                // fields end in '1'.
                int formNo = 1;
                List<FieldData> pageData = new List<FieldData>();
                foreach (List<FieldData> recipientData in data) {
                    foreach (FieldData field in recipientData) {
                        FieldData newField = field.Clone();
                        if (newField.Name.Contains("#")) {
                            newField.Name = newField.Name + formNo;
                        }
                        pageData.Add(newField);
                    }

                    if (defaultData.Count > 0) {
                        List<FieldData> filteredDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pageData.AddRange(filteredDefaultData);
                    }

                    // Flushes a full page and resets the slot counter, so pages never hold more
                    // than numberOfFormsPerPage recipients.
                    if (formNo >= numberOfFormsPerPage) {
                        result.Add(pageData);
                        formNo = 0;
                        pageData = new List<FieldData>();
                    }
                    formNo++;
                }
                // Adds the final page only if it holds at least one field, so a recipient count
                // that is a multiple of 3 leaves no empty trailing page.
                if (pageData.Count > 0) {
                    result.Add(pageData);
                }
            }

            return result;
        }
    }

}
