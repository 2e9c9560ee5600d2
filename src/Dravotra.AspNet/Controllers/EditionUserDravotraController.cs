/*
 * Exposes a PATCH endpoint, guarded by the token scheme, that disables a user's role for an
 * agency. It URL-decodes both route values and passes them to the injected service. The service's
 * not-found exception becomes a 400 and its forbidden-action exception a 403, each carrying the
 * exception message. Other exceptions propagate.
 */
using Dravotra.Abstractions.Exceptions;
using Dravotra.Abstractions.IServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Web;

namespace Dravotra.AspNet
{
    [Route("api/[controller]")]
    [ApiController]    
    public class EditionUserDravotraController : ControllerBase
    {
        private IEditionUserDravotraService _editionUserDravotraService;

        public EditionUserDravotraController(IEditionUserDravotraService editionUserDravotraService) 
        {
            _editionUserDravotraService = editionUserDravotraService;
        }


        /// <summary>
        /// Désactive le rôle d'un utilisateur.
        /// </summary>
        [Authorize(AuthenticationSchemes = EditionUserDravotraAuthenticationDefaults.AuthenticationScheme)]
        [HttpPatch]
        [Route("DisableRole/{identifiant}/{idAgence}")]
        public async Task<IActionResult> DisableRole(string identifiant, string idAgence)
        {
            // HttpUtility.UrlDecode also turns '+' into a space, so "a+b" reaches the service as
            // "a b".
            identifiant = HttpUtility.UrlDecode(identifiant);
            idAgence = HttpUtility.UrlDecode(idAgence);
            try
            {
                //Modification du rôle
                await _editionUserDravotraService.DisableRole(identifiant, idAgence);
            }
            catch (RessourceNotFoundException exc)
            {
                // A missing resource is reported as 400, not 404.
                return BadRequest(exc.Message);
            }
            catch (ForbiddenActionException exc)
            {
                return StatusCode(StatusCodes.Status403Forbidden, exc.Message);
            }
            return Ok();
        }
    }
}
