/*
 * Shows an in-window message box overlay that adds a multi-line list of entries below the main
 * message, alongside a title, one of four icons and any mix of OK, Cancel, Yes and No buttons.
 * ShowDialog fills in the content, joins the list into one text block and then blocks its caller
 * in a loop that keeps the dispatcher running. The loop ends when Result leaves None, which a
 * button click, the PreviewKeyDown path into ProcessKeyEvent, or the loop's own key polling can
 * cause. Show sets the same content without the list and returns at once, leaving Result and Hide
 * to the caller.
 */
using System;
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
    /// Interaction logic for MessageListPage.xaml
    /// </summary>
    public partial class MessageListBoxPage : UserControl, Common.IMessageBoxPage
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
        /// Holds the whole list as one newline-separated string in txMessageList. ShowDialog fills
        /// it, while Show leaves whatever text an earlier ShowDialog put there.
        /// </summary>
        public string MessageList
        {
            get { return txMessageList.Text; }
            set { txMessageList.Text = value; }
        }


        /// <summary>
        /// Backing array for Buttons. It is null until first assigned, and ProcessKeyEvent reads it
        /// directly.
        /// </summary>
        private Common.MessageBoxCommon.MessageButton[] _Buttons;
        public Common.MessageBoxCommon.MessageButton[] Buttons
        {
            get { return _Buttons; }
            set
            {
                // Arrays are compared by reference, so passing the same array instance again does
                // not rerun the visibility update even if its contents changed.
                if (_Buttons != value)
                {
                    _Buttons = value;

                    // Every button is collapsed before the new set is applied, so buttons from a
                    // previous dialog cannot remain visible.
                    btnOK.Visibility = Visibility.Collapsed;
                    btnCancel.Visibility = Visibility.Collapsed;
                    btnYes.Visibility = Visibility.Collapsed;
                    btnNo.Visibility = Visibility.Collapsed;

                    // Repeated entries are harmless, and an empty array leaves the dialog with no
                    // buttons.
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
        /// No change notification is raised. ShowDialog polls this value on each pass of its loop,
        /// with None meaning still waiting.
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
                // Setting the same icon again does nothing, so icon visibilities change only when
                // the value actually differs.
                if (_Image != value)
                {
                    _Image = value;
                    imgInfo.Visibility = Visibility.Collapsed;
                    imgError.Visibility = Visibility.Collapsed;
                    imgWarning.Visibility = Visibility.Collapsed;
                    imgQuestion.Visibility = Visibility.Collapsed;

                    // None and any value not listed here leave all four icons collapsed.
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
            // True only for Visibility.Visible; Hidden and Collapsed both count as not shown.
            get { return Visibility == Visibility.Visible; }
        }

        public MessageListBoxPage()
        {
            InitializeComponent();

            // Hidden keeps the control's layout space while no dialog is up, unlike Collapsed.
            Visibility = Visibility.Hidden;

            // While this control has keyboard focus, key presses set Result through
            // ProcessKeyEvent and so end a waiting ShowDialog.
            PreviewKeyDown += MessageBoxPage_PreviewKeyDown;
        }

        /// <summary>
        /// Sets Result for Y, N, O or C only when the dialog offers that button.
        /// </summary>
        public void ProcessKeyEvent(KeyEventArgs e)
        {
            // The key event is left unhandled and keeps routing. A key for a button that is not
            // offered, or any other key, does nothing.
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
        /// The click handlers only set Result; the blocking loop or the caller of Show reacts to
        /// it.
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
            // Result must be None before the loop starts, or an answer left from the previous
            // dialog would end it immediately.
            Result = Common.MessageBoxCommon.MessageBoxPageResult.None;
            Visibility = Visibility.Visible;

            try
            {

                // The content is filled in after the control becomes visible. The message list
                // puts each entry on its own line, and a null list gives empty text; for example,
                // entries "disk full" and "retry later" become two lines.
                Title = title;
                Message = message;
                Image = image;
                Buttons = buttons;

                // Convert the List<string> to a single string with line breaks
                MessageList = string.Join("\n", messageList ?? new List<string>());

                // Keyboard focus is moved here so PreviewKeyDown fires for this control while the
                // loop waits.
                this.Focus();
                Keyboard.Focus(this);

                while (Result == Common.MessageBoxCommon.MessageBoxPageResult.None)
                {
                    // During or after dispatcher shutdown the wait ends and None is returned.
                    if (Dispatcher.HasShutdownStarted)
                        break;
                    if (Dispatcher.HasShutdownFinished)
                        break;

                    // Held keys are checked in the order Y, N, O, C, and only for offered buttons.
                    // With OK and Cancel offered and both O and C held, Result becomes OK.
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


                    // A synchronous Invoke at Background priority returns only once the dispatcher
                    // has worked through its higher-priority queue, such as input and render work.
                    // This lets button clicks and key events run while this method keeps its
                    // caller blocked.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        (ThreadStart)delegate { });

                    // Limits the loop to roughly 20 passes per second. The UI is unresponsive
                    // while each sleep lasts.
                    Thread.Sleep(50);
                }
            }
            finally
            {
                // Hides the overlay on every exit path, including an exception.
                Visibility = Visibility.Hidden;
            }

            return Result;
        }

        public void Show(string message,
                          string title,
                          Common.MessageBoxCommon.MessageButton[] buttons,
                          Common.MessageBoxCommon.MessageBoxPageImage image)
        {
            // Result is reset so the caller can poll it; the dialog remains visible until Hide is
            // called.
            Result = Common.MessageBoxCommon.MessageBoxPageResult.None;

            Title = title;
            Message = message;
            Image = image;
            Buttons = buttons;

            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            // Only hides the control; Result keeps its value.
            Visibility = Visibility.Hidden;
        }
    }
}
