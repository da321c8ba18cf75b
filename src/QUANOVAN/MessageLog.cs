using System.Collections.Generic;

namespace QUANOVAN
{
    /// <summary>
    /// Collects the warnings written while values are converted.
    /// </summary>
    public class MessageLog
    {
        public List<string> Messages = new List<string>();

        public void WriteWarning(string message)
        {
            Messages.Add(message);
        }
    }

    /// <summary>
    /// The log an ObjectMapping writes to while it links and builds rows.
    /// </summary>
    public class ImportLog : MessageLog
    {
        public void Warn(string message)
        {
            WriteWarning(message);
        }
    }
}
