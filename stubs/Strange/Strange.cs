// Stand-in for StrangeIoC: a small working replacement of its injection binder, injector,
// the global Inject attribute and its signals.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>Marks a property that the injector fills from the bindings.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute
{
}

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();

        IInjectionBinding ToSingleton();
    }

    public interface IInjector
    {
        void Inject(object target, bool attemptConstructorInjection);
    }
}

namespace strange.extensions.injector.impl
{
    using strange.extensions.injector.api;

    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }

    public class InjectionBinder : IInjector
    {
        private class Binding : IInjectionBinding
        {
            internal Type concrete;
            internal bool singleton;
            internal object instance;

            public IInjectionBinding To<T>()
            {
                concrete = typeof(T);
                return this;
            }

            public IInjectionBinding ToSingleton()
            {
                singleton = true;
                return this;
            }
        }

        private readonly Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();

        public IInjector injector => this;

        public IInjectionBinding Bind<T>()
        {
            var binding = new Binding { concrete = typeof(T) };
            bindings[typeof(T)] = binding;
            return binding;
        }

        public T GetInstance<T>() => (T)GetInstance(typeof(T));

        private object GetInstance(Type type)
        {
            if (!bindings.TryGetValue(type, out var binding))
            {
                throw new InjectionException("no binding for " + type.FullName);
            }
            if (binding.instance != null)
            {
                return binding.instance;
            }
            var instance = Activator.CreateInstance(binding.concrete);
            if (binding.singleton)
            {
                binding.instance = instance;
            }
            Inject(instance, false);
            return instance;
        }

        /// <summary>Fills the target's [Inject] properties from the bindings; an unbound type throws.</summary>
        public void Inject(object target, bool attemptConstructorInjection)
        {
            // attemptConstructorInjection is ignored here: only public [Inject] properties are set
            // and constructors are never injected, unlike StrangeIoC.
            foreach (var property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                         .Where(p => p.IsDefined(typeof(Inject), true)))
            {
                property.SetValue(target, GetInstance(property.PropertyType));
            }
        }
    }
}

namespace strange.extensions.signal.impl
{
    public interface ISignal
    {
        Delegate listener { get; set; }

        void RemoveAllListeners();
    }

    public class BaseSignal
    {
        private event Action<object[]> BaseListener;

        public void Dispatch(object[] args) => BaseListener?.Invoke(args);

        /// <summary>
        /// Every signal gives an empty list here; StrangeIoC's typed signals list their parameter
        /// types.
        /// </summary>
        public virtual List<Type> GetTypes() => new List<Type>();

        /// <summary>
        /// This clears only BaseListener, so listeners added through AddListener on the typed
        /// signals stay; StrangeIoC's RemoveAllListeners removes them too.
        /// </summary>
        public virtual void RemoveAllListeners() => BaseListener = null;
    }

    /// <summary>A listener added twice runs once.</summary>
    internal class SignalListeners<TAction> where TAction : Delegate
    {
        private readonly List<TAction> listeners = new List<TAction>();

        public void Add(TAction callback)
        {
            if (!listeners.Contains(callback))
            {
                listeners.Add(callback);
            }
        }

        public void Remove(TAction callback) => listeners.Remove(callback);

        public void Run(Action<TAction> call) => listeners.ToList().ForEach(call);
    }

    public class Signal : BaseSignal
    {
        private readonly SignalListeners<Action> listeners = new SignalListeners<Action>();

        public void AddListener(Action callback) => listeners.Add(callback);

        public void Dispatch() => listeners.Run(l => l());
    }

    public class Signal<T> : BaseSignal
    {
        private readonly SignalListeners<Action<T>> listeners = new SignalListeners<Action<T>>();

        public void AddListener(Action<T> callback) => listeners.Add(callback);

        public void RemoveListener(Action<T> callback) => listeners.Remove(callback);

        public void Dispatch(T arg) => listeners.Run(l => l(arg));
    }

    public class Signal<T, K> : BaseSignal
    {
        private readonly SignalListeners<Action<T, K>> listeners = new SignalListeners<Action<T, K>>();

        public void AddListener(Action<T, K> callback) => listeners.Add(callback);

        public void Dispatch(T arg1, K arg2) => listeners.Run(l => l(arg1, arg2));
    }

    public class Signal<T, K, L> : BaseSignal
    {
        private readonly SignalListeners<Action<T, K, L>> listeners = new SignalListeners<Action<T, K, L>>();

        public void AddListener(Action<T, K, L> callback) => listeners.Add(callback);

        public void Dispatch(T arg1, K arg2, L arg3) => listeners.Run(l => l(arg1, arg2, arg3));
    }
}
