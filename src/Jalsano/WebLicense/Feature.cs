namespace Jalsano.WebLicense
{
    /// <summary>
    /// Features a user role can be assigned; compared by name with the role's feature names.
    /// </summary>
    public enum Feature
    {
        UploadDataThroughExcel
    }
}
