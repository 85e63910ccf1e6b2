using System.Collections.Generic;
using System.Drawing;

namespace FireFormInterfaces
{
    /// <summary>
    /// How a layout prints its forms. The offsets are in PDF points and line the output up with
    /// pre-printed paper.
    /// </summary>
    public class PrintParameters
    {
        public enum FormKindEnum { Copy, Recipient, SameRecipientOnePage }

        public enum PrintTypeEnum { Original, FIRECYCLE }

        public FormKindEnum FormKind { get; set; }

        public PrintTypeEnum PrintType { get; set; }

        public bool IsDraft { get; set; }

        /// <summary>
        /// Fields added to the filled forms, such as "Void1" or "Corrected2".
        /// </summary>
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();

        public Point PrePrintedOffset { get; set; }

        public Size PrePrintedSizeOffset { get; set; }
    }
}
