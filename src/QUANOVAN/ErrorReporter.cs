/*
 * Shows a CrashReportWindow for an exception on the WPF UI thread, using text from the innermost
 * exception: either the parsed SOAP fault or BuildErrorText output. LastErrorMessage and
 * LastErrorTime are shared static state that suppress repeats of the same text, and nothing is
 * shown while a crash window is open or when the text contains "Aborted by User!". BuildErrorText
 * can also wrap a message in a SOAP envelope of the same shape that ExtractSoapFault takes apart.
 */
using System;
using System.Linq;
using GalriVan;

namespace QUANOVAN
{
    public class ErrorReporter
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first error always passes the time check.
        /// </summary>
        public static DateTime LastErrorTime;
        public static bool ShowError(String title, Exception ex, bool passThruErrors = false)
        {
            // Unwind the inner exceptions
            string errorString;
            Exception tempError = ex;
            // Only the innermost exception is used for the text, but the crash window still
            // receives the full outer exception. Without an exception the text is the default one
            // of BuildErrorText.
            while (tempError != null && tempError.InnerException != null)
            {
                tempError = tempError.InnerException;
            }
            bool foundWSEx = false;
            // Only a message containing SoapBodyStart is parsed as a service fault, and that sets
            // the flag passed to the window.
            if (tempError != null && tempError.Message.IndexOf(SoapBodyStart) >= 0)
            {
                errorString = ExtractSoapFault(tempError.Message);
                foundWSEx = true;
            }
            else
            {
                errorString = BuildErrorText(tempError);
            }


            // Invoke is synchronous, so ShowError blocks until the modal dialog or fallback
            // message box is closed, then returns true.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Boolean crashWindowOpen = System.Windows.Application.Current.Windows.OfType<CrashReportWindow>().Any();

                if (errorString != null && errorString.IndexOf("Aborted by User!") < 0 && !crashWindowOpen)
                {
                    // Example: the same text at 10:00 and 10:02 shows one dialog; at 10:04 more
                    // than 3 minutes have passed and it shows again, while a different text shows
                    // at once.
                    if (LastErrorMessage != errorString || ((DateTime.Now - LastErrorTime).TotalMinutes > 3))
                    {
                        // update the information so we don't pop this dialog up repeatedly
                        LastErrorMessage = errorString;
                        LastErrorTime = DateTime.Now;

                        CrashReportWindow window = new CrashReportWindow(ex, title, foundWSEx, passThruErrors);
                        try
                        {
                            window.ShowDialog();
                        }
                        catch (Exception dialogError)
                        {
                            // clear the window up - move the orphan to someplace else
                            window.Hide();
                            String exceptionText;
                            if (ex == null)
                            {
                                exceptionText = "no exception found!?";
                            }
                            else
                            {
                                exceptionText = ex.ToString();
                            }
                            if (title == null)
                            {
                                // The title default is applied only for this fallback message box.
                                title = "KCLapp";
                            }
                            System.Windows.MessageBox.Show("Unable to show OBRINIA Error Screen due to " + dialogError.Message + Environment.NewLine + " on: " + exceptionText + Environment.NewLine, title);
                        }
                    }
                }
            }));

            return true;
        }

        public static String SoapBodyStart = "<s:Body><";

        public static String ExtractSoapFault(String text)
        {
            Boolean isWSException;
            return ExtractSoapFault(text, out isWSException);
        }

        /// <summary>
        /// Example: "...&lt;s:Body&gt;&lt;MyFault xmlns=\"abc\"
        /// /&gt;&lt;/s:Body&gt;&lt;/s:Envelope&gt;" yields "(MyFault Exception) " followed by "abc"
        /// passed through StringHelper.FromUnicode, and sets isWSEx to true.
        /// </summary>
        public static String ExtractSoapFault(String text, out Boolean isWSEx)
        {
            isWSEx = false;
            String EndNS = " xmlns=";
            String EndTag = "/></s:Body></s:Envelope>";
            int secondpart = text.IndexOf(SoapBodyStart);

            if (secondpart >= 0)
            {
                // SERVER EX RETURNED in exceptionmessage
                // find the end of the exception name
                text = text.Substring(secondpart + SoapBodyStart.Length);
                // Without " xmlns=", the text after the body marker is returned and isWSEx stays
                // false.
                secondpart = text.IndexOf(EndNS);
                if (secondpart >= 0)
                {
                    String clientExName = "(" + text.Substring(0, secondpart) + " Exception) ";
                    text = text.Substring(secondpart + EndNS.Length);
                    // find the end of the exception reason
                    secondpart = text.IndexOf(EndTag);
                    // When the closing tag is missing, the rest of the text is kept; Trim removes
                    // the space that BuildErrorText puts before "/>".
                    if (secondpart > 0)
                    {
                        text = text.Substring(0, secondpart).Trim();
                    }
                    if (text.StartsWith("\""))
                    {
                        text = text.Substring(1);
                    }
                    if (text.EndsWith("\""))
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                    isWSEx = true;
                    return clientExName + StringHelper.FromUnicode(text);
                }
            }
            // Text without the body marker is returned unchanged.
            return text;
        }

        /// <summary>
        /// A non-empty defaultString replaces the exception message; with no exception and no
        /// default the result is "(Syntax error) Unspecified error".
        /// </summary>
        public static string BuildErrorText(Exception excp, string defaultString = "", bool javaScriptMessage = false)
        {
            string tech = "";
            string exceptionName = "Syntax error";
            if (excp != null)
            {
                tech = System.Environment.NewLine + Environment.NewLine + "Technical (srv): " + excp.ToString();
                if (string.IsNullOrEmpty(defaultString))
                {
                    defaultString = excp.Message;
                }
                exceptionName = excp.GetType().ToString();
            }
            if (string.IsNullOrEmpty(defaultString))
            {
                defaultString = "Unspecified error";
            }
            if (javaScriptMessage)
            {
                // The exception type becomes the element name and the text goes into the xmlns
                // attribute after ToUnicode, which is the form ExtractSoapFault parses.
                return string.Format("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><{0} xmlns=\"{1}\" /></s:Body></s:Envelope>", exceptionName, StringHelper.ToUnicode(defaultString + tech));
            }
            return "(" + exceptionName + ") " + defaultString + tech;
        }

        /// <summary>
        /// Compared in ShowError against each new error text to suppress repeats.
        /// </summary>
        public static string LastErrorMessage = "";

    }
}
