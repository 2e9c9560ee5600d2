/*
 * Options for the token scheme; Token holds the expected header value.
 */
using Microsoft.AspNetCore.Authentication;

namespace Dravotra.AspNet
{
  public class EditionUserDravotraAuthenticationSchemeOptions : AuthenticationSchemeOptions
  {
    public string? Token { get; set; }
  }
}
