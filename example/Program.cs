/*
 * Feeds the four command-line arguments by position into the activity and prints its two outputs.
 */
using System;
using System.Activities;
using System.Collections.Generic;

// Does the calling workflow's part: runs the activity with the four inputs from the command line and prints both mail bodies.
public static class Program
{
    public static void Main(string[] args)
    {
        // With fewer than four arguments, indexing args throws IndexOutOfRangeException before the
        // activity runs.
        var outputs = WorkflowInvoker.Invoke(new MailbodyGeneratorLegacy.MailbodyGeneratorLegacy(), new Dictionary<string, object>
        {
            { "in_ProcessName", args[0] },
            { "in_ReceiverName", args[1] },
            { "in_SuccessMessage", args[2] },
            { "in_HtmlTable", args[3] }
        });
        Console.WriteLine("out_SuccessBody: " + outputs["out_SuccessBody"]);
        Console.WriteLine("out_ExceptionBody: " + outputs["out_ExceptionBody"]);
    }
}
