// Stands in for Caliburn.Micro 3.x (no registry serves it): weakly held subscribers, dispatch by assignable message type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Caliburn.Micro {
    public interface IHandle { }

    public interface IHandle<TMessage> : IHandle {
        void Handle(TMessage message);
    }

    public interface IHandleWithTask<TMessage> : IHandle {
        Task Handle(TMessage message);
    }

    public interface IEventAggregator {
        bool HandlerExistsFor(Type messageType);
        void Subscribe(object subscriber);
        void Unsubscribe(object subscriber);
        void Publish(object message, Action<System.Action> marshal);
    }

    public class EventAggregator : IEventAggregator {
        readonly List<Handler> handlers = new List<Handler>();

        public bool HandlerExistsFor(Type messageType) {
            lock (handlers) {
                return handlers.Any(h => h.Handles(messageType) && !h.IsDead);
            }
        }

        public void Subscribe(object subscriber) {
            if (subscriber == null) {
                throw new ArgumentNullException(nameof(subscriber));
            }
            lock (handlers) {
                if (!handlers.Any(h => h.Matches(subscriber))) {
                    handlers.Add(new Handler(subscriber));
                }
            }
        }

        public void Unsubscribe(object subscriber) {
            if (subscriber == null) {
                throw new ArgumentNullException(nameof(subscriber));
            }
            lock (handlers) {
                handlers.RemoveAll(h => h.Matches(subscriber));
            }
        }

        public void Publish(object message, Action<System.Action> marshal) {
            if (message == null) {
                throw new ArgumentNullException(nameof(message));
            }
            Handler[] toNotify;
            lock (handlers) {
                toNotify = handlers.ToArray();
            }
            // A null marshal fails here with NullReferenceException; real Caliburn.Micro checks it
            // first and throws ArgumentNullException.
            marshal(() => {
                var messageType = message.GetType();
                var dead = toNotify.Where(h => !h.Handle(messageType, message)).ToList();
                if (dead.Count > 0) {
                    lock (handlers) {
                        handlers.RemoveAll(dead.Contains);
                    }
                }
            });
        }

        class Handler {
            readonly WeakReference reference;
            readonly List<(Type Message, MethodInfo Method)> supported = new List<(Type, MethodInfo)>();

            public Handler(object handler) {
                reference = new WeakReference(handler);
                foreach (var i in handler.GetType().GetInterfaces().Where(i => i.IsGenericType && typeof(IHandle).IsAssignableFrom(i))) {
                    supported.Add((i.GetGenericArguments()[0], i.GetMethod("Handle")));
                }
            }

            public bool IsDead => reference.Target == null;

            public bool Matches(object instance) => reference.Target == instance;

            public bool Handles(Type messageType) => supported.Any(s => s.Message.IsAssignableFrom(messageType));

            // Returns false once the subscriber is gone. Tasks of IHandleWithTask are not waited for.
            public bool Handle(Type messageType, object message) {
                var target = reference.Target;
                if (target == null) {
                    return false;
                }
                foreach (var s in supported.Where(s => s.Message.IsAssignableFrom(messageType))) {
                    s.Method.Invoke(target, new[] { message });
                }
                return true;
            }
        }
    }

    public static class EventAggregatorExtensions {
        public static void PublishOnBackgroundThread(this IEventAggregator eventAggregator, object message) {
            eventAggregator.Publish(message, action => Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default));
        }

        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message) {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }
    }
}
