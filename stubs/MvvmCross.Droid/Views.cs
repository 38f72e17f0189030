// Stand-in for MvvmCross's Android views and presenter: activities and fragments that take their
// view model from the request that showed them, and a presenter that starts activities by intent
// and puts tab fragments into the host activity's ViewPager.
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout and binds its MvxBind attributes to the owner's data context.</summary>
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = owner as Context ?? (owner as AndroidX.Fragment.App.Fragment)?.Activity;
            var view = context is Activity activity ? activity.LayoutInflater.Inflate(resourceId, viewGroup) : new LayoutInflater(context).Inflate(resourceId, viewGroup);
            MvxBinder.Bind(view, owner.BindingContext.DataContext);
            return view;
        }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public interface IMvxSingleViewModelCache
    {
        void Cache(IMvxViewModel toCache, Bundle bundle);
        IMvxViewModel GetAndClear(Bundle bundle);
    }

    public class MvxActivity : AppCompatActivity, IMvxBindingContextOwner
    {
        public IMvxBindingContext BindingContext { get; } = new MvxTaskBasedBindingContext();

        public IMvxViewModel ViewModel
        {
            get => (IMvxViewModel)BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>
        /// The view model comes from the saved-state cache when recreated, else from the request that
        /// started the activity, else (the launcher) it is loaded for the activity's view model type.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Mvx.IoCProvider.TryResolve<IMvxSingleViewModelCache>(out var cache);
            ViewModel = (savedInstanceState == null ? null : cache?.GetAndClear(savedInstanceState))
                ?? Presenters.MvxAndroidViewPresenter.TakeRequest(Intent)
                ?? Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(ViewModelType), null);
            ViewModel.ViewCreated();
        }

        protected virtual Type ViewModelType => typeof(IMvxViewModel);

        public override void SetContentView(int layoutResId) => SetContentView(this.BindingInflate(layoutResId, null));

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (Mvx.IoCProvider.TryResolve<IMvxSingleViewModelCache>(out var cache)) cache.Cache(ViewModel, outState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
        }
    }

    public class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        protected override Type ViewModelType => typeof(TViewModel);
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public class MvxFragment : AndroidX.Fragment.App.Fragment, IMvxBindingContextOwner
    {
        public IMvxBindingContext BindingContext { get; } = new MvxTaskBasedBindingContext();

        public IMvxViewModel ViewModel
        {
            get => (IMvxViewModel)BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy();
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxTabLayoutPresentationAttribute : Attribute
    {
        public Type ActivityHostViewModelType { get; set; }
        public Type FragmentHostViewType { get; set; }
        public int TabLayoutResourceId { get; set; }
        public int ViewPagerResourceId { get; set; }
        public string Title { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter
    {
        bool Show(MvxViewModelRequest request);
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        const string RequestKey = "MvxLaunchData";
        static readonly Dictionary<string, MvxViewModelRequest> pending = new();
        readonly Dictionary<Type, Type> views;

        /// <summary>A view model's view is the activity or fragment whose generic argument it is.</summary>
        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            views = androidViewAssemblies.Distinct().SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && (typeof(Activity).IsAssignableFrom(t) || typeof(MvxFragment).IsAssignableFrom(t)))
                .SelectMany(t => GenericArguments(t).Where(typeof(IMvxViewModel).IsAssignableFrom).Select(vm => (vm, t)))
                .GroupBy(p => p.vm).ToDictionary(g => g.Key, g => g.First().t);
        }

        static IEnumerable<Type> GenericArguments(Type type)
        {
            for (; type != null; type = type.BaseType)
                if (type.IsGenericType) foreach (var argument in type.GetGenericArguments()) yield return argument;
        }

        public virtual bool Show(MvxViewModelRequest request)
        {
            var viewType = views[request.ViewModelType];
            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                (AndroidHost.Top ?? Application.Context).StartActivity(CreateIntentForRequest(request));
                return true;
            }
            return ShowTab(viewType, request);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var key = Guid.NewGuid().ToString();
            lock (pending) pending[key] = request;
            return new Intent(Application.Context, views[request.ViewModelType]).PutExtra(RequestKey, key);
        }

        /// <summary>The view model of the request an activity was started with, taken once.</summary>
        public static IMvxViewModel TakeRequest(Intent intent)
        {
            var key = intent?.GetStringExtra(RequestKey);
            lock (pending)
                return key != null && pending.Remove(key, out var request) ? (request as MvxViewModelInstanceRequest)?.ViewModelInstance : null;
        }

        /// <summary>The fragment becomes the next page of the host activity's ViewPager.</summary>
        bool ShowTab(Type fragmentType, MvxViewModelRequest request)
        {
            var host = AndroidHost.Top as MvxActivity;
            var attribute = fragmentType.GetCustomAttributes<MvxTabLayoutPresentationAttribute>()
                .FirstOrDefault(a => a.FragmentHostViewType == host?.GetType() || a.ActivityHostViewModelType == host?.ViewModel?.GetType());
            var pager = attribute == null ? null : host.FindViewById<ViewPager>(attribute.ViewPagerResourceId);
            if (pager == null) return false;
            var fragment = (MvxFragment)Activator.CreateInstance(fragmentType);
            fragment.ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            pager.AddPage(fragment, host);
            return true;
        }
    }
}
