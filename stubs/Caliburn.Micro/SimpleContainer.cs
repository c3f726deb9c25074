// Stands in for Caliburn.Micro 3.x (no registry serves it): registrations by service, constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caliburn.Micro {
    public class SimpleContainer {
        readonly List<Entry> entries = new List<Entry>();

        void RegisterHandler(Type service, Func<SimpleContainer, object> handler) {
            var entry = GetEntry(service);
            if (entry == null) {
                entries.Add(entry = new Entry { Service = service });
            }
            entry.Add(handler);
        }

        bool HasHandler(Type service) => GetEntry(service) != null;

        public object GetInstance(Type service, string key) {
            // The key is ignored and entries are matched by service type alone; real
            // Caliburn.Micro matches the key as well and also answers Func<T> and IEnumerable<T>
            // requests.
            var entry = GetEntry(service);
            if (entry == null) {
                return null;
            }
            if (entry.Count != 1) {
                throw new InvalidOperationException($"Found multiple registrations for type '{service}' and key {key}.");
            }
            return entry[0](this);
        }

        public IEnumerable<object> GetAllInstances(Type service) {
            var entry = GetEntry(service);
            return entry == null ? new object[0] : entry.Select(h => h(this)).ToArray();
        }

        // Sets the writable interface-typed properties that the container can resolve.
        public void BuildUp(object instance) {
            foreach (var property in instance.GetType().GetProperties().Where(p => p.CanWrite && p.PropertyType.IsInterface)) {
                var value = GetInstance(property.PropertyType, null);
                if (value != null) {
                    property.SetValue(instance, value, null);
                }
            }
        }

        public SimpleContainer Instance<TService>(TService instance) {
            RegisterHandler(typeof(TService), c => instance);
            return this;
        }

        public SimpleContainer Singleton<TImplementation>() => Singleton<TImplementation, TImplementation>();

        public SimpleContainer Singleton<TService, TImplementation>() where TImplementation : TService {
            object singleton = null;
            RegisterHandler(typeof(TService), c => singleton ?? (singleton = c.BuildInstance(typeof(TImplementation))));
            return this;
        }

        public SimpleContainer PerRequest<TImplementation>() {
            RegisterHandler(typeof(TImplementation), c => c.BuildInstance(typeof(TImplementation)));
            return this;
        }

        public bool HasHandler<TService>() => HasHandler(typeof(TService));

        public void UnregisterHandler<TService>() => entries.RemoveAll(e => e.Service == typeof(TService));

        Entry GetEntry(Type service) => entries.FirstOrDefault(e => e.Service == service);

        // Uses the constructor with the most parameters that are all registered or optional.
        object BuildInstance(Type type) {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional || HasHandler(p.ParameterType)));
            if (constructor == null) {
                throw new InvalidOperationException($"No constructor of '{type}' can be resolved.");
            }
            return constructor.Invoke(constructor.GetParameters()
                .Select(p => HasHandler(p.ParameterType) ? GetInstance(p.ParameterType, null) : p.DefaultValue).ToArray());
        }

        class Entry : List<Func<SimpleContainer, object>> {
            public Type Service;
        }
    }
}
