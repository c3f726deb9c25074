// Stands in for Caliburn.Micro 3.x (no registry serves it): property change notification raised on the UI thread.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Caliburn.Micro {
    public interface INotifyPropertyChangedEx : INotifyPropertyChanged {
        void Refresh();
    }

    public class PropertyChangedBase : INotifyPropertyChangedEx {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Refresh() => NotifyOfPropertyChange(string.Empty);

        public virtual void NotifyOfPropertyChange([CallerMemberName] string propertyName = null) {
            // No IsNotifying switch is checked here; real Caliburn.Micro skips the event while
            // IsNotifying is false.
            if (PropertyChanged != null) {
                Execute.OnUIThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
            }
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property) {
            var body = property.Body as MemberExpression ?? (MemberExpression)((UnaryExpression)property.Body).Operand;
            NotifyOfPropertyChange(body.Member.Name);
        }

        public virtual bool Set<T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null) {
            if (Equals(oldValue, newValue)) {
                return false;
            }
            oldValue = newValue;
            NotifyOfPropertyChange(propertyName ?? string.Empty);
            return true;
        }
    }
}
