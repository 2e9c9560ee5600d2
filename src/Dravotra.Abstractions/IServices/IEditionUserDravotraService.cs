namespace Dravotra.Abstractions.IServices
{
    /// <summary>
    /// Service de l'application hôte qui modifie les utilisateurs Dravotra.
    /// </summary>
    public interface IEditionUserDravotraService
    {
        /// <summary>
        /// Désactive le rôle d'un utilisateur dans une agence.
        /// </summary>
        Task DisableRole(string identifiant, string idAgence);
    }
}
