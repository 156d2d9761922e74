/*
 * Runs the activity through the stub runtime with fixed process, receiver and message values. It
 * checks each body exactly, with and without a table, and checks that the caller's current
 * directory survives a run.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MailbodyGeneratorLegacy.Tests
{
    public class MailbodyGeneratorLegacyTests
    {
        /// <summary>
        /// Both bodies begin with this text for the inputs that Run passes.
        /// </summary>
        private const string Greeting = "Vedrørende Fakturaflow<br><br>Kære Bogholderiet<br><br>";

        private const string Footer = "<br>Venlig hilsen<br>TALDAVIO<br><br><font size='2' color='black'><strong>*Denne e-mail er autogenereret og kan ikke besvares. Oplever du fejl, eller har du spørgsmål til produktet, kan TALDAVIO support & DevOps team kontaktes på mail: Support@TALDAVIO.example</strong></font>";

        private static IDictionary<string, object> Run(string htmlTable)
        {
            return WorkflowInvoker.Invoke(new MailbodyGeneratorLegacy(), new Dictionary<string, object>
            {
                { "in_ProcessName", "Fakturaflow" },
                { "in_ReceiverName", "Bogholderiet" },
                { "in_SuccessMessage", "Alle fakturaer er bogført." },
                { "in_HtmlTable", htmlTable }
            });
        }

        [Fact]
        public void SuccessBodyHoldsProcessReceiverMessageAndTable()
        {
            // The table arrives as <br><table></table> after the message's own <br>, giving two
            // breaks before it.
            Assert.Equal(Greeting + "Alle fakturaer er bogført.<br><br><table></table>" + Footer, Run("<table></table>")["out_SuccessBody"]);
        }

        [Fact]
        public void SuccessBodyLeavesOutAnEmptyTable()
        {
            // An empty table adds nothing, so only the message's <br> and Footer's leading <br>
            // follow the message.
            Assert.Equal(Greeting + "Alle fakturaer er bogført.<br>" + Footer, Run("")["out_SuccessBody"]);
        }

        [Fact]
        public void ExceptionBodyHoldsProcessAndReceiver()
        {
            Assert.Equal(Greeting + "Processen er fejlet med en ukendt fejl.<br><br>TALDAVIO's supportteam er underrettet, og kigger på fejlen hurtigst muligt.<br>" + Footer, Run("<table></table>")["out_ExceptionBody"]);
        }

        [Fact]
        public void CallersCurrentDirectoryIsRestoredAfterARun()
        {
            var original = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = Path.GetTempPath();
                // The directory is read back rather than taken from GetTempPath, because the
                // stored form can differ, for example by lacking a trailing separator.
                var caller = Environment.CurrentDirectory;
                Run("<table></table>");
                Assert.Equal(caller, Environment.CurrentDirectory);
            }
            finally
            {
                // This restores the process-wide directory even when the assertion fails, so later
                // tests are not affected.
                Environment.CurrentDirectory = original;
            }
        }
    }
}
