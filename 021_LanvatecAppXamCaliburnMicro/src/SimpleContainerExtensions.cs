using Caliburn.Micro;

namespace Lanvatec.AppXam.CaliburnMicro {
    /// <summary>
    /// Container helpers: register an instance in place of any earlier registration of its type.
    /// </summary>
    public static class SimpleContainerExtensions {
        public static SimpleContainer NewInstance<T>(this SimpleContainer container, T instance) {
            container.UnregisterHandler<T>();
            return container.Instance(instance);
        }
    }
}
