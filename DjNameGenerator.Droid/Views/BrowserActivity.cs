/*
 * Shows the privacy policy page in a portrait web view, under a toolbar with a back arrow whose
 * title comes from the privacy policy string.
 */
using Android.App;
using Android.Content.PM;
using Android.Webkit;
using AndroidX.Core.Content;
using CheeseBind;
using DjNameGenerator.Core.ViewModels;

namespace DjNameGenerator.Droid.Views;

[Activity(Theme = "@style/BrowserTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
public class BrowserActivity : BaseActivity<BrowserViewModel>
{
    [BindView(Resource.Id.webView)] private WebView webView;
    
    protected override void OnCreate(Android.OS.Bundle? bundle)
    {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.browser_activity);
        // Binding must come after SetContentView so the webView field can find its view in this
        // layout.
        Cheeseknife.Bind(this);

        SetToolbar(GetString(Resource.String.menu_option_privacy_policy), true, new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.main_200)));
        webView.LoadUrl("https://www.apps-publisher.example/apps/dj-name-generator/privacy-policy.html");
        // A plain WebViewClient keeps link navigation inside this web view instead of handing it
        // to another app.
        webView.SetWebViewClient(new WebViewClient());
    }
}
