namespace Dravotra.Abstractions.Exceptions
{
    /// <summary>
    /// Levée par le service hôte quand la ressource demandée n'existe pas (réponse 400).
    /// </summary>
    public class RessourceNotFoundException : Exception
    {
        /// <summary>
        /// The message becomes the body of the 400 response as is.
        /// </summary>
        public RessourceNotFoundException(string message) : base(message) { }
    }
}
