/*
 * Names shared by the handler, its registration and the controller's Authorize attribute.
 */
namespace Dravotra.AspNet
{
    public static class EditionUserDravotraAuthenticationDefaults
    {
        public const string AuthenticationType = "EditionUserDravotra";
        public const string AuthenticationScheme = "EditionUserDravotraToken";
        /// <summary>
        /// The request header that carries the token.
        /// </summary>
        public const string HeaderKey = "token";
    }
}
