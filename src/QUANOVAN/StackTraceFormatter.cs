using System.Diagnostics;
using System.Linq;
using System.Text;

namespace QUANOVAN
{
    /// <summary>
    /// Text of a stack trace for crash reports: one "   at Type.Method(ParamType name)" line per
    /// frame, with " in file:line N" when the frame has source information.
    /// </summary>
    public static class StackTraceFormatter
    {
        /// <summary>
        /// Frames before skipFrames are left out.
        /// </summary>
        public static string Format(StackTrace trace, int skipFrames)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = skipFrames; i < trace.FrameCount; i++)
            {
                StackFrame frame = trace.GetFrame(i);
                var method = frame.GetMethod();
                if (method == null) continue;
                string type = method.DeclaringType == null ? "" : method.DeclaringType.FullName + ".";
                string args = string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name));
                sb.Append("   at ").Append(type).Append(method.Name).Append('(').Append(args).Append(')');
                if (!string.IsNullOrEmpty(frame.GetFileName()))
                {
                    sb.Append(" in ").Append(frame.GetFileName()).Append(":line ").Append(frame.GetFileLineNumber());
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
