/*
 * Keeps one view model in memory with a fresh GUID key that Cache writes into the bundle.
 * GetAndClear hands the view model back only when the bundle carries that same key, and returns
 * null otherwise.
 */
using System;
using Android.OS;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace DjNameGenerator.Droid
{
    [Preserve(AllMembers = true)]
    public class OverrideSingleViewModelCache : IMvxSingleViewModelCache
    {
        private const string BundleCacheKey = "__mvxVMCacheKey";

        private string _currentCacheKey;
        private IMvxViewModel _viewModel;

        public void Cache(IMvxViewModel toCache, Bundle bundle)
        {
            if (toCache == null)
                return;

            _currentCacheKey = Guid.NewGuid().ToString();
            _viewModel = toCache;

            bundle.PutString(BundleCacheKey, _currentCacheKey);
        }

        public IMvxViewModel GetAndClear(Bundle bundle)
        {
            var viewModel = _viewModel;
            // Cleared before the key check, so every call empties the cache even when it then
            // returns null.
            _viewModel = null;

            var bundleCacheKey = bundle?.GetString(BundleCacheKey, null);
            if (bundleCacheKey != null && bundleCacheKey == _currentCacheKey && viewModel != null)
                return viewModel;

            return null;
        }
    }
}
