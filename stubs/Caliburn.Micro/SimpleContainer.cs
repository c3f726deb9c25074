// Stands in for Caliburn.Micro 3.x (no registry serves it): registrations by service and key, constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caliburn.Micro {
    public class SimpleContainer {
        readonly List<Entry> entries = new List<Entry>();

        public void RegisterHandler(Type service, string key, Func<SimpleContainer, object> handler) {
            var entry = entries.FirstOrDefault(e => e.Service == service && e.Key == key);
            if (entry == null) {
                entries.Add(entry = new Entry { Service = service, Key = key });
            }
            entry.Add(handler);
        }

        public void UnregisterHandler(Type service, string key) {
            entries.RemoveAll(e => e.Service == service && e.Key == key);
        }

        public bool HasHandler(Type service, string key) => GetEntry(service, key) != null;

        public object GetInstance(Type service, string key) {
            var entry = GetEntry(service, key);
            if (entry == null) {
                return null;
            }
            if (entry.Count != 1) {
                throw new InvalidOperationException($"Found multiple registrations for type '{service}' and key {key}.");
            }
            return entry[0](this);
        }

        public IEnumerable<object> GetAllInstances(Type service) {
            var entry = GetEntry(service, null);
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
            RegisterHandler(typeof(TService), null, c => instance);
            return this;
        }

        public SimpleContainer Singleton<TImplementation>(string key = null) => Singleton<TImplementation, TImplementation>(key);

        public SimpleContainer Singleton<TService, TImplementation>(string key = null) where TImplementation : TService {
            object singleton = null;
            RegisterHandler(typeof(TService), key, c => singleton ?? (singleton = c.BuildInstance(typeof(TImplementation))));
            return this;
        }

        public SimpleContainer PerRequest<TImplementation>(string key = null) {
            RegisterHandler(typeof(TImplementation), key, c => c.BuildInstance(typeof(TImplementation)));
            return this;
        }

        public bool HasHandler<TService>(string key = null) => HasHandler(typeof(TService), key);

        public void UnregisterHandler<TService>(string key = null) => UnregisterHandler(typeof(TService), key);

        Entry GetEntry(Type service, string key) {
            return entries.FirstOrDefault(e => e.Service == service && e.Key == key)
                ?? entries.FirstOrDefault(e => e.Service == service);
        }

        // Uses the constructor with the most parameters that are all registered or optional.
        protected object BuildInstance(Type type) {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional || HasHandler(p.ParameterType, null)));
            if (constructor == null) {
                throw new InvalidOperationException($"No constructor of '{type}' can be resolved.");
            }
            return constructor.Invoke(constructor.GetParameters()
                .Select(p => HasHandler(p.ParameterType, null) ? GetInstance(p.ParameterType, null) : p.DefaultValue).ToArray());
        }

        class Entry : List<Func<SimpleContainer, object>> {
            public Type Service;
            public string Key;
        }
    }
}
