/*
 * Shows an in-window message box as an overlay control, with a title, message text, one of four
 * icons and any mix of OK, Cancel, Yes and No buttons. ShowDialog blocks its caller in a polling
 * loop that keeps the dispatcher running until Result leaves None. That happens through a button
 * click handler, through the PreviewKeyDown path into ProcessKeyEvent, or through the loop's own
 * key checks. Show is the non-blocking form: it sets the same content and leaves reading Result
 * and calling Hide to the caller. Buttons must be set before any key is handled, since both key
 * paths look values up in it.
 */
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for MessagePage.xaml
    /// </summary>
    public partial class MessageBoxPage : UserControl, Common.IMessageBoxPage
    {
        public string Title
        {
            get { return txTitle.Text; }
            set { txTitle.Text = value; }
        }
        public string Message
        {
            get { return txMessage.Text; }
            set { txMessage.Text = value; }
        }

        /// <summary>
        /// Backing array for Buttons. It is null until the first assignment and is read directly by
        /// ProcessKeyEvent.
        /// </summary>
        private Common.MessageBoxCommon.MessageButton[] _Buttons;
        public Common.MessageBoxCommon.MessageButton[] Buttons
        {
            get { return _Buttons; }
            set
            {
                // Arrays are compared by reference, so assigning the same array instance again,
                // even with changed contents, skips the refresh below.
                if (_Buttons != value)
                {
                    _Buttons = value;

                    // All four buttons are collapsed first so that only the ones named in the new
                    // array end up visible; without this, buttons from an earlier dialog would
                    // stay on screen.
                    btnOK.Visibility = Visibility.Collapsed;
                    btnCancel.Visibility = Visibility.Collapsed;
                    btnYes.Visibility = Visibility.Collapsed;
                    btnNo.Visibility = Visibility.Collapsed;

                    // Duplicate entries just set the same button visible again, and an empty array
                    // leaves no button visible.
                    foreach (var button in _Buttons)
                    {
                        switch (button)
                        {
                            case Common.MessageBoxCommon.MessageButton.OK:
                                btnOK.Visibility = Visibility.Visible;
                                break;
                            case Common.MessageBoxCommon.MessageButton.Cancel:
                                btnCancel.Visibility = Visibility.Visible;
                                break;
                            case Common.MessageBoxCommon.MessageButton.Yes:
                                btnYes.Visibility = Visibility.Visible;
                                break;
                            case Common.MessageBoxCommon.MessageButton.No:
                                btnNo.Visibility = Visibility.Visible;
                                break;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plain field with no change notification. ShowDialog's loop polls it instead of waiting
        /// on an event, and None means no answer yet.
        /// </summary>
        private Common.MessageBoxCommon.MessageBoxPageResult _Result;
        public Common.MessageBoxCommon.MessageBoxPageResult Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
            }
        }

        private Common.MessageBoxCommon.MessageBoxPageImage _Image;
        public Common.MessageBoxCommon.MessageBoxPageImage Image
        {
            get { return _Image; }
            set
            {
                // Assigning the current value again is skipped, so the icon visibilities are
                // rebuilt only on a real change.
                if (_Image != value)
                {
                    _Image = value;
                    imgInfo.Visibility = Visibility.Collapsed;
                    imgError.Visibility = Visibility.Collapsed;
                    imgWarning.Visibility = Visibility.Collapsed;
                    imgQuestion.Visibility = Visibility.Collapsed;

                    // None and any unlisted value fall through with all four icons collapsed.
                    switch (_Image)
                    {
                        case Common.MessageBoxCommon.MessageBoxPageImage.None:
                            break;
                        case Common.MessageBoxCommon.MessageBoxPageImage.Info:
                            imgInfo.Visibility = Visibility.Visible;
                            break;
                        case Common.MessageBoxCommon.MessageBoxPageImage.Warning:
                            imgWarning.Visibility = Visibility.Visible;
                            break;
                        case Common.MessageBoxCommon.MessageBoxPageImage.Error:
                            imgError.Visibility = Visibility.Visible;
                            break;
                        case Common.MessageBoxCommon.MessageBoxPageImage.Question:
                            imgQuestion.Visibility = Visibility.Visible;
                            break;
                        default:
                            break;
                    }
                }
            }

        }
        public bool IsVisible
        {
            // Reads only this control's own Visibility setting: Hidden and Collapsed both give
            // false, and only Visibility.Visible gives true.
            get { return Visibility == Visibility.Visible; }
        }

        public MessageBoxPage()
        {
            InitializeComponent();

            // Starts Hidden rather than Collapsed, so the control keeps its layout space while no
            // dialog is shown.
            Visibility = Visibility.Hidden;

            // Key presses routed through this control while it has focus set Result, which ends a
            // waiting ShowDialog loop on its next pass.
            PreviewKeyDown += MessageBoxPage_PreviewKeyDown;
        }

        /// <summary>
        /// Accepts Y, N, O and C only when the dialog offers that button.
        /// </summary>
        public void ProcessKeyEvent(KeyEventArgs e)
        {
            // The event is not marked handled, so it keeps routing. Keys other than these four,
            // and keys for buttons not offered, leave Result unchanged.
            switch (e.Key)
            {
                case Key.Y:
                    if (_Buttons.Contains(Common.MessageBoxCommon.MessageButton.Yes))
                        Result = Common.MessageBoxCommon.MessageBoxPageResult.Yes;
                    break;
                case Key.N:
                    if (_Buttons.Contains(Common.MessageBoxCommon.MessageButton.No))
                        Result = Common.MessageBoxCommon.MessageBoxPageResult.No;
                    break;
                case Key.O:
                    if (_Buttons.Contains(Common.MessageBoxCommon.MessageButton.OK))
                        Result = Common.MessageBoxCommon.MessageBoxPageResult.OK;
                    break;
                case Key.C:
                    if (_Buttons.Contains(Common.MessageBoxCommon.MessageButton.Cancel))
                        Result = Common.MessageBoxCommon.MessageBoxPageResult.Cancel;
                    break;
                default:
                    break;
            }

        }
        private void MessageBoxPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ProcessKeyEvent(e);
        }

        /// <summary>
        /// Each click handler sets Result. ShowDialog's loop picks it up on its next pass; after
        /// Show, the caller reads it.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Result = Common.MessageBoxCommon.MessageBoxPageResult.OK;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = Common.MessageBoxCommon.MessageBoxPageResult.Cancel;
        }
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = Common.MessageBoxCommon.MessageBoxPageResult.Yes;
        }
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = Common.MessageBoxCommon.MessageBoxPageResult.No;
        }


        public Common.MessageBoxCommon.MessageBoxPageResult ShowDialog(string message,
                                                                       string title,
                                                                       Common.MessageBoxCommon.MessageButton[] buttons,
                                                                       Common.MessageBoxCommon.MessageBoxPageImage image,
                                                                       List<string> messageList = null)
        {
            // Reset to None first, because the loop below runs only while Result is None; a
            // leftover answer from the previous dialog would otherwise return at once.
            Result = Common.MessageBoxCommon.MessageBoxPageResult.None;
            Visibility = Visibility.Visible;

            try
            {

                Title = title;
                Message = message;
                Image = image;
                Buttons = buttons;

                // Focus moves to this control so its PreviewKeyDown handler receives key presses
                // while the dialog waits.
                this.Focus();
                Keyboard.Focus(this);

                while (Result == Common.MessageBoxCommon.MessageBoxPageResult.None)
                {
                    // Once dispatcher shutdown begins, the loop stops and the method returns None,
                    // because no answer was given.
                    if (Dispatcher.HasShutdownStarted)
                        break;
                    if (Dispatcher.HasShutdownFinished)
                        break;

                    // Direct key-state polling, checked in the order Y, N, O, C, where the first
                    // held key whose button is offered wins. For example, with Yes and No offered
                    // and both Y and N held down, Result becomes Yes.
                    if (Keyboard.IsKeyDown(Key.Y))
                        if (Buttons.Any(a => a == Common.MessageBoxCommon.MessageButton.Yes))
                        {
                            Result = Common.MessageBoxCommon.MessageBoxPageResult.Yes;
                            break;
                        }
                    if (Keyboard.IsKeyDown(Key.N))
                        if (Buttons.Any(a => a == Common.MessageBoxCommon.MessageButton.No))
                        {
                            Result = Common.MessageBoxCommon.MessageBoxPageResult.No;
                            break;
                        }
                    if (Keyboard.IsKeyDown(Key.O))
                        if (Buttons.Any(a => a == Common.MessageBoxCommon.MessageButton.OK))
                        {
                            Result = Common.MessageBoxCommon.MessageBoxPageResult.OK;
                            break;
                        }
                    if (Keyboard.IsKeyDown(Key.C))
                        if (Buttons.Any(a => a == Common.MessageBoxCommon.MessageButton.Cancel))
                        {
                            Result = Common.MessageBoxCommon.MessageBoxPageResult.Cancel;
                            break;
                        }


                    // Invoking an empty delegate synchronously at Background priority returns only
                    // after the dispatcher has run its higher-priority queued work, including
                    // input and rendering. Clicks and key events are therefore processed on this
                    // thread while the caller stays blocked here.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        (ThreadStart)delegate { });

                    // Throttles the loop to about 20 passes a second. The UI does not respond
                    // during each sleep.
                    Thread.Sleep(50);
                }
            }
            finally
            {
                // Runs even if an exception escapes the loop, so the overlay is hidden whenever
                // ShowDialog ends.
                Visibility = Visibility.Hidden;
            }

            return Result;
        }

        public void Show(string message,
                          string title,
                          Common.MessageBoxCommon.MessageButton[] buttons,
                          Common.MessageBoxCommon.MessageBoxPageImage image)
        {
            // Non-blocking: Result is reset so the caller can watch for an answer, and the dialog
            // stays up until Hide is called.
            Result = Common.MessageBoxCommon.MessageBoxPageResult.None;

            Title = title;
            Message = message;
            Image = image;
            Buttons = buttons;

            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            // Only hides the control; Result keeps its last value for the caller to read.
            Visibility = Visibility.Hidden;
        }
    }
}
