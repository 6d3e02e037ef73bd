namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// An employee stored for the branch
    /// </summary>
    public class Employee
    {
        public int DeducteeID { get; set; }
        public int SerialNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
    }
}
