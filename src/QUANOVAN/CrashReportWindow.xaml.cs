/*
 * Shows a crash dialog for a reported exception and sends it to a web service in two ways. When
 * the window closes, a crash record with the exception dump is sent. The user can also email a
 * report built from the contact and description boxes. The four-argument constructor stores the
 * exception and flags and subscribes Loaded, and the click and closing handlers are only wired
 * from that Loaded handler. ReportSent is shared by both paths, so at most one crash record is
 * sent per window.
 */
namespace QUANOVAN
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;

    using System.Linq;
    using System.Net.Sockets;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using GalriVan;
    using SoltaRia;


    using System.Windows.Threading;
    using Newtonsoft.Json;
    using Microsoft.Win32;


    public sealed partial class CrashReportWindow : Window
    {
        static public DateTime EmptyTimestamp = DateTime.MinValue;
        public Exception ReportedException;
        public string Source;
        /// <summary>
        /// When true, no crash record is sent at all, whether from closing or from the send button.
        /// </summary>
        public bool SuppressReport = false;
        /// <summary>
        /// When true, closing the window sends nothing, but the send button still sends a crash
        /// record unless SuppressReport is set.
        /// </summary>
        public bool DisableCloseReport = false;
        /// <summary>
        /// Set by SendCrash before it tries to send, so a failed attempt is not retried and later
        /// calls return at once.
        /// </summary>
        public bool ReportSent = false;
        bool titleSet = false;

        bool handlersAttached = false;

        public CrashReportWindow()
        {
            // Only the four-argument constructor subscribes Loaded, so a window built with this
            // one alone attaches none of the click or closing handlers.
            InitializeComponent();
        }
        public CrashReportWindow(Exception exception, string source, bool suppressReport, bool disableCloseReport) : this()
        {
            this.Source = source;
            this.Loaded += CrashReportWindow_Loaded;
            this.ReportedException = exception;
            this.SuppressReport = suppressReport;
            this.DisableCloseReport = disableCloseReport;
        }

        void CrashReportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached on the first Loaded only.
            if (!handlersAttached)
            {
                this.Closing += CrashReportWindow_Closing;

                DetailsToggleButton.Click += DetailsToggleButton_Click;
                SendReportButton.Click += SendReportButton_Click;
                handlersAttached = true;
            }

            PhoneTextBox.Text = AppInfo.Phone;
            EmailTextBox.Text = AppInfo.Email;

            LoadIcon();
            LoadInfoText();
            // The source is appended to the title on the first Loaded only.
            if (!titleSet)
            {
                this.Title = this.Title + " | " + Source;
                titleSet = true;
                // The inner exception's message is preferred when it is non-empty. For example, a
                // wrapper exception with message "Outer" and inner message "Timeout" shows "Error:
                // Timeout"; with no exception the text is just "Error: ".
                string message = ReportedException == null ? "" : ReportedException.Message;
                if (ReportedException != null && ReportedException.InnerException != null && !string.IsNullOrEmpty(ReportedException.InnerException.Message))
                {
                    message = ReportedException.InnerException.Message;
                }
                ErrorText.Text = "Error: " + message;
            }
        }
        void LoadIcon()
        {
            // Any failure here, including FindResource throwing for a missing "favicon" key or the
            // resource's text not forming a valid URI, is swallowed and the window keeps its
            // default icon.
            try
            {
                var iconResource = Application.Current.FindResource("favicon");
                if (iconResource != null)
                {
                    var imageSource = new BitmapImage();
                    try
                    {
                        imageSource.BeginInit();
                        imageSource.UriSource = new Uri(iconResource.ToString());
                        imageSource.EndInit();
                        this.Icon = imageSource;
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }
        void LoadInfoText()
        {
        }
        void CrashReportWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The send button path also ends in SendCrash, and ShowEmailResult closes the window
            // afterwards. That later Closing finds ReportSent already true, so nothing is sent
            // twice.
            if (!DisableCloseReport && !SuppressReport)
            {
                SendCrash();
            }
        }

        void SendReportButton_Click(object sender, RoutedEventArgs e)
        {
            SendReport(true, "Crash report", true);
        }
        void DetailsToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // U+2191 and U+2193 are the up and down arrows shown on the details toggle.
            string upCode = char.ConvertFromUtf32(0x2191);
            string downCode = char.ConvertFromUtf32(0x2193);

            // The Tag holds the next action. "show" expands the window to 500 and switches the Tag
            // to "hide" with up arrows, and anything else collapses it to 230 with down arrows.
            if (DetailsState.Tag.ToString().Contains("show"))
            {
                this.Height = 500;
                DetailsState.Tag = "hide";

                DetailsArrowTop.Text = upCode;
                DetailsArrowBottom.Text = upCode;
            }
            else
            {
                this.Height = 230;
                DetailsState.Tag = "show";

                DetailsArrowTop.Text = downCode;
                DetailsArrowBottom.Text = downCode;
            }
        }

        public bool SendReport(bool requireInput, string subject = "Crash report", bool showMessage = true)
        {
            string message = "";
            if (!StringHelper.IsEmpty(EmailTextBox.Text))
            {
                message = StringHelper.AppendLine(message, "Email: " + EmailTextBox.Text);
            }
            if (!StringHelper.IsEmpty(PhoneTextBox.Text))
            {
                message = StringHelper.AppendLine(message, "Phone: " + PhoneTextBox.Text);
            }
            if (!StringHelper.IsEmpty(DescriptionTextBox.Text))
            {
                message = StringHelper.AppendLine(message, "Descr: " + DescriptionTextBox.Text);
            }
            if (requireInput == true && StringHelper.IsEmpty(message))
            {
                MessageBox.Show("To send a report fill at least one of the boxes.", "Input error!", MessageBoxButton.OK);
                // Returns true when the report is refused for missing input, and false once the
                // email call has been dispatched.
                return true;
            }
            message = StringHelper.AppendLine(message, "Error message: " + ErrorText.Text);
            message = StringHelper.AppendLine(message, GetBrowserInfo());

            ContactInfo contact = new ContactInfo();
            contact.Name = "";
            contact.Phone = "";
            // The report's title text is carried in the City field. Description holds the dumped
            // message, followed by two newlines and the formatted stack trace when there is an
            // exception.
            contact.City = "Crash report " + AppInfo.AppName + " " + AppInfo.Version;
            contact.PostalCode = "";
            contact.IsActive = false;

            if (ReportedException != null)
            {
                contact.Description = WebServiceClient.DumpLog(message) + Environment.NewLine + Environment.NewLine + FormatStackTrace(ReportedException);
            }
            else
            {
                contact.Description = WebServiceClient.DumpLog(message);
            }

            try
            {

                // Only exceptions thrown while starting the call reach the catch below. The reply
                // is handled in the callback, which passes the key to ShowEmailResult.
                WebServiceClient.CallAsync<ContactInfo, KeyBox>(WSCalls.EmailGeneral, contact, (KeyBox res) =>
                {
                    ShowEmailResult(res.Key);
                }, ConnectTo.OBRINIASelfHost, Protocol.sqbinary, 0, true, null);

            }
            catch (Exception ex)
            {
                MessageBox.Show("There was an issue while attempting to email the crash report! Error: " + ex.Message);
            }
            // Sends the crash record alongside the email, subject to ReportSent and
            // SuppressReport.
            SendCrash();
            return false;
        }
        public void ShowEmailResult(string error)
        {

            // An empty key from the service is treated as success. Both outcomes then close the
            // window.
            if (StringHelper.IsEmpty(error))
            {
                MessageBox.Show("Email has been processed...");
            }
            else
            {
                MessageBox.Show("Email could not been processed (please. contact us seperately): " + error);
            }
            this.Close();

        }
        public static string GetBrowserInfo()
        {
            return "WPF-!BROWSERINFO";
        }

        void SendCrash()
        {
            if (ReportSent == true)
            {
                return;
            }
            ReportSent = true;

            try
            {
                // ReportSent is already true here, so with no exception or with SuppressReport
                // set, the window still counts as reported and later calls do nothing.
                if (ReportedException != null && !SuppressReport)
                {
                    MapField4Key crashData = new MapField4Key();

                    // Key carries the dumped full exception text and Value the formatted stack
                    // trace. The reply is ignored.
                    crashData.Key = WebServiceClient.DumpLog(ReportedException.ToString());
                    crashData.Value = FormatStackTrace(ReportedException);

                    WebServiceClient.CallAsync<MapField4Key, KeyBox>(WSCalls.SendCrash, crashData, (KeyBox res) =>
                    {
                    }, ConnectTo.OBRINIASelfHost, Protocol.sqbinary, 0, true, null);

                }
            }
            catch (Exception ex){                
                    MessageBox.Show("There was an issue while attempting to send the crash report! Error: " + ex.Message);                
            }

        }


        public static string FormatStackTrace(Exception exception)
        {
            // StackTrace(Exception) takes the frames recorded on the exception, not the caller's
            // current frames.
            return StackTraceFormatter.Format(new StackTrace(exception), 0);
        }
    }
}
