// Stands in for the licence server that grants an installation its licence. That server can't be had here,
// so this stand-in refuses every request; it calls no network address.
namespace StandIns
{
    /// <summary>
    /// The licence server as the application sees it at start.
    /// </summary>
    public static class LicenseServer
    {
        /// <summary>
        /// Asks for the licence of the named installation. Always refused: returns false.
        /// </summary>
        public static bool RequestLicense(string installation)
        {
            return false;
        }
    }
}
