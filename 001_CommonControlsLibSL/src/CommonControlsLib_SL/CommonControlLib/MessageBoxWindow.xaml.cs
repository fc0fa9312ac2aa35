/*
 * Builds a modal message dialog from either a coded resource string or plain text with an icon,
 * with up to three buttons whose clicks set a MessageBoxResult and the dialog result. The resource
 * constructor cuts the message, button list and icon name out of the string, then SetButtons and
 * SetIcon set captions and visibility. The static theme, styles and title come from
 * SetApplicationTheme, are shared by every instance and are applied at the end of construction.
 * They only affect windows created after that call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Theming;
using CommonControlLib.Brands;
using PropertiesHelper.Resources.Captions;

namespace CommonControlLib
{
    /// <summary>
    /// Message Box Window Component
    /// </summary>
    public partial class MessageBoxWindow : ChildWindow
    {
        /// <summary>
        /// The four static settings below are stored by SetApplicationTheme; a null value leaves
        /// the window's own default in place.
        /// </summary>
        private static Theme _theme;

        private static Style _winStyle;

        private static Style _winTxtstyle;

        private static string _title;

        /// <summary>
        /// Stays at its default value until a click handler assigns it, so it keeps that default if
        /// the window closes another way or the handlers are unwired.
        /// </summary>
        private MessageBoxResult _result;

        /// <summary>
        /// Result of Message Box
        /// </summary>
        public MessageBoxResult MessageBoxWindowResult
        {
            get { return _result; }
        }

        /// <summary>
        /// Message Box Text
        /// </summary>
        public string Message
        {
            get { return this.lblMessage.Text; }
        }

        /// <summary>
        /// Right Button
        /// </summary>
        public Button RightButton
        {
            get { return this.btnRight; }
        }

        /// <summary>
        /// Left Button
        /// </summary>
        public Button LeftButton
        {
            get { return this.btnLeft; }
        }

        /// <summary>
        /// Middle Button
        /// </summary>
        public Button MiddleButton
        {
            get { return this.btnMiddle; }
        }

        /// <summary>
        /// Check Box Visibility
        /// </summary>
        public bool IsChbChecked
        {
            // IsChecked is a nullable bool, so reading Value throws InvalidOperationException if
            // the check box is ever in its null (indeterminate) state.
            get { return this.chkText.IsChecked.Value; }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="resourceText">Message Box Text</param>
        /// <param name="unwireButtonsEventHandlers">Event Handlers</param>
        public MessageBoxWindow(string resourceText, bool unwireButtonsEventHandlers)
            : this(resourceText)
        {
            // Removing the built-in handlers lets the caller attach its own click logic; the
            // window then no longer sets the result or DialogResult itself.
            if (unwireButtonsEventHandlers)
            {
                this.btnLeft.Click -= btnLeft_Click;
                this.btnMiddle.Click -= btnMiddle_Click;
                this.btnRight.Click -= btnRight_Click;
            }
            this.ApplyApplicationTheme();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="checkBoxText">Check Box Text</param>
        public MessageBoxWindow(string text, string checkBoxText) : this(text)
        {
            // Reuses the resource-string constructor for message, buttons and icon, then shows the
            // check box with the given label.
            this.chkText.Visibility = Visibility.Visible;
            this.chkText.Content = checkBoxText;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="icon">Type of Icon</param>
        public MessageBoxWindow(string text, MessageBoxIconType icon)
        {
            InitializeComponent();
            lblMessage.Text = text;
            this.SetIcon(icon);
            // Shows a single OK button on the right; the localized caption is not one of the keys
            // SetButtons maps, so it is used as-is.
            this.SetButtons(null, null, CaptionsResources.OK);
            this.ApplyInternalEditTheme();
            this.ApplyApplicationTheme();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="resourceText">Message Box Text</param>
        public MessageBoxWindow(string resourceText)
        {
            InitializeComponent();

            // Each key must be present: IndexOf returns -1 for a missing key, and the Substring
            // calls below then throw.
            int indexOfMessagePart = resourceText.IndexOf("Message=");
            int indexOfButtonsPart = resourceText.IndexOf("Buttons=");
            int indexOfIconPart = resourceText.IndexOf("Icon=");

            // Each value starts one character after its '=' and ends two characters before the
            // next key, or before the end of the string for Icon. For
            // Message='Hi';Buttons='Yes,No';Icon='Question'; this gives start 9 and length
            // 13-2-9=2 for "Hi", start 22 and length 30-2-22=6 for "Yes,No", and start 36 and
            // length 46-2-36=8 for "Question".
            int indexOfMessage = resourceText.IndexOf("Message=") + "Message=".Length + 1;
            int indexOfButtons = resourceText.IndexOf("Buttons=") + "Buttons=".Length + 1;
            int indexOfIcon = resourceText.IndexOf("Icon=") + "Icon=".Length + 1;

            // This brand-configured title is replaced by the title from SetApplicationTheme if one
            // was set.
            this.Title = BrandConfManager.Instance.Read(BrandConfManager.SYSTEM_NAME);
            this.lblMessage.Text = resourceText.Substring(indexOfMessage, indexOfButtonsPart - 2 - indexOfMessage);
            string buttonsText = resourceText.Substring(indexOfButtons, indexOfIconPart - 2 - indexOfButtons);
            char[] separator = {','};
            string[] sArray = buttonsText.Split(separator);

            // Buttons are filled from the right: one entry becomes the right button, two become
            // middle and right. Three or more fill all three, and any entries past the third are
            // ignored.
            if (sArray.Length == 1)
            {
                this.SetButtons(null, null, sArray[0]);
            }
            else if (sArray.Length == 2)
            {
                this.SetButtons(null, sArray[0], sArray[1]);
            }
            else
            {
                this.SetButtons(sArray[0], sArray[1], sArray[2]);
            }

            string iconStr = resourceText.Substring(indexOfIcon, (resourceText.Length - 2 - indexOfIcon));
            // Parsing is case-sensitive and throws for a name that is not a MessageBoxIconType
            // member.
            MessageBoxIconType iconType = (MessageBoxIconType) System.Enum.Parse(typeof (MessageBoxIconType), iconStr, false);
            this.SetIcon(iconType);
            this.ApplyInternalEditTheme();
            this.ApplyApplicationTheme();
        }

        /// <summary>
        /// Message Box Left Button Clicked.
        /// Sets Result = Yes
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data.</param>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // The Visible check makes a click change nothing unless the button was given a caption
            // by SetButtons.
            if(this.btnLeft.Visibility == Visibility.Visible)
            {
                _result = MessageBoxResult.Yes;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Message Box Middle Button Clicked
        /// When Button Content is "OK" - _result = OK, otherwise _result = No
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data.</param>
        private void btnMiddle_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnMiddle.Visibility == Visibility.Visible)
            {
                // Compares against the localized OK caption, so a middle button set from "OK"
                // returns OK and any other caption returns No.
                if (this.btnMiddle.Content.ToString() == CaptionsResources.OK)
                {
                    _result = MessageBoxResult.OK;
                }
                else
                {
                    _result = MessageBoxResult.No;
                }
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Message Box Right Button Clicked
        /// Sets _result = Cancel
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data.</param>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            if(this.btnRight.Visibility == Visibility.Visible)
            {
                // An OK right button accepts the dialog; any other caption, such as Cancel or No,
                // returns Cancel with DialogResult false.
                if(this.btnRight.Content.ToString() == CaptionsResources.OK)
                {
                    _result = MessageBoxResult.OK;
                    this.DialogResult = true;
                }
                else
                {
                    _result = MessageBoxResult.Cancel;
                    this.DialogResult = false;
                }
            }
        }

        /// <summary>
        /// Sets Icon. Icon is defined with Icon Type
        /// </summary>
        /// <param name="msgBoxIconType">Icon Type</param>
        private void SetIcon(MessageBoxIconType msgBoxIconType)
        {
            // Exactly one of the four icons is left visible; a value outside these four cases
            // leaves every icon as it was.
            switch (msgBoxIconType)
            {
                case MessageBoxIconType.Information:
                {
                    this.iconQuestion.Visibility = Visibility.Collapsed;
                    this.iconWarning.Visibility = Visibility.Collapsed;
                    this.iconError.Visibility = Visibility.Collapsed;
                    this.iconInformation.Visibility = Visibility.Visible;
                    return;
                }
                case MessageBoxIconType.Question:
                {
                    this.iconInformation.Visibility = Visibility.Collapsed;
                    this.iconWarning.Visibility = Visibility.Collapsed;
                    this.iconError.Visibility = Visibility.Collapsed;
                    this.iconQuestion.Visibility = Visibility.Visible;
                    return;
                }
                case MessageBoxIconType.Warning:
                {
                    this.iconInformation.Visibility = Visibility.Collapsed;
                    this.iconQuestion.Visibility = Visibility.Collapsed;
                    this.iconError.Visibility = Visibility.Collapsed;
                    this.iconWarning.Visibility = Visibility.Visible;
                    return;
                }
                case MessageBoxIconType.Error:
                {
                    this.iconInformation.Visibility = Visibility.Collapsed;
                    this.iconQuestion.Visibility = Visibility.Collapsed;
                    this.iconWarning.Visibility = Visibility.Collapsed;
                    this.iconError.Visibility = Visibility.Visible;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets Buttons. 
        /// </summary>
        /// <param name="btnLeftText">Text for Left Button</param>
        /// <param name="btnMiddleText">Text for Middle Button</param>
        /// <param name="btnRightText">Text for Right Button</param>
        private void SetButtons(string btnLeftText, string btnMiddleText, string btnRightText)
        {
            // The keys "OK", "Cancel", "Yes" and "No" are matched case-sensitively and replaced
            // with localized captions. Any other text becomes the caption unchanged, and a null or
            // empty value collapses the button.
            if (!string.IsNullOrEmpty(btnLeftText))
            {     
                if (btnLeftText == "OK")             
                    this.btnLeft.Content = CaptionsResources.OK;

                else if (btnLeftText == "Cancel")
                    this.btnLeft.Content = CaptionsResources.CANCEL;

                else if (btnLeftText == "Yes")
                    this.btnLeft.Content = CaptionsResources.YES;

                else if(btnLeftText=="No")
                    this.btnLeft.Content = CaptionsResources.NO;

                else
                    this.btnLeft.Content = btnLeftText;

                this.btnLeft.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnLeft.Visibility = Visibility.Collapsed;
            }

            if (!string.IsNullOrEmpty(btnMiddleText))
            {
                if (btnMiddleText == "OK")
                    this.btnMiddle.Content = CaptionsResources.OK;

                else if (btnMiddleText == "Cancel")
                    this.btnMiddle.Content = CaptionsResources.CANCEL;

                else if (btnMiddleText == "Yes")
                    this.btnMiddle.Content = CaptionsResources.YES;

                else if (btnMiddleText == "No")
                    this.btnMiddle.Content = CaptionsResources.NO;

                else
                    this.btnMiddle.Content = btnMiddleText;

                this.btnMiddle.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnMiddle.Visibility = Visibility.Collapsed;
            }

            if (!string.IsNullOrEmpty(btnRightText))
            {
                if (btnRightText == "OK")
                    this.btnRight.Content = CaptionsResources.OK;

                else if (btnRightText == "Cancel")
                    this.btnRight.Content = CaptionsResources.CANCEL;

                else if (btnRightText == "Yes")
                    this.btnRight.Content = CaptionsResources.YES;

                else if (btnRightText == "No")
                    this.btnRight.Content = CaptionsResources.NO;

                else
                    this.btnRight.Content = btnRightText;

                this.btnRight.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnRight.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets Theme for the Message Box Window
        /// </summary>
        public static void SetApplicationTheme(Theme reqTheme, Style reqWinStyle, Style reqWinTxtStyle,string title)
        {
            // The settings are static, so they apply to every window constructed afterwards until
            // this is called again.
            _theme = reqTheme;
            _winStyle = reqWinStyle;
            _winTxtstyle = reqWinTxtStyle;
            _title = title;
        }

        /// <summary>
        /// ApplyApplicationTheme
        /// </summary>
        private void ApplyApplicationTheme()
        {
            if (_theme != null)
            {
                // Assumes the XAML defines a Theme named ThemeContainer; only its ThemeUri is
                // copied from the stored theme.
                Theme themeContainer1 = (Theme)this.FindName("ThemeContainer");
                themeContainer1.ThemeUri = _theme.ThemeUri;
            }

            if (_winStyle != null)
            {
                this.Style = _winStyle;
            }

            if (_winTxtstyle != null)
            {
                this.lblMessage.Style = _winTxtstyle;
            }

            if (_title != null)
            {
                this.Title = _title;
            }
        }

        /// <summary>
        /// Applies Theme
        /// </summary>
        /// <returns>Theme</returns>
        private bool ApplyInternalEditTheme()
        {
            return true;
        }

    }
}
