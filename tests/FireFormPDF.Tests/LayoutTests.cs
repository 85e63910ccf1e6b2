/*
 * Runs every layout in the Layouts table through PrintToPDF, writes each PDF to a temporary file
 * and reads it back with Poppler to check several things: which slot each form lands in, when a
 * new page starts, how DefaultData is filtered, whether fields are flattened, the draft stamp, and
 * that lists without a 1099-NEC are refused. Forms builds forms whose payer, recipient and amount
 * all come from the same index. Amount rebuilds that amount's text, so each slot's text can be
 * tied to one form. Packing turns a row's repeating FormKind into a packing one, so one table row
 * drives both modes. PrintTests reuses ToPdf and Forms.
 */
using System.Globalization;
using FireFormData.Forms2023;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using Xunit;
using static FireFormInterfaces.PrintParameters;

namespace FireFormPDF.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Every layout, with the number of form slots on its template page, the FormKind that repeats one recipient on a page and the PrintType
        /// that flattens its fields.
        /// </summary>
        public static TheoryData<Type, int, FormKindEnum, PrintTypeEnum> Layouts => new TheoryData<Type, int, FormKindEnum, PrintTypeEnum>
        {
            { typeof(Print_5110_1099NEC_2022_CopyA_Output), 3, FormKindEnum.Copy, PrintTypeEnum.FIRECYCLE },
            { typeof(Print_5110_1099NEC_2023_CopyA_Output), 3, FormKindEnum.Copy, PrintTypeEnum.FIRECYCLE },
            { typeof(Print_5111_1099NEC_2023_CopyB_Output), 3, FormKindEnum.Copy, PrintTypeEnum.FIRECYCLE },
            { typeof(Print_5112_1099NEC_2023_CopyC_Output), 3, FormKindEnum.Copy, PrintTypeEnum.FIRECYCLE },
            { typeof(Print_1099_NEC_CopyB_Copy2_WthInstrctns_2022), 2, FormKindEnum.Recipient, PrintTypeEnum.Original },
            { typeof(Print_5112_1099NEC_2022_CopyC_Output), 3, FormKindEnum.Recipient, PrintTypeEnum.Original },
            { typeof(Print_5112_1099NEC_2023_Copy1_FrVwing), 1, FormKindEnum.Recipient, PrintTypeEnum.Original },
            { typeof(Print_5112_1099NEC_2023_Copy2_FrVwing), 1, FormKindEnum.Recipient, PrintTypeEnum.Original },
            { typeof(Print_5111_1099NEC_2022_CopyB_Output), 3, FormKindEnum.SameRecipientOnePage, PrintTypeEnum.Original },
            { typeof(Print_1099_NEC_CopyB_Copy2_WthInstrctns_2023), 2, FormKindEnum.SameRecipientOnePage, PrintTypeEnum.Original },
            { typeof(Print_5111_1099NEC_2023_CopyB_Backer), 3, FormKindEnum.SameRecipientOnePage, PrintTypeEnum.Original },
            { typeof(Print_5112_1099NEC_2023_CopyC_Backer_FrVwing), 1, FormKindEnum.SameRecipientOnePage, PrintTypeEnum.Original },
        };

        /// <summary>
        /// Four names, so Forms can build at most four forms. The largest request is slots + 1 = 4,
        /// made for the three-slot layouts.
        /// </summary>
        static readonly string[] Payers = { "Alpha", "Bravo", "Charlie", "Delta" };

        /// <summary>
        /// Form i has payer "&lt;name&gt; Co", recipient "Recipient &lt;name&gt;" and compensation
        /// 1000.5 × (i + 1). For example, i = 1 gives Bravo and 2001.0. The forms are boxed as
        /// object because IPrint takes a List&lt;object&gt;.
        /// </summary>
        public static List<object> Forms(int count)
        {
            return Enumerable.Range(0, count)
                .Select(i => (object)new _1099_NEC { PayerName = Payers[i] + " Co", RecipientName = "Recipient " + Payers[i], NonemployeeCompensation = 1000.5m * (i + 1) })
                .ToList();
        }

        /// <summary>
        /// Uses the same formula and the same N2 invariant format as _1099_NEC's Format, so i = 0
        /// gives "1,000.50" and i = 1 gives "2,001.00".
        /// </summary>
        static string Amount(int i)
        {
            return (1000.5m * (i + 1)).ToString("N2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A FormKind that packs different recipients onto a page.
        /// </summary>
        static FormKindEnum Packing(FormKindEnum repeating)
        {
            // Returns whichever of Copy and Recipient is not the repeating kind. Layouts that
            // repeat with Copy pack with Recipient, and layouts that repeat with Recipient or
            // SameRecipientOnePage pack with Copy.
            return repeating == FormKindEnum.Copy ? FormKindEnum.Recipient : FormKindEnum.Copy;
        }

        /// <summary>
        /// Creates a fresh layout through its parameterless constructor and copies the returned
        /// stream into a temporary file. The using block disposes the stream, and the path is
        /// returned for Poppler.
        /// </summary>
        public static string ToPdf(Type layout, List<object> forms, PrintParameters parameters)
        {
            string file = Path.GetTempFileName();
            using (Stream pdf = ((IPrint)Activator.CreateInstance(layout)).PrintToPDF(forms, parameters))
            using (FileStream output = File.Create(file))
            {
                pdf.CopyTo(output);
            }
            return file;
        }

        /// <summary>
        /// Packs three different forms and checks that form i sits alone in its own slot, in order,
        /// across as many pages as the slots require.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void PrintToPDF_ShowsEachFormInItsOwnSlot(Type layout, int slots, FormKindEnum repeating, PrintTypeEnum flattening)
        {
            string pdf = ToPdf(layout, Forms(3), new PrintParameters { FormKind = Packing(repeating) });

            // Ceiling division of 3 forms by the slot count: 3 slots give 1 page, 2 slots give 2
            // pages and 1 slot gives 3 pages.
            Assert.Equal((3 + slots - 1) / slots, Poppler.Pages(pdf));
            for (int i = 0; i < 3; i++)
            {
                // Form i goes to page i / slots + 1 and slot i % slots + 1. With 2 slots, form 2
                // lands on page 2, slot 1. Poppler reads that slot as a 360-point band starting 36
                // points from the top.
                string slot = Poppler.Text(pdf, i / slots + 1, i % slots + 1, slots);
                Assert.Contains(Payers[i] + " Co", slot);
                Assert.Contains("Recipient " + Payers[i], slot);
                Assert.Contains(Amount(i), slot);
            }
        }

        /// <summary>
        /// Fills every slot of the first page plus one more form, which must open page 2 at its top
        /// slot.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void Packing_StartsANewPageWhenTheSlotsAreFull(Type layout, int slots, FormKindEnum repeating, PrintTypeEnum flattening)
        {
            string pdf = ToPdf(layout, Forms(slots + 1), new PrintParameters { FormKind = Packing(repeating) });

            Assert.Equal(2, Poppler.Pages(pdf));
            Assert.Contains(Payers[slots] + " Co", Poppler.Text(pdf, 2, 1, slots));
            // The remaining slots of page 2 must hold no payer text. With one slot the loop does
            // not run.
            for (int slot = 2; slot <= slots; slot++)
            {
                Assert.DoesNotContain(" Co", Poppler.Text(pdf, 2, slot, slots));
            }
        }

        /// <summary>
        /// Under its own FormKind each of the two forms gets its own page, and every slot on that
        /// page repeats the same form.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void OwnFormKind_GivesEachRecipientAPageWithEverySlotFilled(Type layout, int slots, FormKindEnum repeating, PrintTypeEnum flattening)
        {
            string pdf = ToPdf(layout, Forms(2), new PrintParameters { FormKind = repeating });

            Assert.Equal(2, Poppler.Pages(pdf));
            for (int page = 1; page <= 2; page++)
            {
                for (int slot = 1; slot <= slots; slot++)
                {
                    string text = Poppler.Text(pdf, page, slot, slots);
                    Assert.Contains(Payers[page - 1] + " Co", text);
                    // 2 - page picks the other form's payer: Bravo on page 1 and Alpha on page 2.
                    Assert.DoesNotContain(Payers[2 - page] + " Co", text);
                }
            }
        }

        /// <summary>
        /// The digit at the end of each default field name is a slot number. Packing a single form
        /// fills only slot 1, so only Void1 may show. Repeating fills every slot, so Corrected2
        /// shows exactly when the template has a second slot.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void DefaultData_IsFilteredBySlotWhenPackingAndWholeWhenRepeating(Type layout, int slots, FormKindEnum repeating, PrintTypeEnum flattening)
        {
            List<FieldData> defaults = new List<FieldData>
            {
                new FieldData { Name = "Void1", Value = "VOIDED" },
                new FieldData { Name = "Corrected2", Value = "CORRECTED" },
            };

            string packed = Poppler.Text(ToPdf(layout, Forms(1), new PrintParameters { FormKind = Packing(repeating), DefaultData = defaults }), 1);
            Assert.Contains("VOIDED", packed);
            Assert.DoesNotContain("CORRECTED", packed);

            string repeated = Poppler.Text(ToPdf(layout, Forms(1), new PrintParameters { FormKind = repeating, DefaultData = defaults }), 1);
            Assert.Contains("VOIDED", repeated);
            Assert.Equal(slots >= 2, repeated.Contains("CORRECTED"));
        }

        /// <summary>
        /// The row's flattening PrintType must leave no AcroForm, and IsDraft must stamp both
        /// pages. The form text must still read after flattening. The other PrintType keeps the
        /// fields, and without IsDraft there is no stamp.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void PrintType_FlattensTheFieldsAndIsDraft_StampsEveryPage(Type layout, int slots, FormKindEnum repeating, PrintTypeEnum flattening)
        {
            string flat = ToPdf(layout, Forms(2), new PrintParameters { FormKind = repeating, PrintType = flattening, IsDraft = true });
            Assert.False(Poppler.HasForm(flat));
            for (int page = 1; page <= 2; page++)
            {
                Assert.Contains("DRAFT", Poppler.Text(flat, page));
            }
            Assert.Contains("Alpha Co", Poppler.Text(flat, 1));

            // Swaps between the two enum values, so the opposite PrintType is always tested.
            PrintTypeEnum other = flattening == PrintTypeEnum.Original ? PrintTypeEnum.FIRECYCLE : PrintTypeEnum.Original;
            string fillable = ToPdf(layout, Forms(2), new PrintParameters { FormKind = repeating, PrintType = other });
            Assert.True(Poppler.HasForm(fillable));
            Assert.DoesNotContain("DRAFT", Poppler.Text(fillable, 1));
        }

        /// <summary>
        /// Neither a string nor an int is a 1099-NEC. xUnit's Assert.Throws&lt;Exception&gt;
        /// requires exactly System.Exception, not a subclass, with this exact message.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void AListWithoutA1099NEC_IsRefused(Type layout, int slots, FormKindEnum repeating, PrintTypeEnum flattening)
        {
            IPrint print = (IPrint)Activator.CreateInstance(layout);
            List<object> others = new List<object> { "1099-NEC", 1099 };

            Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => print.PrintToPDF(others, new PrintParameters())).Message);
            Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => print.Print(others, new PrintParameters())).Message);
        }

        [Fact]
        public void ToFieldData_NamesEachBoxForNumberingAndWritesAmountsInTheInvariantCulture()
        {
            // Under de-DE, N2 would write "1.234,50". Expecting "1,234.50" shows that the
            // invariant culture is used.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            _1099_NEC form = new _1099_NEC { PayerName = "Alpha Co", NonemployeeCompensation = 1234.5m, DirectSales = true };

            Dictionary<string, string> fields = form.ToFieldData().ToDictionary(field => field.Name, field => field.Value);

            // Fifteen fields, one for each public property of _1099_NEC.
            Assert.Equal(15, fields.Count);
            Assert.All(fields.Keys, name => Assert.EndsWith("#", name));
            Assert.Equal("Alpha Co", fields["PayerName#"]);
            Assert.Equal("1,234.50", fields["NonemployeeCompensation#"]);
            // StateIncome is never set, so the decimal default 0 formats as "0.00". Likewise, the
            // false SecondTINNotice becomes an empty string.
            Assert.Equal("0.00", fields["StateIncome#"]);
            Assert.Equal("X", fields["DirectSales#"]);
            Assert.Equal("", fields["SecondTINNotice#"]);
        }
    }
}
