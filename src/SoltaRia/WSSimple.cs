/*
 * Carries a single command string, set through the constructor or the Cmd property.
 */
using System.Reflection;

namespace SoltaRia
{
    [Obfuscation(Exclude = true)]
    public class WSSimple
    {
        public WSSimple()
        {
        }

        public WSSimple(string cmd)
        {
            Cmd = cmd;
        }

        public string Cmd { get; set; }
    }
}
