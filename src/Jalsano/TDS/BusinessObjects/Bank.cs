namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A bank branch and its BSR code
    /// </summary>
    public class Bank
    {
        public string BankCode { get; set; }
        public int BankId { get; set; }
    }
}
