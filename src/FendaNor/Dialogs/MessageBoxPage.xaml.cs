/*
 * Shows a message overlay inside the window with a title, text, one of four icons and any of the
 * OK, Cancel, Yes and No buttons, and reports the choice through Result. ShowDialog blocks its
 * caller by pumping the dispatcher until a button click, a handled key press or a polled key sets
 * Result, then hides the overlay. Show and Hide display and hide it without waiting, so the caller
 * must read Result itself. The keys O, C, Y and N answer only when the matching button is in
 * Buttons.
 */
using FendaNor.Common;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace FendaNor.Dialogs
{
    /// <summary>
    /// Interaction logic for MessageBoxPage.xaml
    /// </summary>
    public partial class MessageBoxPage : UserControl, IMessageBoxPage
    {
        private MessageButton[] _Buttons = null;
        /// <summary>
        /// None means no answer yet; ShowDialog keeps looping while Result holds it.
        /// </summary>
        private MessageBoxPageResult _Result = MessageBoxPageResult.None;
        private MessageBoxPageImage _Image = MessageBoxPageImage.None;

        public string Title { get { return txTitle.Text; } set { txTitle.Text = value; } }
        public string Message { get { return txMessage.Text; } set { txMessage.Text = value; } }


        /// <summary>
        /// Collapses all four icons, then shows the one matching the new value; None leaves all
        /// hidden. Setting the current value again does nothing.
        /// </summary>
        public MessageBoxPageImage Image
        {
            get { return _Image; }
            set
            {
                if (_Image != value)
                {
                    _Image = value;
                    imgInfo.Visibility = Visibility.Collapsed;
                    imgError.Visibility = Visibility.Collapsed;
                    imgWarning.Visibility = Visibility.Collapsed;
                    imgQuestion.Visibility = Visibility.Collapsed;

                    switch (_Image)
                    {
                        case MessageBoxPageImage.None:
                            break;
                        case MessageBoxPageImage.Info:
                            imgInfo.Visibility = Visibility.Visible;
                            break;
                        case MessageBoxPageImage.Warning:
                            imgWarning.Visibility = Visibility.Visible;
                            break;
                        case MessageBoxPageImage.Error:
                            imgError.Visibility = Visibility.Visible;
                            break;
                        case MessageBoxPageImage.Question:
                            imgQuestion.Visibility = Visibility.Visible;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Expects a non-null array. Hides all four buttons, then shows one for each listed value,
        /// so order and duplicates do not matter. The array is compared by reference, so passing
        /// the same instance again does not re-apply visibility.
        /// </summary>
        public MessageButton[] Buttons
        {
            get { return _Buttons; }
            set
            {
                if (_Buttons != value)
                {
                    _Buttons = value;
                    btnOK.Visibility = Visibility.Collapsed;
                    btnCancel.Visibility = Visibility.Collapsed;
                    btnYes.Visibility = Visibility.Collapsed;
                    btnNo.Visibility = Visibility.Collapsed;

                    foreach (MessageButton button in _Buttons)
                    {
                        switch (button)
                        {
                            case MessageButton.None:
                                break;
                            case MessageButton.OK:
                                btnOK.Visibility = Visibility.Visible;
                                break;
                            case MessageButton.Cancel:
                                btnCancel.Visibility = Visibility.Visible;
                                break;
                            case MessageButton.Yes:
                                btnYes.Visibility = Visibility.Visible;
                                break;
                            case MessageButton.No:
                                btnNo.Visibility = Visibility.Visible;
                                break;
                        }
                    }
                }
            }
        }

        public MessageBoxPageResult Result { get { return _Result; } set { _Result = value; } }

        /// <summary>
        /// Depends only on this control's own Visibility, not on whether its parents are shown.
        /// </summary>
        public bool IsVisible { get { return (this.Visibility == Visibility.Visible); } }

        public MessageBoxPage()
        {
            InitializeComponent();

            // Starts hidden until Show or ShowDialog is called.
            this.Visibility = Visibility.Collapsed;

            this.PreviewKeyDown += new KeyEventHandler(MessageBoxPage_PreviewKeyDown);
        }

        /// <summary>
        /// Sets Result for O, C, Y or N only if the matching button is listed, which ends a waiting
        /// ShowDialog loop; other keys are ignored.
        /// </summary>
        public void ProcessKeyEvent(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.O: if (Buttons.Contains(MessageButton.OK)) Result = MessageBoxPageResult.OK; break;
                case Key.C: if (Buttons.Contains(MessageButton.Cancel)) Result = MessageBoxPageResult.Cancel; break;
                case Key.Y: if (Buttons.Contains(MessageButton.Yes)) Result = MessageBoxPageResult.Yes; break;
                case Key.N: if (Buttons.Contains(MessageButton.No)) Result = MessageBoxPageResult.No; break;
            }
        }

        private void MessageBoxPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ProcessKeyEvent(e);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxPageResult.OK;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxPageResult.Cancel;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxPageResult.Yes;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxPageResult.No;
        }

        public MessageBoxPageResult ShowDialog(String message, String title, MessageButton[] buttons, MessageBoxPageImage image)
        {
            // Cleared first so an answer left from an earlier dialog does not end the loop at
            // once.
            this.Result = MessageBoxPageResult.None;

            // Made visible before the try, so the finally block always collapses it again, even if
            // a setter throws.
            this.Visibility = Visibility.Visible;
            try
            {
                this.Title = title;
                this.Message = message;
                this.Image = image;
                this.Buttons = buttons;

                // Keyboard focus lets PreviewKeyDown receive key presses while the loop runs.
                this.Focus();
                Keyboard.Focus(this);

                while (this.Result == MessageBoxPageResult.None)
                {
                    // Stops waiting during dispatcher shutdown; Result then stays None.
                    if (this.Dispatcher.HasShutdownStarted) break;
                    if (this.Dispatcher.HasShutdownFinished) break;

                    // Keys are polled directly as well as through PreviewKeyDown. Both only
                    // accept keys whose buttons are shown.
                    if (Keyboard.IsKeyDown(Key.Y))
                    {
                        if (this.Buttons.Any(a => a == MessageButton.Yes))
                        {

                            this.Result = MessageBoxPageResult.Yes; break;
                        }
                    }

                    if (Keyboard.IsKeyDown(Key.N))
                    {
                        if (this.Buttons.Any(a => a == MessageButton.No))
                        {

                            this.Result = MessageBoxPageResult.No; break;
                        }
                    }

                    if (Keyboard.IsKeyDown(Key.O))
                    {
                        if (this.Buttons.Any(a => a == MessageButton.OK))
                        {

                            this.Result = MessageBoxPageResult.OK; break;
                        }
                    }

                    if (Keyboard.IsKeyDown(Key.C))
                    {
                        if (this.Buttons.Any(a => a == MessageButton.Cancel))
                        {

                            this.Result = MessageBoxPageResult.Cancel; break;
                        }
                    }
                    // Invoking an empty delegate at Background priority from the UI thread waits
                    // until queued work of higher priority, such as input, clicks and rendering,
                    // has run. That is how button clicks reach Result while this method blocks.
                    this.Dispatcher.Invoke(
    DispatcherPriority.Background,
    new ThreadStart(delegate { }));
                    // Pauses between passes to limit CPU use while waiting.
                    Thread.Sleep(50);
                }
            }
            finally
            {
                this.Visibility = Visibility.Collapsed;
            }

            return this.Result;
        }

        /// <summary>
        /// Displays the overlay and returns at once; Result starts as None and is set later by a
        /// button or key.
        /// </summary>
        public void Show(String message, String title, MessageButton[] buttons, MessageBoxPageImage image)
        {
            this.Result = MessageBoxPageResult.None;

            this.Title = title;
            this.Message = message;
            this.Image = image;
            this.Buttons = buttons;

            this.Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
