namespace Jalsano.WebLicense
{
    /// <summary>
    /// A financial year, valued by the year it starts in (the session's FinYear text, e.g. "2019", cast to this enum).
    /// </summary>
    public enum FinYear
    {
        FY_07_2018 = 2018
    }
}
