// Stands in for Caliburn.Micro.Xamarin.Forms 3.x (no registry serves it): Message.Attach "[Event X] = [Action Y(args)]".
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms {
    public static class Message {
        public static readonly BindableProperty AttachProperty =
            BindableProperty.CreateAttached("Attach", typeof(string), typeof(Message), null, propertyChanged: OnAttachChanged);

        public static string GetAttach(BindableObject bindable) => (string)bindable.GetValue(AttachProperty);

        /// <summary>
        /// Only the bracketed Event and Action form is parsed; real Caliburn.Micro also accepts a
        /// bare method name.
        /// </summary>
        static readonly Regex Trigger = new Regex(@"\[Event\s+(\w+)\]\s*=\s*\[Action\s+(\w+)\((.*?)\)\]");

        static void OnAttachChanged(BindableObject target, object oldValue, object newValue) {
            foreach (Match match in Trigger.Matches((string)newValue ?? string.Empty)) {
                var eventInfo = target.GetType().GetEvent(match.Groups[1].Value);
                var parameters = match.Groups[3].Value.Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).ToArray();
                var action = new ActionMessage(target, match.Groups[2].Value, parameters);
                eventInfo.AddEventHandler(target, action.CreateHandler(eventInfo.EventHandlerType));
            }
        }

        // Calls the method on the nearest binding context, from the source element upwards, that has it.
        class ActionMessage {
            readonly BindableObject source;
            readonly string methodName;
            readonly string[] parameters;

            public ActionMessage(BindableObject source, string methodName, string[] parameters) {
                this.source = source;
                this.methodName = methodName;
                this.parameters = parameters;
            }

            public Delegate CreateHandler(Type handlerType) {
                var arguments = handlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                var body = Expression.Call(Expression.Constant(this), GetType().GetMethod(nameof(Invoke)));
                return Expression.Lambda(handlerType, body, arguments).Compile();
            }

            public void Invoke() {
                for (var element = source; element != null; element = (element as Element)?.Parent) {
                    var target = element.BindingContext;
                    var method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters.Length);
                    if (method != null) {
                        // Literal arguments stay strings here, where the real one coerces them to
                        // the parameter types; finding no target just returns here, where the real
                        // one throws.
                        method.Invoke(target, parameters.Select(p => p == "$source" ? source : (object)p).ToArray());
                        return;
                    }
                }
            }
        }
    }
}
