/*
 * Wraps the calls on a shared Progress form. Most methods first check that the form is shown, and
 * they swallow exceptions, logging some and ignoring the rest. The static AllowProgressChange flag
 * gates status, comment, marquee, counter and init updates; the Show(string) and ShowProgress
 * caption methods set it back to true. Comment, counter and init updates take a force flag that
 * bypasses the gate. The code-based variants turn a message code into text first and then do the
 * same work as their plain versions.
 */
using System;
using System.Collections.Generic;// List
using Microsoft.VisualBasic;
using GalleTor.Revit.Extentions.Common;


namespace GalleTor.Revit.Extentions.Utilities
{
    public class ProgressUtilities
    {
        /// <summary>
        /// Public and static, so any caller can set it false to freeze updates until a method that
        /// resets it runs. Nothing in this class sets it false.
        /// </summary>
        public static bool AllowProgressChange = true;

        /// <summary>
        /// Shows the form only when it is not shown yet, so an open form keeps its title and state.
        /// </summary>
        public static void Show()
        {
            try
            {
                if (!Ac.Gui.Forms.Progress.IsShown)
                {
                    Ac.Gui.Forms.Progress.Show(false);
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(@" Show(string statusText)  ", ex);
            }
        }

        /// <summary>
        /// Same as the parameterless version, with a title; title and reset are ignored when the
        /// form is already shown.
        /// </summary>
        public static void Show(string title , bool reset)
        {
            try
            {
                if (!Ac.Gui.Forms.Progress.IsShown)
                {
                    Ac.Gui.Forms.Progress.Show(title , reset);
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(@" Show(string statusText)  ", ex);
            }
        }
        /// <summary>
        /// Hides the form first, even when it is not shown, then shows it again with reset true and
        /// the component display name as title. An open form is therefore restarted with the new
        /// status text.
        /// </summary>
        public static void Show(string statusText)
        {
            AllowProgressChange = true;
            try
            {
                Ac.Gui.Forms.Progress.Hide();
            }
            catch 
            { }

            try
            {
                string sheetName     = ConfigAppDomain.GetComponentDisplayName();

                Ac.Gui.Forms.Progress.Show( sheetName , true);
                Ac.Gui.Forms.Progress.SetStatus(statusText);
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(@" Show(string statusText)  ", ex);
            }
        }

        /// <summary>
        /// Errors from translation are logged here; errors inside Show are already logged there.
        /// </summary>
        public static void ShowByCode(string statusTextCode)
        {
            AllowProgressChange = true;
            try
            {
                string translationText = TranslationUtilities.GetMessageText(statusTextCode);

                Show(translationText);
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(@" Show()  ", ex);
            }
        }

        /// <summary>
        /// Switches to marquee mode and, by default, clears the comment and hides the cancel
        /// button. It does nothing while the form is hidden or updates are blocked.
        /// </summary>
        public static void SetProgressMargue(bool hideCancelButton = true, bool resetComment = true)
        {
            try
            {
                if (Ac.Gui.Forms.Progress.IsShown && AllowProgressChange)
                {
                    Ac.Gui.Forms.Progress.ProgressMargue();
                    if (resetComment)
                    {
                        Ac.Gui.Forms.Progress.SetComment(@"");
                    }
                    if (hideCancelButton)
                    {
                        Ac.Gui.Forms.Progress.HideCancelButton();
                    }
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(@" SetProgressMargue()  ", ex);
            }
        }

        public static void ProgressMargue()
        {
            try
            {
                if (Ac.Gui.Forms.Progress.IsShown && AllowProgressChange)
                {
                    Ac.Gui.Forms.Progress.ProgressMargue();
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(@" SetProgressMargue()  ", ex);
            }
        }

        /// <summary>
        /// Hides an open form before showing it, so the new caption and reset take effect. The
        /// cancel button is only shown on request; with showCancel false its state is left to Show.
        /// </summary>
        public static void ShowProgress(string caption , bool reset , bool showCancel = false)
        {
            try 
            {
                AllowProgressChange = true;
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    Hide();
                }

                Ac.Gui.Forms.Progress.Show(caption, reset);

                if (showCancel == true)
                {
                    Ac.Gui.Forms.Progress.ShowCancelButton();
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Unlike the caption overload, this leaves an open form as it is and does not touch
        /// AllowProgressChange.
        /// </summary>
        public static void ShowProgress(bool reset)
        {
            try
            {
                if (!Ac.Gui.Forms.Progress.IsShown)
                {
                    Ac.Gui.Forms.Progress.Show(reset);

                }
            }
            catch
            { }
        }

        public static void ShowProgressByMlCode(string mlCode , bool reset , bool showCancel = false)
        {
            try 
            {
                AllowProgressChange = true;
                ShowProgress( Ac.Mui.Localization.GetString(mlCode) ,reset , showCancel);
            }
            catch
            {}
        }

        /// <summary>
        /// Sets marquee mode directly on the form, without the IsShown and AllowProgressChange
        /// checks that ProgressMargue makes.
        /// </summary>
        public static void ShowProgressMargue(string caption , bool reset , bool showCancel = false)
        {
            try 
            {
                AllowProgressChange = true;
                ShowProgress(caption , reset , showCancel);
                Ac.Gui.Forms.Progress.ProgressMargue();
            }
            catch
            {}
        }

        public static void ShowProgressByMlCodeMargue(string mlCode , bool reset , bool showCancel = false)
        {
            try
            {
                AllowProgressChange = true;
                ShowProgressMargue( Ac.Mui.Localization.GetString(mlCode) ,reset ,showCancel);
            }
            catch{ }
        }

        /// <summary>
        /// Passes maximumValue to ProgressInit after the form is shown, so later
        /// IncrementProgressCounter calls step against it.
        /// </summary>
        public static void ShowProgressWithInit(string caption , int maximumValue , bool reset , bool showCancel = false)
        {
            try 
            { 
                AllowProgressChange = true;
                ShowProgress(caption ,reset , showCancel);
                Ac.Gui.Forms.Progress.ProgressInit(maximumValue);
            }
            catch
            {}
        }

        public static void ShowProgressWithInitByMlCode(string mlCode , int maximumValue , bool reset , bool showCancel = false)
        {
            try
            {
                AllowProgressChange = true;
                ShowProgressWithInit( Ac.Mui.Localization.GetString(mlCode) , maximumValue , reset , showCancel);
            }
            catch { }
        }

        /// <summary>
        /// Steps the counter only while the form is shown, and only while updates are allowed
        /// unless forceIncrement is true.
        /// </summary>
        public static void IncrementProgressCounter(bool forceIncrement = false)
        {
            try
            {
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    if (AllowProgressChange || forceIncrement)
                    {
                        Ac.Gui.Forms.Progress.ProgressNext();
                    }
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Returns false when the form is not shown or reading the flag fails, so a hidden form
        /// never reports a cancellation.
        /// </summary>
        public static bool WasTerminatedByUser()
        {
            bool terminatedFlag = false;
            try 
            {
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    terminatedFlag = Ac.Gui.Forms.Progress.WasTerminatedByUser;
                }
            }
            catch
            {}
            return terminatedFlag;
        }
        
        public static void SetStatusByMLCode(string mlCode )
        {
            try 
            {
                if (Ac.Gui.Forms.Progress.IsShown && AllowProgressChange)
                {
                    Ac.Gui.Forms.Progress.SetStatus( Ac.Mui.Localization.GetString(mlCode));
                }
            }
            catch
            {}
        }

        public static void SetStatus(string message)
        {
            try 
            {
                if (Ac.Gui.Forms.Progress.IsShown && AllowProgressChange)
                {
                    Ac.Gui.Forms.Progress.SetStatus(message);
                }                
            }
            catch
            {}
        }

        /// <summary>
        /// The comment is set only while the form is shown, and only when updates are allowed or
        /// forceSetComment is true.
        /// </summary>
        public static void SetComment(string message, bool forceSetComment = false)
        {
            try
            {
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    if (AllowProgressChange || forceSetComment)
                    {
                        Ac.Gui.Forms.Progress.SetComment(message);
                    }
                }
            }
            catch
            {}
        }

        public static void SetCommentByMLCode(string mlCode , bool forceSetComment = false)
        {
            try
            {
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    if (AllowProgressChange || forceSetComment)
                    {
                        Ac.Gui.Forms.Progress.SetComment( Ac.Mui.Localization.GetString(mlCode));
                    }
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Acts only when IsVisible is false; a visible form is left in place.
        /// </summary>
        public static void BringToFront()
        {
            try {
                if (Ac.Gui.Forms.Progress.IsVisible == false)
                {
                    Ac.Gui.Forms.Progress.BringToFront();
                }
            }
            catch
            {}
        }

        /// <summary>
        /// destroy is passed on only when the form is shown; a hidden form is not touched.
        /// </summary>
        public static void Hide(bool destroy)
        {
            try 
            {
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    Ac.Gui.Forms.Progress.Hide(destroy);
                }
            }
            catch
            {}

        }

        public static void Hide()
        {
            try 
            {
                if (Ac.Gui.Forms.Progress.IsShown)
                {
                    Ac.Gui.Forms.Progress.Hide();
                }
            }
            catch
            {}

        }

        /// <summary>
        /// Uses the same gating as IncrementProgressCounter but has no try block, so an exception
        /// from the form reaches the caller.
        /// </summary>
        public static void InitCounter(int maxCount, bool forceInit = false)
        {
            if (Ac.Gui.Forms.Progress.IsShown)
            {
                if (AllowProgressChange || forceInit)
                {
                    Ac.Gui.Forms.Progress.ProgressInit(maxCount);
                }
            }
        }

        /// <summary>
        /// Returns false when reading IsShown throws.
        /// </summary>
        public static bool IsShown()
        {
            try { 
                
                return Ac.Gui.Forms.Progress.IsShown; 
            
            
            } catch {}
            return false;
        }

        /// <summary>
        /// Hides the cancel button without checking IsShown, and any error is ignored.
        /// </summary>
        public static void HideCancel()
        {
            try
            {
                Ac.Gui.Forms.Progress.HideCancelButton();
            }
            catch { }
        }
    }
}
