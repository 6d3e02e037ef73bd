namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A kind of deductor and its category code
    /// </summary>
    public class DeductorType
    {
        public int DeductorTypeID { get; set; }
        public string CategoryCode { get; set; }
    }
}
