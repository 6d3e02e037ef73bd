namespace Jalsano.Security
{
    /// <summary>
    /// The signed-in user.
    /// </summary>
    public class AuthenticatedUserInfo
    {
        /// <summary>
        /// Creates the user with its id and super-admin flag.
        /// </summary>
        public AuthenticatedUserInfo(int userID, bool isSuperAdmin)
        {
            UserID = userID;
            IsSuperAdmin = isSuperAdmin;
        }

        /// <summary>
        /// The user's id.
        /// </summary>
        public int UserID { get; private set; }

        /// <summary>
        /// Whether the user is a super admin.
        /// </summary>
        public bool IsSuperAdmin { get; private set; }
    }
}
