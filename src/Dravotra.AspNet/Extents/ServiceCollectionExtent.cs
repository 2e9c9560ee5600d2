using Dravotra.Abstractions.IServices;
using Microsoft.Extensions.DependencyInjection;

namespace Dravotra.AspNet.Extents
{
  public static class ServiceCollectionExtent
  {
    public static IServiceCollection AddEditionUserDravotraController(this IServiceCollection services)
    {
      // Registered as scoped: within one request, every resolution of the controller from the
      // container returns the same instance.
      return services.AddScoped<EditionUserDravotraController>();
    }

    /// <summary>
    /// Binds the service interface to the caller's implementation as transient, so each resolution
    /// creates a new T.
    /// </summary>
    public static IServiceCollection RegisterEditionUserDravotra<T>(this IServiceCollection services) where T : class, IEditionUserDravotraService
    {
      return services.AddTransient<IEditionUserDravotraService, T>();
    }


    /// <summary>
    /// Registers both the controller and the service implementation in one call.
    /// </summary>
    public static IServiceCollection RegisterEditionUserDravotraServices<T>(this IServiceCollection services) where T : class, IEditionUserDravotraService
    {
      return services.AddEditionUserDravotraController().RegisterEditionUserDravotra<T>();
    }
  }
}
