/*
 * Starts an example web host that exposes the library's controllers, backed by an in-memory role
 * store and guarded by the library's token authentication. The statements register the
 * controllers, the host's service and the authentication scheme, then build the app and put
 * authentication and authorization in front of the mapped controllers.
 */
using Dravotra.Abstractions.Exceptions;
using Dravotra.Abstractions.IServices;
using Dravotra.AspNet.Example;
using Dravotra.AspNet.Extents;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();
// Supplies EditionUserDravotraService as the implementation the library's endpoints call; the
// tests pass their own type through the same method.
builder.Services.RegisterEditionUserDravotraServices<EditionUserDravotraService>();
// Le jeton vient de la configuration : --Token <jeton>
builder.Services.AddAuthentication().AddEditionUserDravotraAuthentication(builder.Configuration["Token"] ?? "");

var app = builder.Build();
// Authentication must run before authorization, so the token check has set the user before access
// rules are applied.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

namespace Dravotra.AspNet.Example
{
    /// <summary>
    /// Service en mémoire qui tient la place du service propre à l'application hôte.
    /// </summary>
    public class EditionUserDravotraService : IEditionUserDravotraService
    {
        // Rôles (identifiant, idAgence) et leur état : true si désactivé
        private static readonly Dictionary<(string, string), bool> _roles = new()
        {
            [("jean.dupont@agence.fr", "AG01")] = false,
            [("jean.dupont@agence.fr", "AG02")] = false,
            [("marie.curie", "AG 03")] = false,
        };

        /// <summary>
        /// An unknown pair throws RessourceNotFoundException and an already disabled one throws
        /// ForbiddenActionException; keys match exactly, so ("marie.curie", "AG03") is not found.
        /// </summary>
        public Task DisableRole(string identifiant, string idAgence)
        {
            // The dictionary is static and shared by every instance, so the lookup and the write
            // share one lock; two concurrent calls for one pair give one success and one
            // ForbiddenActionException.
            lock (_roles)
            {
                if (!_roles.TryGetValue((identifiant, idAgence), out var desactive))
                {
                    throw new RessourceNotFoundException($"Rôle de {identifiant} dans l'agence {idAgence} introuvable.");
                }
                if (desactive)
                {
                    throw new ForbiddenActionException($"Rôle de {identifiant} dans l'agence {idAgence} déjà désactivé.");
                }
                _roles[(identifiant, idAgence)] = true;
            }
            return Task.CompletedTask;
        }
    }
}
