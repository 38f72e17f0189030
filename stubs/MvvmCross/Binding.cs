// Stand-in for MvvmCross's binding core (MvvmCross.Binding...): binding modes, target bindings, the custom target
// factory registry and the binding context; the Android binding engine lives in stubs/MvvmCross.Droid.
using System.Globalization;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode { Default, TwoWay, OneWay, OneTime, OneWayToSource }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetValueType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        /// <summary>Raised by two-way targets with the new value.</summary>
        event EventHandler<object> ValueChanged;
        void SubscribeToEvents();
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : IMvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) { Target = target; }

        protected TTarget Target { get; }
        public Type TargetValueType => typeof(TValue);
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public event EventHandler<object> ValueChanged;

        public void SetValue(object value) => SetValue(To(value));
        protected abstract void SetValue(TValue value);
        protected void FireValueChanged(TValue value) => ValueChanged?.Invoke(this, value);
        public virtual void SubscribeToEvents() { }
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool isDisposing) { }

        /// <summary>Null gives the default; other types are converted (enums from their number).</summary>
        private static TValue To(object value)
        {
            if (value is TValue typed) return typed;
            if (value == null) return default;
            var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            return (TValue)(type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TView>(string targetName, Func<TView, IMvxTargetBinding> factory) where TView : class;
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    /// <summary>A factory registered for a type serves that type and its subclasses; the most derived match wins.</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> _factories = new();

        public void RegisterCustomBindingFactory<TView>(string targetName, Func<TView, IMvxTargetBinding> factory) where TView : class
        {
            lock (_factories) _factories[(typeof(TView), targetName)] = target => factory((TView)target);
        }

        public virtual bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            for (var type = target?.GetType(); type != null; type = type.BaseType)
            {
                Func<object, IMvxTargetBinding> factory;
                lock (_factories)
                    if (!_factories.TryGetValue((type, targetName), out factory)) continue;
                binding = factory(target);
                return binding != null;
            }
            return false;
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
    }

    public class MvxTaskBasedBindingContext : IMvxBindingContext, IDisposable
    {
        private object _dataContext;

        public event EventHandler DataContextChanged;

        public virtual object DataContext
        {
            get => _dataContext;
            set
            {
                // Unlike MvvmCross, whose binding context also passes a new data context on to the
                // bindings it holds, this stub only stores the value and raises
                // DataContextChanged.
                if (ReferenceEquals(_dataContext, value)) return;
                _dataContext = value;
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void Dispose() => DataContext = null;
    }
}
