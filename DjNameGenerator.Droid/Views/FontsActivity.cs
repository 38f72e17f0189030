/*
 * Portrait activity that lists fonts from FontsViewModel. It inflates activity_fonts, then binds
 * recyclerView with Cheeseknife (which needs the inflated layout), sets the toolbar to "Fonts" and
 * applies the shared recycler optimisation.
 */
using Android.App;
using Android.OS;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;

namespace DjNameGenerator.Droid.Views
{
    [Activity(Theme = "@style/BrowserTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FontsActivity : BaseActivity<FontsViewModel>
    {
        [BindView(Resource.Id.recyclerView)]
        private AndroidX.RecyclerView.Widget.RecyclerView recyclerView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_fonts);

            Cheeseknife.Bind(this);

            SetToolbar("Fonts", true);

            OptimizeRecyclerView(recyclerView);
        }
    }
}
