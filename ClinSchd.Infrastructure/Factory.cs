/*
 * Builds T on demand by resolving it from the injected Unity container.
 */
using Unity;

namespace ClinSchd.Infrastructure
{
    public class Factory<T>
    {
        private readonly IUnityContainer _kernel;

        public T Create() => _kernel.Resolve<T>();

        public Factory(IUnityContainer kernel)
        {
            _kernel = kernel;
        }
    }
}
