namespace FireFormInterfaces
{
    /// <summary>
    /// The value of one template field, found by its name.
    /// </summary>
    public class FieldData
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public FieldData Clone()
        {
            return (FieldData)MemberwiseClone();
        }
    }
}
