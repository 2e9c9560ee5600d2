/*
 * Authenticates a request by comparing its "token" header with the configured token in constant
 * time, and on a match issues a ticket for an identity with no claims that expires an hour later.
 * A missing header only fails the scheme. A wrong token also writes a 401 "Invalid Token" body,
 * and the challenge override then skips the default challenge because the response has already
 * started.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;

namespace Dravotra.AspNet
{
    /// <summary>
    /// Handles authentication for <see cref="EditionUserDravotraAuthenticationScheme"/> requests
    /// </summary>
    public class EditionUserDravotraAuthenticationScheme : AuthenticationHandler<EditionUserDravotraAuthenticationSchemeOptions>
    {
        public EditionUserDravotraAuthenticationScheme(IOptionsMonitor<EditionUserDravotraAuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder) : base(options, logger, encoder){}
        
        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            if (!Request.Headers.TryGetValue(EditionUserDravotraAuthenticationDefaults.HeaderKey, out var tokenValue))
            {
                // Header not exist
                return AuthenticateResult.Fail("Header Not Found.");
            }

            // A null or empty configured token makes every request fail here, even one that sends
            // a header.
            if (!TokenMatches(Options.Token, tokenValue))
            {
                // Writing the body starts the response, and HandleChallengeAsync checks for that
                // so it does not write a second challenge.
                Request.HttpContext.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await Request.HttpContext.Response.WriteAsync("Invalid Token");
                return AuthenticateResult.Fail("Invalid Token.");
            }

            // Giving an authentication type makes IsAuthenticated true, but the identity has no
            // name or role claims for authorization policies to check.
            var identity = new ClaimsIdentity(EditionUserDravotraAuthenticationDefaults.AuthenticationType);
            var principal = new ClaimsPrincipal(identity);
            // The expiry is relative to the time of the request: one authenticated at 10:00 UTC
            // expires at 11:00 UTC.
            var ticket = new AuthenticationTicket(principal, EditionUserDravotraAuthenticationDefaults.AuthenticationScheme)
            {
                Properties =
                {
                    ExpiresUtc = DateTimeOffset.UtcNow.AddHours(1)
                }
            };
            
            return AuthenticateResult.Success(ticket);
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            // La réponse 401 "Invalid Token" est déjà écrite par HandleAuthenticateAsync
            return Response.HasStarted ? Task.CompletedTask : base.HandleChallengeAsync(properties);
        }

        /// <summary>
        /// Fails when no token is configured, when the header holds zero or several values, or when
        /// its single value is null. Otherwise it compares the UTF-8 bytes with FixedTimeEquals,
        /// which returns false for arrays of different length.
        /// </summary>
        private static bool TokenMatches(string? expected, StringValues provided)
        {
            if (string.IsNullOrEmpty(expected) || provided.Count != 1 || provided[0] is null)
            {
                return false;
            }
            var expectedBytes = Encoding.UTF8.GetBytes(expected);
            var providedBytes = Encoding.UTF8.GetBytes(provided[0]!);
            return CryptographicOperations.FixedTimeEquals(expectedBytes, providedBytes);
        }
    }
}
