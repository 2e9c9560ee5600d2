/*
 * Tests the DisableRole endpoint end to end by starting a real Kestrel host for each test, wired
 * like a host application but with a recording ServiceTest instead of a real service. Each test
 * calls Envoyer, which starts the host on a free port, sends one PATCH with an optional token
 * header and returns the status and body. The test then checks that result and the calls recorded
 * in the shared Appels object. Setting Appels.Erreur before calling Envoyer makes the service fail
 * with that exception.
 */
using System.Net;
using Dravotra.Abstractions.Exceptions;
using Dravotra.Abstractions.IServices;
using Dravotra.AspNet.Extents;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

namespace Dravotra.AspNet.Tests
{
    public class EditionUserDravotraControllerTests
    {
        // Appels reçus par le service de test, et l'exception qu'il doit lever
        public class Appels
        {
            public List<(string, string)> Recus { get; } = new();
            public Exception? Erreur { get; set; }
        }

        /// <summary>
        /// Records the arguments before returning, so a call is recorded even when it returns a
        /// faulted task built from Erreur.
        /// </summary>
        public class ServiceTest : IEditionUserDravotraService
        {
            private readonly Appels _appels;

            public ServiceTest(Appels appels)
            {
                _appels = appels;
            }

            public Task DisableRole(string identifiant, string idAgence)
            {
                _appels.Recus.Add((identifiant, idAgence));
                return _appels.Erreur is null ? Task.CompletedTask : Task.FromException(_appels.Erreur);
            }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty Recus and
        /// no Erreur. Registering this object as a singleton makes the injected ServiceTest write
        /// into the object the test reads.
        /// </summary>
        private readonly Appels _appels = new();

        // Démarre un hôte Kestrel réel câblé comme une application hôte, puis envoie un PATCH
        // (tokenAttendu null : le schéma est enregistré sans jeton)
        private async Task<(HttpStatusCode, string)> Envoyer(string chemin, string? token, string? tokenAttendu = "secret")
        {
            var builder = WebApplication.CreateBuilder();
            // Port 0 lets the operating system choose a free port; app.Urls holds the bound
            // address once StartAsync has run.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton(_appels);
            // The controller lives in the library assembly, so that assembly is added as an
            // application part for MapControllers to find it.
            builder.Services.AddControllers().AddApplicationPart(typeof(EditionUserDravotraController).Assembly);
            builder.Services.RegisterEditionUserDravotraServices<ServiceTest>();
            var authentication = builder.Services.AddAuthentication();
            // A null tokenAttendu selects the overload with no argument; the discard only lets the
            // conditional stand as a statement.
            _ = tokenAttendu is null ? authentication.AddEditionUserDravotraAuthentication() : authentication.AddEditionUserDravotraAuthentication(tokenAttendu);
            await using var app = builder.Build();
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapControllers();
            await app.StartAsync();

            using var client = new HttpClient();
            using var requete = new HttpRequestMessage(HttpMethod.Patch, $"{app.Urls.First()}/api/EditionUserDravotra/DisableRole/{chemin}");
            if (token is not null)
            {
                // TryAddWithoutValidation sends the value as given, including an empty string.
                requete.Headers.TryAddWithoutValidation("token", token);
            }
            using var reponse = await client.SendAsync(requete);
            return (reponse.StatusCode, await reponse.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task BonToken_AppelleLeServiceAvecLesValeursDecodees()
        {
            // The route values are decoded before they reach the service: %2F becomes "/" and %20
            // becomes a space, so "agence%2Fjean.dupont" arrives as "agence/jean.dupont".
            var (statut, _) = await Envoyer("agence%2Fjean.dupont/AG%2001", "secret");

            Assert.Equal(HttpStatusCode.OK, statut);
            Assert.Equal(new[] { ("agence/jean.dupont", "AG 01") }, _appels.Recus);
        }

        [Fact]
        public async Task SansHeader_Renvoie401()
        {
            var (statut, _) = await Envoyer("jean.dupont/AG01", null);

            Assert.Equal(HttpStatusCode.Unauthorized, statut);
            Assert.Empty(_appels.Recus);
        }

        [Theory]
        [InlineData("secret", "mauvais")]
        [InlineData("", "")]
        [InlineData(null, "YOUR_TOKEN_HERE")]
        public async Task TokenInvalide_Renvoie401InvalidToken(string? tokenAttendu, string token)
        {
            var (statut, corps) = await Envoyer("jean.dupont/AG01", token, tokenAttendu);

            Assert.Equal(HttpStatusCode.Unauthorized, statut);
            Assert.Equal("Invalid Token", corps);
            Assert.Empty(_appels.Recus);
        }

        [Theory]
        [InlineData(typeof(RessourceNotFoundException), HttpStatusCode.BadRequest)]
        [InlineData(typeof(ForbiddenActionException), HttpStatusCode.Forbidden)]
        public async Task ExceptionDuService_RenvoieSonMessage(Type typeException, HttpStatusCode statutAttendu)
        {
            // Activator picks the constructor that takes one string, so each exception carries the
            // message the response body must equal.
            _appels.Erreur = (Exception)Activator.CreateInstance(typeException, "Rôle introuvable ou interdit")!;

            var (statut, corps) = await Envoyer("jean.dupont/AG01", "secret");

            Assert.Equal(statutAttendu, statut);
            Assert.Equal("Rôle introuvable ou interdit", corps);
        }
    }
}
