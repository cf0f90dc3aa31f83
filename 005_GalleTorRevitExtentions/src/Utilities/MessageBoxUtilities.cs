/*
 * Provides static wrappers around Windows Forms message boxes. Most of them are captioned with
 * ConfigAppDomain.GetComponentDisplayName() and hide the progress window first, because a visible
 * progress window would otherwise sit alongside the dialog. Each wrapper catches any exception,
 * logs it through DebugUtils and then either returns nothing or returns a fixed fallback result.
 * Callers therefore never see a dialog failure as an exception. Some overloads take a localization
 * key and resolve the text with Localization.GetString, while others show the caller's text as is.
 * Some can show the progress window again after the dialog closes.
 */
using System;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common;
using Ac.Gui.Forms;
using Ac.Mui;
using Autodesk.Revit.UI;

using GalleTor.DebugUtilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Utilities
{
    public class MessageBoxUtilities
    {
        /// <summary>
        /// Uses the Hand icon and, unlike most wrappers here, leaves the progress window as it is.
        /// </summary>
        public static void ShowTextError(string text)
        {
            try
            {
                DialogResult result = MessageBox.Show(text, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowTextError(string text)  ", e);
            }
        }

        public static void ShowMessage(string messageCode, MessageBoxIcon messageIconType = MessageBoxIcon.Warning)
        {
            try
            {
                // This overload hides progress through ProgressUtilities, while the other wrappers
                // call Progress.Hide directly.
                ProgressUtilities.Hide();
                // messageCode is a localization key, so the text shown is whatever GetString
                // resolves for it.
                string message = Ac.Mui.Localization.GetString(messageCode);
                DialogResult result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, messageIconType);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode)  ", e);
            }
        }

		
        /// <summary>
        /// Takes display text, not a key. hideProgress and continueHidedProgress act independently
        /// of each other.
        /// </summary>
        public static void ShowMessage1(string message, MessageBoxIcon messageIconType = MessageBoxIcon.Warning, bool hideProgress = true, bool continueHidedProgress = false)
		{
			try
			{
				if (hideProgress)
				{
					Progress.Hide();
				}

				DialogResult result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, messageIconType);
				// Shows the progress window again whether or not it was visible before the call,
				// because Progress.IsShown is not checked here.
				if (continueHidedProgress)
				{
					Progress.Show(false);
				}
			}
			catch (Exception e)
			{
				DebugUtils.WriteLine(" ShowMessage(string messageCode)  ", e);
			}
		}

        /// <summary>
        /// Behaves the same as ShowMessage1 except that the caller supplies the caption instead of
        /// the component display name.
        /// </summary>
        public static void ShowMessageWithTitle(string message, string title, MessageBoxIcon messageIconType = MessageBoxIcon.Warning, bool hideProgress = true, bool continueHidedProgress = false)
        {
            try
            {
                if (hideProgress)
                {
                    Progress.Hide();
                }

                DialogResult result = MessageBox.Show(message, title, MessageBoxButtons.OK, messageIconType);
                if (continueHidedProgress)
                {
                    Progress.Show(false);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode)  ", e);
            }
        }

		
        /// <summary>
        /// Returns the user's OK or Cancel choice. If showing the dialog throws, Cancel is
        /// returned, so callers treat a failure as the user declining.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessage1OkCancel(string message, 
            System.Windows.Forms.MessageBoxIcon messageIconType = System.Windows.Forms.MessageBoxIcon.Warning, 
            bool hideProgress = true
            )
        {
            try
            {
                if (hideProgress)
                {
                    Progress.Hide();
                }
                var result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OKCancel, messageIconType);
                return result;
            }
            catch (System.Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode)  ", e);
            }
            return System.Windows.Forms.DialogResult.Cancel;
        }
		


        /// <summary>
        /// args are passed to GetString together with the key, so the placeholders in the localized
        /// text are filled before display. Progress is always hidden and the icon is fixed to
        /// Warning.
        /// </summary>
        public static void ShowMessage(string messageCode, string[] args)
        {
            try
            {
                Progress.Hide();
                var message = Ac.Mui.Localization.GetString(messageCode, args);
                DialogResult result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
        }

        /// <summary>
        /// Localized Yes/No prompt. On any exception it returns No, so callers proceed as if the
        /// user refused.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessageYesNo(string messageCode, string[] args)
        {
            try
            {
                Progress.Hide();
                var message = Ac.Mui.Localization.GetString(messageCode, args);
                DialogResult result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
            return System.Windows.Forms.DialogResult.No;
        }
		
		
        /// <summary>
        /// Takes literal text and lets the caller choose the icon and whether to hide progress.
        /// Progress is never shown again afterwards.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessageYesNo(string message, MessageBoxIcon messageIconType = MessageBoxIcon.Warning, bool hideProgress = true, bool continueHidedProgress = false)
        {
            try
            {
                if (hideProgress)
                {
                    Progress.Hide();
                }

                var result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.YesNo, messageIconType);
                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode)  ", e);
            }
            return System.Windows.Forms.DialogResult.No;
        }		
		

		
        /// <summary>
        /// Plain-text Yes/No prompt that always hides progress and falls back to No.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowMessageYesNo(string message)
        {
            try
            {
                Progress.Hide();
                var result = MessageBox.Show(message, ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
            return System.Windows.Forms.DialogResult.No;
        }
		




        /// <summary>
        /// Gives the same dialog and the same No fallback as ShowMessageYesNo(string).
        /// </summary>
        public static DialogResult ShowTextYesNoVB(string text)
        {
            try
            {
                Progress.Hide();
                DialogResult result = MessageBox.Show(
                    text, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
            return DialogResult.No;
        }


        public static DialogResult ShowTextYesNo(string text, bool continueHidedProgress = false, System.Windows.Forms.MessageBoxIcon messageBoxIcon = System.Windows.Forms.MessageBoxIcon.Warning)
        {
            try
            {
                // The visibility is captured before hiding, so progress reappears only if it had
                // been visible and the caller passed continueHidedProgress. For example, if it was
                // hidden to begin with, it stays hidden even when the flag is true.
                var isProgressWindowShown = Progress.IsShown;
                if (isProgressWindowShown)
                    Progress.Hide();

                // Passes a RevitOwnerWindowHandler instance as the owner window, which the other
                // wrappers do not.
                DialogResult result = MessageBox.Show(
                    new RevitOwnerWindowHandler(), text, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.YesNo, messageBoxIcon);

                if (continueHidedProgress && isProgressWindowShown)
                {
                    Progress.Show(false);
                }

                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
            return DialogResult.No;
        }
        
        /// <summary>
        /// Returns Yes, No or Cancel from the user. On an exception the fallback is No rather than
        /// Cancel.
        /// </summary>
        public static DialogResult ShowTextYesNoCancel(string text)
        {
            try
            {
                Progress.Hide();
                DialogResult result = MessageBox.Show(
                    text, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
            return DialogResult.No;
        }


        /// <summary>
        /// Used by GlobalErrorHandler to report inaccessible project information. It always hides
        /// progress and discards the dialog result.
        /// </summary>
        public static void ShowText(string text, System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Warning)
        {
            try
            {
                Progress.Hide();
                MessageBox.Show(text, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, icon);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowText(string text)  ", e);
            }
        }

        /// <summary>
        /// The caller chooses the caption and the value returned on failure. Progress is hidden
        /// only when hideProgress is true and is never shown again.
        /// </summary>
        public static DialogResult ShowTextYesNo(string title, string text, DialogResult defaultResult, bool hideProgress)
        {
            try
            {
                if (hideProgress)
                    Progress.Hide();
                DialogResult result = MessageBox.Show(
                    text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowText(string text)  ", e);
            }
            return defaultResult;
        }
        
        public static DialogResult ShowTextOKCancel(string text)
        {
            try
            {
                Progress.Hide();
                DialogResult result = MessageBox.Show(
                    text, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                return result;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ShowMessage(string messageCode, string[] args)  ", e);
            }
            // On failure this returns No, a value the OK/Cancel dialog itself never produces. A
            // caller that tests for OK therefore reads the failure as not confirmed.
            return DialogResult.No;
        }
    }
}
