namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A feature and whether it is assigned to the user
    /// </summary>
    public class UserFeature
    {
        public string FeatureName { get; set; }
        public bool IsAssigned { get; set; }
    }
}
