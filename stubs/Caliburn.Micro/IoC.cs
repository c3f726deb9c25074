// Stands in for Caliburn.Micro 3.x (no registry serves it): static service locator; the application sets the delegates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caliburn.Micro {
    public static class IoC {
        public static Func<Type, string, object> GetInstance = (service, key) => throw new InvalidOperationException("IoC is not initialized.");

        public static Func<Type, IEnumerable<object>> GetAllInstances = service => throw new InvalidOperationException("IoC is not initialized.");

        public static Action<object> BuildUp = instance => throw new InvalidOperationException("IoC is not initialized.");

        public static T Get<T>(string key = null) => (T)GetInstance(typeof(T), key);
    }

    public static class EnumerableExtensions {
        public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action) {
            foreach (var item in enumerable) {
                action(item);
            }
        }
    }
}
