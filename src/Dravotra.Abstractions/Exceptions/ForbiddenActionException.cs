namespace Dravotra.Abstractions.Exceptions
{
    /// <summary>
    /// Levée par le service hôte quand l'action demandée n'est pas permise (réponse 403).
    /// </summary>
    public class ForbiddenActionException : Exception
    {
        /// <summary>
        /// The message becomes the body of the 403 response as is.
        /// </summary>
        public ForbiddenActionException(string message) : base(message) { }
    }
}
