/*
 * Builds, as a workflow activity, two HTML mail bodies (Danish text) from a process name, a
 * receiver name, a success message and an optional HTML table. The constructor registers the
 * namespaces and assemblies that the Visual Basic expression text is resolved against, and it
 * hands the runtime GetImplementation as the body to build. That body is a TryCatch with three
 * Assign steps, and both outputs are filled on every successful run. When
 * CompilationFlags.EnableCurrentDirectoryWrapper is true, the process working directory is saved,
 * switched for the duration of the run, and put back in both the Catch and the Finally.
 */
using System;
using System.Activities;
using System.Activities.Expressions;
using System.Activities.Statements;
using System.Activities.XamlIntegration;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.VisualBasic.Activities;

namespace MailbodyGeneratorLegacy
{
    /// <summary>
    /// The Browsable, Category, DisplayName and Description attributes only shape how a designer
    /// lists this activity; none of them is read by the workflow logic below.
    /// </summary>
    [Browsable(true)]
    [Category("MailbodyGeneratorLegacy")]
    [DisplayName("MailbodyGeneratorLegacy")]
    [Description("UPTF000000B4eyI8SGVscExpbms+a19fQmFja2luZ0ZpZWxkIjpudWxsLCI8SW5pdGlhbFRvb2x0aXA+a19fQmFja2luZ0ZpZWxkIjpudWxsLCI8VG9vbHRpcD5rX19CYWNraW5nRmllbGQiOm51bGwsIjxWZXJzaW9uPmtfX0JhY2tpbmdGaWVsZCI6MX0=")]
    public class MailbodyGeneratorLegacy : System.Activities.Activity
    {
        /// <summary>
        /// The table is optional: a null or empty value only drops the table and its leading line
        /// break from out_SuccessBody.
        /// </summary>
        [Category("Input")]
        public InArgument<string> in_HtmlTable { get; set; }

        [Category("Input")]
        public InArgument<string> in_SuccessMessage { get; set; }

        [Category("Input")]
        public InArgument<string> in_ReceiverName { get; set; }

        [Category("Input")]
        public InArgument<string> in_ProcessName { get; set; }

        /// <summary>
        /// Always assigned together with out_ExceptionBody, so a caller gets both bodies and
        /// chooses which one to send.
        /// </summary>
        [Category("Output")]
        public OutArgument<string> out_SuccessBody { get; set; }

        /// <summary>
        /// Holds fixed failure text that uses only in_ProcessName and in_ReceiverName;
        /// in_SuccessMessage and in_HtmlTable never reach it.
        /// </summary>
        [Category("Output")]
        public OutArgument<string> out_ExceptionBody { get; set; }

        /// <summary>
        /// Sets up expression context and the implementation delegate; no activity tree is built
        /// here.
        /// </summary>
        public MailbodyGeneratorLegacy()
        {
            // Expression strings such as System.IO.Path.Combine are resolved against these
            // imports, so removing an entry can break an expression that relies on it.
            TextExpression.SetNamespacesForImplementation(this, new List<string>
            {
                "System.Activities",
                "System.Activities.Statements",
                "System.Activities.Expressions",
                "System.Activities.Validation",
                "System.Activities.XamlIntegration",
                "Microsoft.VisualBasic",
                "Microsoft.VisualBasic.Activities",
                "System",
                "System.Collections",
                "System.Collections.Generic",
                "System.Data",
                "System.Diagnostics",
                "System.Drawing",
                "System.IO",
                "System.Linq",
                "System.Net.Mail",
                "System.Xml",
                "System.Xml.Linq",
                "UiPath.Core",
                "UiPath.Core.Activities",
                "System.Windows.Markup",
                "System.Collections.ObjectModel",
                "System.Runtime.InteropServices",
                "System.Reflection",
                "System.Activities.DynamicUpdate"
            });
            // These assemblies must be loadable for the expression text to bind.
            TextExpression.SetReferencesForImplementation(this, new List<AssemblyReference>
            {
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Activities") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("Microsoft.VisualBasic") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("mscorlib") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Data") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Drawing") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Core") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Xml") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Xml.Linq") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("PresentationFramework") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("WindowsBase") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("PresentationCore") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Xaml") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("UiPath.System.Activities") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("UiPath.UiAutomation.Activities") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("UiPath.Studio.Constants") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Memory") },
                new AssemblyReference { AssemblyName = new System.Reflection.AssemblyName("System.Reflection.Metadata") }
            });
            // Assigns a delegate, not a tree: the runtime calls GetImplementation later, after the
            // dictionary on the following line exists, so the Init calls inside it have somewhere
            // to record.
            this.Implementation = GetImplementation;
            // Expression evaluation is routed through the
            // Namespace_3aa3.MailbodyGeneratorLegacy_Expressions instance, which is handed this
            // activity.
            CompiledExpressionInvoker.SetCompiledExpressionRootForImplementation(this, new Namespace_3aa3.MailbodyGeneratorLegacy_Expressions(this));
            // Starts empty and is filled only by Init while GetImplementation runs.
            this.IdRefDictionary = new global::System.Collections.Generic.Dictionary<object, string>();
            }

        /// <summary>
        /// Returns an outer Sequence that owns the saved-directory variable and contains a
        /// TryCatch. The Try runs the optional directory switch and then Sequence_1 with its three
        /// Assigns. The Catch restores the directory and rethrows, and the Finally restores it
        /// again, so the saved value is written back whichever path ends the run.
        /// </summary>
        private System.Activities.Activity GetImplementation()
        {
            // Declared on the outer Sequence rather than inside the Try so that the Catch handler
            // and the Finally, which refer to it by the name below, can still see it.
            var __currentDirectory__ = new global::System.Activities.Variable<string>
            {
                // Expressions elsewhere refer to this variable by this exact name text, so
                // renaming it here alone would leave those references unresolved.
                Name = @"____currentDirectory____",
                Modifiers = global::System.Activities.VariableModifiers.None
            };

            // Catches any Exception, puts back the saved working directory when the flag is on,
            // and then rethrows, so the caller still sees the original failure.
            var Catch_1 = new Catch<global::System.Exception>
            {
                Action = new ActivityAction<global::System.Exception>
			{
				DisplayName = @"ActivityAction`1",
				Handler = new Sequence
				{
					Activities = 
					{
						new If
						{
							// The same flag is tested in the Try, here and in the Finally, so a
							// save and its restores always come as a pair.
							Condition = new InArgument<global::System.Boolean>((global::System.Activities.Activity<global::System.Boolean>) new VisualBasicValue<global::System.Boolean>("__MailbodyGeneratorLegacy.MailbodyGeneratorLegacy__.CompilationFlags.EnableCurrentDirectoryWrapper" ) {  } ) ,
							Then = new Sequence
							{
								Activities = 
								{
									new Assign
									{
										// Restores the working directory from the variable that
										// the Try filled before switching it.
										To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VisualBasicReference<String> { ExpressionText = @"System.Environment.CurrentDirectory", Result = null, DisplayName = @"VisualBasicReference<String>" }, EvaluationOrder = -1 } ,
										Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>("____currentDirectory____" ) {  } ) ,
										DisplayName = @"Assign"
									}
								}
								,
								DisplayName = @"Sequence"
							}
							,
							DisplayName = @"If"
						}
						,
						new Rethrow
						{
							DisplayName = @"Rethrow"
						}
					}
					,
					DisplayName = @"Sequence"
				}
			}
			};
			// Control runs through Try, then the Catch only on an exception, then the Finally in
			// every case.
			var tryCatch = new TryCatch
				{
					Catches = 
					{
						Catch_1
					}
					,
					Try = new Sequence
					{
						Activities = 
						{
							new If
							{
								// When the flag is true, the two Assigns below must run in this
								// order: the current directory is captured first, then
								// overwritten.
								Condition = new InArgument<global::System.Boolean>((global::System.Activities.Activity<global::System.Boolean>) new VisualBasicValue<global::System.Boolean>("__MailbodyGeneratorLegacy.MailbodyGeneratorLegacy__.CompilationFlags.EnableCurrentDirectoryWrapper" ) {  } ) ,
								Then = new Sequence
								{
									Activities = 
									{
										new Assign
										{
											// Saving the current directory before it changes is
											// what lets the Catch and the Finally put it back.
											To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VariableReference<String> { Variable = __currentDirectory__, Result = null, DisplayName = @"VariableReference<String>" }, EvaluationOrder = -1 } ,
											Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>(@"System.Environment.CurrentDirectory" ) {  } ) ,
											DisplayName = @"Assign"
										}
										,
										new Assign
										{
											To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VisualBasicReference<String> { ExpressionText = @"System.Environment.CurrentDirectory", Result = null, DisplayName = @"VisualBasicReference<String>" }, EvaluationOrder = -1 } ,
											Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>(@"System.IO.Path.Combine(new System.IO.FileInfo(System.Type.GetType(""MailbodyGeneratorLegacy.MailbodyGeneratorLegacy, MailbodyGeneratorLegacy"").Assembly.Location).Directory.FullName, """".Replace(""\""C, System.IO.Path.DirectorySeparatorChar))" ) {  } ) ,
											DisplayName = @"Assign"
										}
									}
									,
									DisplayName = @"Sequence"
								}
								,
								DisplayName = @"If"
							}
							,
							(global::System.Activities.Statements.Sequence)Init(new Sequence
							{
								Variables = 
								{
									new global::System.Activities.Variable<global::System.String>
									{
										// Local to Sequence_1, so it exists only while the three
										// Assigns run. Assign_1 sets it to "" for a null or empty
										// in_HtmlTable, otherwise to "<br>" + in_HtmlTable; for
										// example "<table>…</table>" becomes
										// "<br><table>…</table>". Assign_2 then places it between
										// in_SuccessMessage + "<br>" and the "<br>Venlig hilsen"
										// closing, so an empty table still leaves a single break
										// there.
										Name = @"HtmlTable",
										Modifiers = global::System.Activities.VariableModifiers.None
									}
								}
								,
								Activities = 
								{
									(global::System.Activities.Statements.Assign)Init(new Assign
									{
										To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VisualBasicReference<String> { ExpressionText = @"HtmlTable", Result = null, DisplayName = @"VisualBasicReference<String>" }, EvaluationOrder = -1 } ,
										Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>(@"if(string.IsNullOrEmpty(in_HtmlTable),"""",""<br>"" + in_HtmlTable)" ) {  } ) ,
										DisplayName = @"Assign"
									}, "Assign_1")
									,
									(global::System.Activities.Statements.Assign)Init(new Assign
									{
										To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VisualBasicReference<String> { ExpressionText = @"out_SuccessBody", Result = null, DisplayName = @"VisualBasicReference<String>" }, EvaluationOrder = -1 } ,
										Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>(@"""Vedrørende "" + in_ProcessName + ""<br><br>Kære "" + in_ReceiverName + ""<br><br>"" + in_SuccessMessage + ""<br>"" + HtmlTable +  ""<br>Venlig hilsen<br>TALDAVIO<br><br><font size='2' color='black'><strong>*Denne e-mail er autogenereret og kan ikke besvares. Oplever du fejl, eller har du spørgsmål til produktet, kan TALDAVIO support & DevOps team kontaktes på mail: Support@TALDAVIO.example</strong></font>""" ) {  } ) ,
										DisplayName = @"Assign"
									}, "Assign_2")
									,
									(global::System.Activities.Statements.Assign)Init(new Assign
									{
										To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VisualBasicReference<String> { ExpressionText = @"out_ExceptionBody", Result = null, DisplayName = @"VisualBasicReference<String>" }, EvaluationOrder = -1 } ,
										Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>(@"""Vedrørende "" + in_ProcessName + ""<br><br>Kære "" + in_ReceiverName + ""<br><br>Processen er fejlet med en ukendt fejl.<br><br>TALDAVIO's supportteam er underrettet, og kigger på fejlen hurtigst muligt.<br><br>Venlig hilsen<br>TALDAVIO<br><br><font size='2' color='black'><strong>*Denne e-mail er autogenereret og kan ikke besvares. Oplever du fejl, eller har du spørgsmål til produktet, kan TALDAVIO support & DevOps team kontaktes på mail: Support@TALDAVIO.example</strong></font>""" ) {  } ) ,
										DisplayName = @"Assign"
									}, "Assign_3")
								}
								,
								DisplayName = @"Sequence"
							}, "Sequence_1")
						}
						,
						DisplayName = @"Sequence"
					}
					,
					Finally = new If
					{
						Condition = new InArgument<global::System.Boolean>((global::System.Activities.Activity<global::System.Boolean>) new VisualBasicValue<global::System.Boolean>("__MailbodyGeneratorLegacy.MailbodyGeneratorLegacy__.CompilationFlags.EnableCurrentDirectoryWrapper" ) {  } ) ,
						Then = new Sequence
						{
							Activities = 
							{
								new Assign
								{
									To = new OutArgument<String> { Expression = (global::System.Activities.Activity<global::System.Activities.Location<String>>) new VisualBasicReference<String> { ExpressionText = @"System.Environment.CurrentDirectory", Result = null, DisplayName = @"VisualBasicReference<String>" }, EvaluationOrder = -1 } ,
									Value = new InArgument<global::System.String>((global::System.Activities.Activity<global::System.String>) new VisualBasicValue<global::System.String>("____currentDirectory____" ) {  } ) ,
									DisplayName = @"Assign"
								}
							}
							,
							DisplayName = @"Sequence"
						}
						,
						DisplayName = @"If"
					}
					,
					DisplayName = @"TryCatch"
				};
			// Wrapping the TryCatch in this Sequence is what gives __currentDirectory__ a scope
			// covering the Try, the Catch and the Finally.
			var final = new Sequence
				{
					Variables = 
					{
						__currentDirectory__
					}
					,
					Activities = 
					{
						tryCatch
					}
					,
					DisplayName = @"Sequence"
				};

            // A new tree is built on each call, so every Init call in it records new node objects.
            return final;
        }

      /// <summary>
      /// Maps each node passed through Init to its id text ("Assign_1", "Sequence_1" and so on),
      /// with the node object itself as the key.
      /// </summary>
      internal Dictionary<object, string> IdRefDictionary
      {
        get; set;
      }

      /// <summary>
      /// Records node under idRef and returns the same object, so a node can be registered inline
      /// inside an initializer; callers cast the result back to its real type.
      /// </summary>
      object Init(object node, string idRef)
      {
         // Dictionary.Add throws ArgumentException if the same node object is registered twice, so
         // each node may pass through Init only once.
         this.IdRefDictionary.Add(node, idRef);
         return node;
      }

    }
}
