using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2023;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;

namespace FireFormPDF.Forms2023
{
	/// <summary>
	/// Found through its attributes. The PDF template is embedded under RESOURCE_NAME, and each
	/// page has FORMS_PER_PAGE form slots.
	/// </summary>
	[FormType("1099-NEC")]
	[FormYear(2023)]
	[Print("5112-1099NEC-2023_CopyC_Backer_FrVwing.pdf")]
	public class Print_5112_1099NEC_2023_CopyC_Backer_FrVwing : IPrint
	{
		public const string RESOURCE_NAME = "6c08b182-7bcc-4c9f-95ce-4b288865db12";
		public const int FORMS_PER_PAGE = 1;

		/// <summary>
		/// Keeps only the inputs that implement I_1099_NEC, in input order. Anything else is
		/// dropped without an error.
		/// </summary>
		public List<I_1099_NEC> ExtractOperableItems(List<object> objects)
		{
			var interfaceType = typeof(I_1099_NEC);
			var operableItems = objects.Where(q => interfaceType.IsAssignableFrom(q.GetType())).Select(q=>((I_1099_NEC)q)).ToList();
			return operableItems;
		}

		public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			var operableForms = ExtractOperableItems(forms);
			// Thrown when nothing matched, so a list holding only other form types fails here
			// instead of producing an empty document.
			if (operableForms.Count == 0) { throw new Exception("No printable forms found"); }
			var fieldData = new List<List<FieldData>>();
			foreach (var form in operableForms)
			{
				var impl = form as _1099_NEC;
				var formData = impl.ToFieldData();
				fieldData.Add(formData);
			}
			// Only SameRecipientOnePage gives one recipient per page. Every other FormKind mixes
			// recipients on a page.
			var printData = FillFormsData(fieldData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientOnePage, parameters.DefaultData);
			var generator = new Generate(Assembly.GetExecutingAssembly().GetManifestResourceStream(RESOURCE_NAME), parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Original);
			foreach (var form in printData)
			{
				generator.ApplyDataToPage(form);
			}
			// The generator writes to a file. Its bytes are copied into memory so the temp file
			// can be deleted before returning, and the caller holds only the stream.
			var tempFile = Path.GetTempFileName();
			try
			{
				generator.Save(tempFile);
				MemoryStream ms = new MemoryStream(File.ReadAllBytes(tempFile));
				// Callers read the returned stream from its start.
				ms.Position = 0;
				return ms;
			}
			finally
			{
				File.Delete(tempFile);
			}
		}

		public void Print(List<object> forms, PrintParameters parameters)
		{
			var operableForms = ExtractOperableItems(forms);
			if(operableForms.Count == 0) { throw new Exception("No printable forms found"); }
			var fieldData = new List<List<FieldData>>();
			foreach (var form in operableForms)
			{
				var impl = form as _1099_NEC;
				var formData = impl.ToFieldData();
				fieldData.Add(formData);
			}
			var printData = FillFormsData(fieldData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientOnePage, parameters.DefaultData);

			var generator = new Generate(Assembly.GetExecutingAssembly().GetManifestResourceStream(RESOURCE_NAME), parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Original);
			foreach (var form in printData)
			{
				generator.ApplyDataToPage(form);
			}
			var tempFiles = generator.SaveToFiles();
			
			// The offsets shift the output to line up with pre-printed paper.
			var renderer = new Render(tempFiles, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			renderer.PrintPdf();
		}

		/// <summary>
		///		Fill FieldItems/FieldDatas of form copies
		/// </summary>
		/// <param name="data">
		///		It has data of all input forms
		///		We have one form in one List<FieldData>, and these forms can have all same or diff forms (all people can receive diff format of forms)
		/// </param>
		/// <param name="numberOfFormsPerPage">
		///		Number of copies of one form
		/// </param>
		/// <param name="sameRecipientPerPage">
		///		<para>The same recipient for all forms on the same page.</para>
		///		<para>If false, forms on one page can be for diff recipients.</para>
		/// </param>
		/// <param name="defaultData">
		///		To fill cross cuting concerns field. 
		/// </param>
		/// <returns>
		///		List of all forms of all pages
		///		Each List<FieldData> is one printable form object
		///		Each List is replica of input(FieldData) with all fields, field names would end with their sequence number
		///	</returns>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
		{
			var toPrint = new List<List<FieldData>>();

			// Every page with specific format, max numberOfFormsPerPage copies of one form, 
			// or max numberOfFormsPerPage different forms
			if (sameRecipientPerPage)
			{
				foreach (var formData in data)
				{
					var printingForm = new List<FieldData>();
					// Each input form becomes one page holding numberOfFormsPerPage copies. Field
					// names containing "#" get the copy index appended. With 1 per page, "Name#"
					// becomes "Name#1"; other names are left unchanged.
					for(int i = 1; i <= numberOfFormsPerPage; ++i)
					{
						foreach(var field in formData)
						{
							var newField = field.Clone();
							if (newField.Name.Contains("#"))
							{
								newField.Name += i;
							}
							printingForm.Add(newField);
						}
						
						// Fill defaultData only if there is any
						if(defaultData.Count > 0)
						{
							// The whole default list is added after every copy, so it appears once
							// per copy on the page.
							printingForm.AddRange(defaultData);
						}
					}
					toPrint.Add(printingForm);
				}
			}
			else
			{
				// formNo is the slot, from 1 to numberOfFormsPerPage, that the next form takes on
				// the current page.
				var formNo = 1;
				var printingForm = new List<FieldData>();
				foreach (var formData in data)
				{
					foreach(var field in formData)
					{
						var newField = field.Clone();
						if (newField.Name.Contains("#"))
						{
							newField.Name += formNo;
						}
						printingForm.Add(newField);
					}
					// Fill defaultData only if there is any
					if (defaultData.Count > 0)
					{
						// Only the defaults whose name ends with the current slot number go with
						// this form.
						var defaultDataWithIndex = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
						printingForm.AddRange(defaultDataWithIndex);
					}

					// When the page is full it is emitted and a new one starts. formNo is set to 0
					// so the increment below makes it 1. With 1 per page, every form fills its own
					// page, so 3 forms give 3 pages.
					if (formNo >= numberOfFormsPerPage)
					{
						toPrint.Add(printingForm);
						formNo = 0;
						printingForm = new List<FieldData>();
					}
					++formNo;
				}
				// Add remaining if any
				if (printingForm.Count > 0)
				{
					toPrint.Add(printingForm);
				}
			}

			return toPrint;
		}
	}
}
