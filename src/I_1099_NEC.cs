namespace FireFormInterfaces.Forms2023
{
    /// <summary>
    /// A 1099-NEC form of 2023: the type that the 1099-NEC layouts print.
    /// </summary>
    public interface I_1099_NEC
    {
    }
}
