// Stands in for Caliburn.Micro 3.x (no registry serves it): screen lifecycle (initialize once, activate, deactivate) and attached views.
using System;
using System.Collections.Generic;

namespace Caliburn.Micro {
    public interface IHaveDisplayName {
        string DisplayName { get; set; }
    }

    public interface IActivate {
        bool IsActive { get; }
        void Activate();
    }

    public interface IDeactivate {
        void Deactivate(bool close);
    }

    public interface IViewAware {
        void AttachView(object view, object context = null);
        object GetView(object context = null);
    }

    public interface IScreen : IHaveDisplayName, IActivate, IDeactivate, INotifyPropertyChangedEx { }

    /// <summary>
    /// Carries no WasInitialized flag, unlike Caliburn.Micro's, and nothing in this stub raises
    /// Activated or Deactivated events.
    /// </summary>
    public class ActivationEventArgs : EventArgs { }

    public class ViewAware : PropertyChangedBase, IViewAware {
        static readonly object DefaultContext = new object();
        readonly Dictionary<object, WeakReference> views = new Dictionary<object, WeakReference>();

        public void AttachView(object view, object context = null) {
            views[context ?? DefaultContext] = new WeakReference(view);
            OnViewAttached(view, context);
        }

        protected virtual void OnViewAttached(object view, object context) { }

        public virtual object GetView(object context = null) {
            return views.TryGetValue(context ?? DefaultContext, out var view) ? view.Target : null;
        }
    }

    public class Screen : ViewAware, IScreen {
        string displayName;
        bool isActive;
        bool isInitialized;

        public Screen() {
            displayName = GetType().FullName;
        }

        public virtual string DisplayName {
            get => displayName;
            set => Set(ref displayName, value);
        }

        public bool IsActive {
            get => isActive;
            private set => Set(ref isActive, value);
        }

        public void Activate() {
            if (IsActive) {
                return;
            }
            if (!isInitialized) {
                isInitialized = true;
                OnInitialize();
            }
            IsActive = true;
            OnActivate();
        }

        public void Deactivate(bool close) {
            if (!IsActive && !(isInitialized && close)) {
                return;
            }
            IsActive = false;
            // Attached views are kept after closing here; real Caliburn.Micro clears them when
            // close is true.
            OnDeactivate(close);
        }

        protected virtual void OnInitialize() { }

        protected virtual void OnActivate() { }

        protected virtual void OnDeactivate(bool close) { }
    }
}
