/*
 * Forwards each Trace message to subscribers of the Traced event, always flagged as a full line;
 * with no subscribers the message is dropped.
 */
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Diagnostics;

namespace GalriVan
{
	/// <summary>
	/// Passes trace messages on to its listeners.
	/// </summary>
	public class TraceNotifier
	{
		public event SQTraceWriter Traced;

		public virtual void Trace(string message)
		{
			RaiseTraced(message, true);
		}

		private void RaiseTraced(string text, bool newLine)
		{
			if (Traced != null)
				Traced(text, newLine);
		}

	}

}
