namespace Jalsano.Security
{
    /// <summary>
    /// The authentication service of the session: who is signed in.
    /// </summary>
    public class AuthenticationServiceInfo
    {
        /// <summary>
        /// Creates the service for the signed-in user.
        /// </summary>
        public AuthenticationServiceInfo(AuthenticatedUserInfo authenticatedUser)
        {
            AuthenticatedUser = authenticatedUser;
        }

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public AuthenticatedUserInfo AuthenticatedUser { get; private set; }
    }
}
