namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A state of India
    /// </summary>
    public class State
    {
        public string StateName { get; set; }
        public int StateID { get; set; }
    }
}
