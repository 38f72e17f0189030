/*
 * Declares the popup, toast, snackbar and selection-dialog operations that callers use to show
 * messages and collect choices, with optional buttons and callbacks.
 */
using DjNameGenerator.Model;
using System;
using System.Collections.Generic;

namespace DjNameGenerator.Service
{
    public interface IPopupService
    {
        /// <summary>
        /// The second button is optional, since its text and action default to null, and the popup
        /// is cancelable unless isCancelable is false.
        /// </summary>
        void ShowPopup(string title, string content, string firstButtonText, Action firstButtonAction, string secondButtonText = null, Action secondButtonAction = null, bool isCancelable = true);
        void ShowToast(string message, bool isLongToastLength = false);
        /// <summary>
        /// The view is typed as object, and actionText defaults to empty with no action.
        /// </summary>
        void ShowSnackBar(object view, string message, int duration, string actionText = "", Action action = null);
        void ShowCheckBoxPopup(string title, List<CheckBoxModel> items, Action actionSave, Action actionCancel);
        void ShowRadioGroupPopup(string title, List<RadioModel> items, Action actionSave, Action actionCancel);
    }
}
