// Stand-in for MvvmCross's plugin system and Messenger plugin (MvvmCross.Plugin, MvvmCross.Plugin.Messenger):
// strong and weak subscriptions, tokens, synchronous publish.
using MvvmCross.Plugin.Messenger;

namespace MvvmCross.Plugin
{
    /// <summary>
    /// The tag is ignored in this stub; MvvmCross keeps it on the subscription it creates.
    /// </summary>
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded<TPlugin>(bool forceLoad = false) where TPlugin : IMvxPlugin;
    }

    /// <summary>Creates each plugin once and calls its Load.</summary>
    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new();

        public virtual void EnsurePluginLoaded<TPlugin>(bool forceLoad = false) where TPlugin : IMvxPlugin
        {
            lock (_loaded)
                if (!_loaded.Add(typeof(TPlugin)))
                    return;
            Activator.CreateInstance<TPlugin>().Load();
        }
    }
}

namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference { Weak, Strong }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) { Sender = sender; }

        public object Sender { get; }
    }

    /// <summary>Keeps the subscription's delegate alive while the token is held; Dispose unsubscribes.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;
        private readonly object _keepAlive;

        public MvxSubscriptionToken(Guid id, Action unsubscribe, object keepAlive)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _keepAlive = keepAlive;
        }

        public Guid Id { get; }

        public void Dispose() => _unsubscribe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Guid Id;
            public Delegate Strong;
            public WeakReference<Delegate> Weak;
            public Delegate Action => Strong ?? (Weak.TryGetTarget(out var d) ? d : null);
        }

        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            var subscription = new Subscription { Id = Guid.NewGuid() };
            if (reference == MvxReference.Strong) subscription.Strong = deliveryAction;
            else subscription.Weak = new WeakReference<Delegate>(deliveryAction);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(subscription.Id, () => Remove(typeof(TMessage), subscription.Id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            if (token != null) Remove(typeof(TMessage), token.Id);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
                if (_subscriptions.TryGetValue(messageType, out var list))
                    list.RemoveAll(s => s.Id == id);
        }

        /// <summary>Delivers on the publishing thread to each live subscriber of this message type; dead weak ones are dropped.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<TMessage>> actions;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list)) return;
                list.RemoveAll(s => s.Action == null);
                actions = list.Select(s => s.Action).OfType<Action<TMessage>>().ToList();
            }
            foreach (var action in actions)
                action(message);
        }
    }

    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
    }
}
