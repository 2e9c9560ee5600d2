/*
 * Registers the token handler under the shared scheme name and copies the given token into its
 * options. Called with no token, the handler rejects every request.
 */
using Microsoft.AspNetCore.Authentication;

namespace Dravotra.AspNet.Extents
{
  public static class AuthenticationBuilderExtent
  {
    public static AuthenticationBuilder AddEditionUserDravotraAuthentication(this AuthenticationBuilder authenticationBuilder, string? token = null)
    {
      return authenticationBuilder.AddScheme<EditionUserDravotraAuthenticationSchemeOptions, EditionUserDravotraAuthenticationScheme>(EditionUserDravotraAuthenticationDefaults.AuthenticationScheme, option =>
      {
        option.Token = token;
      });
    }
  }
}
