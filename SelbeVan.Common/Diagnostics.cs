using System;
using System.Linq;
using System.Text;

namespace SelbeVan.Common
{
    /// <summary>
    /// Stack-trace helpers that build a short caller chain.
    /// </summary>
    public class Diagnostics
    {
        /// <summary>
        /// Builds a chain with the outermost caller first, such as "Outer-&gt;Middle-&gt;Caller",
        /// stopping after four frames outside the caller's own type.
        /// </summary>
        public static void WriteMiniTrace(object caller, string message)
        {
            try
            {
                // throw an Exception in order to take a look at the stack trace:
                throw (new Exception());
            }
            catch (Exception)
            {
                // break the stack trace down into lines (the caught one holds this method alone, so take the whole stack):
                string[] stackTrace = new System.Diagnostics.StackTrace(true).ToString().Split('\n');
                int count = 0;

                // create a temporary StringBuilder for our mini trace:
                StringBuilder sb = new StringBuilder();

                // Entry 0 is this method, so entry 1 is the direct caller.
                sb.Append(GetMiniTraceMethodFromStackTraceLine(stackTrace[1]));

                // add every traced method to our internal StringBuilder:
                for (int i = 2; i < stackTrace.Length; i++)
                {
                    // The final split element, which follows the last newline, is not parsed.
                    if (i == stackTrace.Length - 1)
                        break;
                    string method = GetMiniTraceMethodFromStackTraceLine(stackTrace[i]);

                    // methods of the caller's own type are not counted (the line names the type, the method does not):
                    if (!stackTrace[i].Contains(caller.GetType().ToString() + "."))
                        count += 1;

                    // Inserting at the front puts the callers further up the stack first.
                    sb.Insert(0, string.Format("{0}->", method));

                    // we need not to record more than the last 4 methods:
                    if (count == 4)
                        break;
                }
            }
        }

        /// <summary>
        /// Extracts class and method information from a stack trace line
        /// </summary>
        /// <param name="line">stack trace line</param>
        /// <returns>class + method name</returns>
        private static string GetMiniTraceMethodFromStackTraceLine(string line)
        {
            // remove the word 'at':
            line = line.TrimStart(new char[] { }).Substring(3);

            // locate the opening bracket of the parameter list:
            int bracketIndex = line.LastIndexOf('(');

            // Returns the text between the last dot before '(' and the '('; "   at
            // Ns.Type.Run(Int32 x)" gives "Run".
            if (bracketIndex != -1)
            {
                // locate the rightmost dot IN the method name:
                int dotIndex = line.LastIndexOf('.', bracketIndex);

                // method name only:
                line.Substring(0, dotIndex - 1).LastIndexOf('.');

                if (dotIndex != -1)
                    return line.Substring(
                        dotIndex + 1, // +1 = skip '.'
                        bracketIndex - dotIndex - 1); // -1 = skip '.'
                else
                    return line.Substring(
                        0, // no '.': return name from beginning
                        bracketIndex); // up to the '('
            }
            else
                return "????"; // unable to determine method...
        }
    }
}
