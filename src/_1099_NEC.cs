using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;

namespace FireFormData.Forms2023
{
    /// <summary>
    /// The boxes of one 1099-NEC form of 2023.
    /// </summary>
    public class _1099_NEC : I_1099_NEC
    {
        public string PayerName { get; set; }
        public string PayerAddress { get; set; }
        public string PayerTIN { get; set; }
        public string RecipientTIN { get; set; }
        public string RecipientName { get; set; }
        public string RecipientStreet { get; set; }
        public string RecipientCity { get; set; }
        public string AccountNumber { get; set; }
        public bool SecondTINNotice { get; set; }
        /// <summary>Box 1.</summary>
        public decimal NonemployeeCompensation { get; set; }
        /// <summary>Box 2.</summary>
        public bool DirectSales { get; set; }
        /// <summary>Box 4.</summary>
        public decimal FederalIncomeTaxWithheld { get; set; }
        /// <summary>Box 5.</summary>
        public decimal StateTaxWithheld { get; set; }
        /// <summary>Box 6.</summary>
        public string StatePayerNumber { get; set; }
        /// <summary>Box 7.</summary>
        public decimal StateIncome { get; set; }

        /// <summary>
        /// One field a property, named after it with "#" appended, so that a layout can number it
        /// by slot. Amounts get two decimals and a checked box an "X".
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            return GetType().GetProperties()
                .Select(property => new FieldData { Name = property.Name + "#", Value = Format(property.GetValue(this)) })
                .ToList();
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case decimal amount:
                    return amount.ToString("N2", CultureInfo.InvariantCulture);
                case bool isChecked:
                    return isChecked ? "X" : "";
                default:
                    return (string)value;
            }
        }
    }
}
