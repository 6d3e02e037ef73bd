namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The deductor of a branch for a form and quarter
    /// </summary>
    public class Deductor
    {
        public int DeductorTypeID { get; set; }
        public int StatusID { get; set; }
    }
}
