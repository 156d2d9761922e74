/*
 * Evaluates the text expressions of the MailbodyGeneratorLegacy activity. The runtime first calls
 * CanExecuteExpression to turn a text into an id, then calls InvokeExpression with that id and the
 * locations in scope. Value texts get ids 0 to 6 from their place in ValueExpressions, and
 * reference texts get ids 7 to 10, after them. Ids 0 to 3 and 7 serve the current-directory
 * handling, and 4 to 6 build the table fragment and both bodies. Ids 8 to 10 return the locations
 * the activity assigns.
 */
using System.Activities;
using System.Activities.XamlIntegration;
using System.Collections.Generic;
using System.Linq;

namespace Namespace_3aa3
{
    // The compiled expression root of MailbodyGeneratorLegacy: each Visual Basic text of the activity, compiled to C#.
    public class MailbodyGeneratorLegacy_Expressions : ICompiledExpressionRoot
    {
        /// <summary>
        /// This is the shared tail of both bodies. It starts with &lt;br&gt;, so the text before it
        /// needs no closing break of its own.
        /// </summary>
        private const string Footer = "<br>Venlig hilsen<br>TALDAVIO<br><br><font size='2' color='black'><strong>*Denne e-mail er autogenereret og kan ikke besvares. Oplever du fejl, eller har du spørgsmål til produktet, kan TALDAVIO support & DevOps team kontaktes på mail: Support@TALDAVIO.example</strong></font>";

        /// <summary>
        /// Each entry must equal, character for character, the Visual Basic text the activity
        /// passes in, because matching is by exact string. An entry's index is its case number in
        /// InvokeExpression.
        /// </summary>
        private static readonly string[] ValueExpressions =
        {
            "__MailbodyGeneratorLegacy.MailbodyGeneratorLegacy__.CompilationFlags.EnableCurrentDirectoryWrapper",
            "____currentDirectory____",
            @"System.Environment.CurrentDirectory",
            @"System.IO.Path.Combine(new System.IO.FileInfo(System.Type.GetType(""MailbodyGeneratorLegacy.MailbodyGeneratorLegacy, MailbodyGeneratorLegacy"").Assembly.Location).Directory.FullName, """".Replace(""\""C, System.IO.Path.DirectorySeparatorChar))",
            @"if(string.IsNullOrEmpty(in_HtmlTable),"""",""<br>"" + in_HtmlTable)",
            @"""Vedrørende "" + in_ProcessName + ""<br><br>Kære "" + in_ReceiverName + ""<br><br>"" + in_SuccessMessage + ""<br>"" + HtmlTable +  ""<br>Venlig hilsen<br>TALDAVIO<br><br><font size='2' color='black'><strong>*Denne e-mail er autogenereret og kan ikke besvares. Oplever du fejl, eller har du spørgsmål til produktet, kan TALDAVIO support & DevOps team kontaktes på mail: Support@TALDAVIO.example</strong></font>""",
            @"""Vedrørende "" + in_ProcessName + ""<br><br>Kære "" + in_ReceiverName + ""<br><br>Processen er fejlet med en ukendt fejl.<br><br>TALDAVIO's supportteam er underrettet, og kigger på fejlen hurtigst muligt.<br><br>Venlig hilsen<br>TALDAVIO<br><br><font size='2' color='black'><strong>*Denne e-mail er autogenereret og kan ikke besvares. Oplever du fejl, eller har du spørgsmål til produktet, kan TALDAVIO support & DevOps team kontaktes på mail: Support@TALDAVIO.example</strong></font>"""
        };

        /// <summary>
        /// Index i here becomes id 7 + i, so HtmlTable is id 8.
        /// </summary>
        private static readonly string[] ReferenceExpressions =
        {
            @"System.Environment.CurrentDirectory",
            @"HtmlTable",
            @"out_SuccessBody",
            @"out_ExceptionBody"
        };

        public MailbodyGeneratorLegacy_Expressions(Activity rootActivity)
        {
        }

        /// <summary>
        /// When the text is not found, IndexOf gives -1 and the method returns false. The id it
        /// sets then (-1, or 6 for a reference) must not be used.
        /// </summary>
        public bool CanExecuteExpression(string expressionText, bool isReference, IList<LocationReference> locations, out int expressionId)
        {
            var index = System.Array.IndexOf(isReference ? ReferenceExpressions : ValueExpressions, expressionText);
            expressionId = isReference ? ValueExpressions.Length + index : index;
            return index >= 0;
        }

        public object InvokeExpression(int expressionId, IList<LocationReference> locations, ActivityContext activityContext)
        {
            // When several locations share a name, the last one in the list is used. If none
            // matches, Last throws InvalidOperationException.
            System.Func<string, LocationReference> reference = name => locations.Last(location => location.Name == name);
            System.Func<string, string> value = name => activityContext.GetValue<string>(reference(name));
            switch (expressionId)
            {
                case 0:
                    return __MailbodyGeneratorLegacy.MailbodyGeneratorLegacy__.CompilationFlags.EnableCurrentDirectoryWrapper;
                case 1:
                    return value("____currentDirectory____");
                case 2:
                    return System.Environment.CurrentDirectory;
                case 3:
                    return System.IO.Path.Combine(new System.IO.FileInfo(System.Type.GetType("MailbodyGeneratorLegacy.MailbodyGeneratorLegacy, MailbodyGeneratorLegacy").Assembly.Location).Directory.FullName, "".Replace('\\', System.IO.Path.DirectorySeparatorChar));
                case 4:
                    // Example: "<table></table>" gives "<br><table></table>", while null or ""
                    // gives "", so no stray break appears.
                    return string.IsNullOrEmpty(value("in_HtmlTable")) ? "" : "<br>" + value("in_HtmlTable");
                case 5:
                    // This reads the HtmlTable variable filled by case 4, not in_HtmlTable, so the
                    // table shows only once the activity has assigned it. With the table above,
                    // the message is followed by <br><br><table></table> and then by Footer's
                    // leading <br>.
                    return "Vedrørende " + value("in_ProcessName") + "<br><br>Kære " + value("in_ReceiverName") + "<br><br>" + value("in_SuccessMessage") + "<br>" + value("HtmlTable") + Footer;
                case 6:
                    return "Vedrørende " + value("in_ProcessName") + "<br><br>Kære " + value("in_ReceiverName") + "<br><br>Processen er fejlet med en ukendt fejl.<br><br>TALDAVIO's supportteam er underrettet, og kigger på fejlen hurtigst muligt.<br>" + Footer;
                case 7:
                    // The CurrentDirectory reference returns a location bound to the process-wide
                    // current directory. Assigning to it therefore moves the directory for every
                    // thread, not just for this workflow.
                    return new CurrentDirectoryLocation();
                default:
                    return activityContext.GetLocation<string>(reference(ReferenceExpressions[expressionId - ValueExpressions.Length]));
            }
        }

        private sealed class CurrentDirectoryLocation : Location<string>
        {
            public override string Value
            {
                get { return System.Environment.CurrentDirectory; }
                set { System.Environment.CurrentDirectory = value; }
            }
        }
    }
}
