/*
 * Provides the app's popups on Android: alert dialogs, toasts, snackbars, and checkbox and radio
 * list dialogs. Each call moves its work onto the current activity's UI thread. The dialog and
 * toast methods log any exception raised while building instead of throwing it. Dialogs share one
 * rounded Material theme, list labels are rendered white through GetHtmlText, and each dialog gets
 * an OnShowListener that recolors its buttons once shown. The list dialogs write the user's
 * choices straight into the model objects passed in, then the save or cancel callback runs.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using DjNameGenerator.Droid.Common;
using DjNameGenerator.Model;
using DjNameGenerator.Service;
using Google.Android.Material.Dialog;
using Google.Android.Material.Snackbar;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using MvvmCross;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DjNameGenerator.Droid.Services;

public class PopupService : IPopupService
{
    private readonly ILogger _logger;

    /// <summary>
    /// This is read on every access, so each popup goes to the activity that is current at call
    /// time, not the one current when the service was created.
    /// </summary>
    public Activity Context => Platform.CurrentActivity;
    
    public string TAG => GetType().Name;
    
    public PopupService()
    {
        var logger = Mvx.IoCProvider.Resolve<ILoggerFactory>();
        _logger = logger.CreateLogger(GetType().Name);
    }
    
    public void ShowPopup(string title, string content, string firstButtonText, Action firstButtonAction, string secondButtonText, Action secondButtonAction, bool isCancelable = true)
    {
        Context.RunOnUiThread(() =>
        {
            try
            {
                // Only the first button is required, and its text is upper-cased with the current
                // culture before display.
                var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.RoundRectMaterialAlertDialogTheme)
                    .SetTitle(title)
                    .SetMessage(content)
                    .SetPositiveButton(firstButtonText.ToUpper(), (s, e) => firstButtonAction.Invoke())
                    .SetCancelable(isCancelable);

                // The second button appears only when both its text and its action are given; if
                // either is missing, the dialog has one button.
                if (!string.IsNullOrEmpty(secondButtonText) && secondButtonAction != null)
                {
                    builder.SetNegativeButton(secondButtonText.ToUpper(), (s, e) => secondButtonAction.Invoke());
                }

                var alert = builder.Create();
                alert.SetOnShowListener(new OnShowListener(alert, _logger));
                alert.Show();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "");
            }
        });
    }
    
    public void ShowToast(string message, bool isLongDuration = false)
    {   
        Context.RunOnUiThread(() =>
        {
            try
            {
                CustomToast.Show(Context, message, isLongDuration ? ToastLength.Long : ToastLength.Short);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "");
            }
        });
    }

    public void ShowSnackBar(object view, string message, int duration, string actionText = "", Action action = null)
    {
        try
        {
            Context.RunOnUiThread(() =>
            {
                var snackBar = Snackbar.Make((View)view, message, duration);
                // actionText is used only together with an action; without an action the snackbar
                // has no button.
                if (action != null)
                {
                    snackBar.SetAction(actionText, s =>
                    {
                        action.Invoke();
                    });
                }
                // The background and action-text colors are set on the snackbar's own view after
                // Make, overriding the theme defaults.
                snackBar.View.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.main_200)));
                snackBar.View.FindViewById<TextView>(Resource.Id.snackbar_action).SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.white)));
                snackBar.Show();
            });
        }
        catch (Exception e)
        {
            _logger.LogError(e, "");
        }
    }
    
    public void ShowCheckBoxPopup(string title, List<CheckBoxModel> filters, Action actionSave, Action actionCancel)
    {
        Context.RunOnUiThread(() =>
        {
            try
            {
                var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.RoundRectMaterialAlertDialogTheme)
                    .SetTitle(title);

                // Labels and checked flags are built from the same list in the same order, so the
                // Which index in the callback maps back into filters.
                var items = filters.Select(x => GetHtmlText(x.Name)).ToArray();
                
                var alert = builder
                    .SetMultiChoiceItems(items, filters.Select(x => x.IsChecked).ToArray(), (s, e) =>
                    {
                        // Each tick updates the model immediately, before OK or Cancel is pressed;
                        // nothing here restores the old flags when the user cancels.
                        filters.ElementAt(e.Which).IsChecked = e.IsChecked;
                    }).SetPositiveButton("OK", (s, e) =>
                    {
                        actionSave.Invoke();
                    }).SetNegativeButton(Context.GetString(Resource.String.menu_option_cancel), (s, e) =>
                    {
                        actionCancel.Invoke();
                    }).Create();
                
                alert.SetOnShowListener(new OnShowListener(alert, _logger));
                alert.Show();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "");
            }
        });
    }

    public void ShowRadioGroupPopup(string title, List<RadioModel>  items, Action actionSave, Action actionCancel)
    {
        Context.RunOnUiThread(() =>
        {
            try
            {
                var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.RoundRectMaterialAlertDialogTheme)
                    .SetTitle(title);

                var itemNames = items.Select(x => GetHtmlText(x.Name)).ToArray();
                    
                var alert = builder
                    .SetSingleChoiceItems(itemNames, items.FindIndex(x => x.IsSelected), (s, e) =>
                    {
                        // Clearing every flag before setting the tapped one leaves exactly one
                        // item selected. For example, tapping index 2 after index 0 leaves only
                        // items[2] set.
                        for (var i = 0; i < items.Count; i++)
                        {
                            items[i].IsSelected = false;
                        }
                        
                        items.ElementAt(e.Which).IsSelected = true;
                    }).SetPositiveButton("OK", (s, e) =>
                    {
                        actionSave.Invoke();
                    }).SetNegativeButton(Context.GetString(Resource.String.menu_option_cancel), (s, e) =>
                    {
                        actionCancel.Invoke();
                    }).Create();
                
                alert.SetOnShowListener(new OnShowListener(alert, _logger));
                alert.Show();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "");
            }
        });
    }

    private ISpanned GetHtmlText(string text)
    {
        // Android N and later use the overload with legacy flags, and older versions use the
        // one-argument form. Either way the text is wrapped in a white font tag and parsed as
        // HTML, so any markup inside a name is interpreted.
        return Build.VERSION.SdkInt >= BuildVersionCodes.N
            ? Html.FromHtml("<font color='#ffffff'>" + text + "</font>", FromHtmlOptions.ModeLegacy)
            : Html.FromHtml("<font color='#ffffff'>" + text + "</font>");
    }
    
    /// <summary>
    /// Styles the dialog buttons after the dialog is shown, when GetButton can return them: the
    /// positive button in main_200 and the negative button in dark.
    /// </summary>
    private class OnShowListener : Java.Lang.Object, IDialogInterfaceOnShowListener
    {
        private readonly ILogger _logger;
        private readonly AlertDialog _alertDialog;
        private readonly EditText _editText;
        
        public OnShowListener(AlertDialog alertDialog, ILogger logger, EditText editText = null)
        {
            _alertDialog = alertDialog;
            _logger = logger;
            _editText = editText;
        }

        public void OnShow(IDialogInterface dialog)
        {
            try
            {
                // The colors and the input service come from the current activity rather than from
                // the dialog's own context.
                var activity = Platform.CurrentActivity;
                var colorPositiveButton = _alertDialog.GetButton((int)DialogButtonType.Positive);
                var colorNegativeButton = _alertDialog.GetButton((int)DialogButtonType.Negative);
                var inputMethodManager = (InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService);

                if (colorPositiveButton != null)
                {
                    colorPositiveButton.SetTextColor(ColorStateList.ValueOf(new Color(ContextCompat.GetColor(activity, Resource.Color.main_200))));
                }

                if (colorNegativeButton != null)
                {
                    colorNegativeButton.SetTextColor(ColorStateList.ValueOf(new Color(ContextCompat.GetColor(activity, Resource.Color.dark))));
                }

                // Focuses an optional text field, moves the cursor to its end and requests the
                // soft keyboard. The callers in this file pass no field, so they skip this part.
                if (_editText is not null)
                {
                    _editText.RequestFocus();
                    _editText.SetSelection(_editText.Text.Length);
                    inputMethodManager.ShowSoftInput(_editText, ShowFlags.Implicit);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "");
            }
        }
    }
}
