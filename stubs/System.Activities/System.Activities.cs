// Stand-in for the workflow runtime, System.Activities of .NET Framework, which has no build for this platform.
// It holds only the types and members that MailbodyGeneratorLegacy calls and really runs the activity tree that an
// Implementation returns. Text expressions are evaluated by the compiled expression root set for the running
// activity; there is no Visual Basic interpreter.
using System.Activities.XamlIntegration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Activities
{
    public abstract class Activity
    {
        internal ICompiledExpressionRoot CompiledExpressionRoot;

        public string DisplayName { get; set; }

        protected Func<Activity> Implementation { get; set; }

        internal virtual void Execute(ActivityContext context)
        {
            // This builds a new child tree from Implementation on every run, while
            // System.Activities calls Implementation once when it caches the activity's metadata
            // and then reuses that tree.
            this.Implementation().Execute(context);
        }
    }

    public abstract class Activity<T> : Activity
    {
        public OutArgument<T> Result { get; set; }

        internal abstract T Evaluate(ActivityContext context);
    }

    public abstract class InArgument
    {
        internal abstract object Get(ActivityContext context);
    }

    public class InArgument<T> : InArgument
    {
        private readonly Activity<T> expression;

        public InArgument(Activity<T> expression)
        {
            this.expression = expression;
        }

        internal override object Get(ActivityContext context)
        {
            return this.expression.Evaluate(context);
        }
    }

    public abstract class OutArgument
    {
        /// <summary>
        /// This is stored but never read here, whereas in System.Activities it orders the
        /// evaluation of an activity's arguments.
        /// </summary>
        public int EvaluationOrder { get; set; }

        internal abstract void Set(ActivityContext context, object value);
    }

    public class OutArgument<T> : OutArgument
    {
        public Activity<Location<T>> Expression { get; set; }

        internal override void Set(ActivityContext context, object value)
        {
            this.Expression.Evaluate(context).Value = (T)value;
        }
    }

    public class Location<T>
    {
        public virtual T Value { get; set; }
    }

    public abstract class LocationReference
    {
        public string Name { get; set; }
    }

    public enum VariableModifiers
    {
        /// <summary>
        /// Only None exists here, while System.Activities also has ReadOnly and Mapped, and this
        /// stub never acts on Modifiers.
        /// </summary>
        None = 0
    }

    public abstract class Variable : LocationReference
    {
        public VariableModifiers Modifiers { get; set; }

        internal abstract object CreateLocation();

        internal abstract object Get(ActivityContext context);

        internal abstract void Set(ActivityContext context, object value);
    }

    public sealed class Variable<T> : Variable
    {
        internal override object CreateLocation()
        {
            return new Location<T>();
        }

        internal override object Get(ActivityContext context)
        {
            return context.GetValue<T>(this);
        }

        internal override void Set(ActivityContext context, object value)
        {
            context.GetLocation<T>(this).Value = (T)value;
        }
    }

    public sealed class ActivityAction<T>
    {
        public string DisplayName { get; set; }

        public Activity Handler { get; set; }
    }

    public class ActivityContext
    {
        internal ActivityContext(ICompiledExpressionRoot compiledExpressionRoot, Exception exception, IDictionary<LocationReference, object> locations, IEnumerable<Variable> variables)
        {
            this.CompiledExpressionRoot = compiledExpressionRoot;
            this.Exception = exception;
            this.Locations = new Dictionary<LocationReference, object>(locations);
            foreach (var variable in variables)
            {
                this.Locations[variable] = variable.CreateLocation();
            }
        }

        internal ICompiledExpressionRoot CompiledExpressionRoot { get; }

        internal Exception Exception { get; }

        internal Dictionary<LocationReference, object> Locations { get; }

        public T GetValue<T>(LocationReference locationReference)
        {
            return this.GetLocation<T>(locationReference).Value;
        }

        public Location<T> GetLocation<T>(LocationReference locationReference)
        {
            return (Location<T>)this.Locations[locationReference];
        }

        internal object InvokeExpression(string expressionText, bool isReference)
        {
            var references = this.Locations.Keys.ToList<LocationReference>();
            int expressionId;
            if (this.CompiledExpressionRoot == null || !this.CompiledExpressionRoot.CanExecuteExpression(expressionText, isReference, references, out expressionId))
            {
                throw new NotSupportedException("No compiled expression root can execute the expression: " + expressionText);
            }
            return this.CompiledExpressionRoot.InvokeExpression(expressionId, references, this);
        }
    }

    public static class WorkflowInvoker
    {
        public static IDictionary<string, object> Invoke(Activity workflow, IDictionary<string, object> inputs)
        {
            var inArguments = new List<Variable>();
            var outArguments = new List<Variable>();
            foreach (var property in workflow.GetType().GetProperties())
            {
                var type = property.PropertyType.IsGenericType ? property.PropertyType.GetGenericTypeDefinition() : null;
                if (type == typeof(InArgument<>) || type == typeof(OutArgument<>))
                {
                    var argument = (Variable)Activator.CreateInstance(typeof(Variable<>).MakeGenericType(property.PropertyType.GetGenericArguments()));
                    argument.Name = property.Name;
                    (type == typeof(InArgument<>) ? inArguments : outArguments).Add(argument);
                }
            }
            var context = new ActivityContext(workflow.CompiledExpressionRoot, null, new Dictionary<LocationReference, object>(), inArguments.Concat(outArguments));
            foreach (var argument in inArguments)
            {
                object value;
                // An input whose name matches no In argument is silently ignored here, whereas the
                // WorkflowInvoker of System.Activities rejects it with an ArgumentException.
                if (inputs.TryGetValue(argument.Name, out value))
                {
                    argument.Set(context, value);
                }
            }
            workflow.Execute(context);
            return outArguments.ToDictionary(argument => argument.Name, argument => argument.Get(context));
        }
    }
}

namespace System.Activities.Statements
{
    public sealed class Sequence : Activity
    {
        public Collection<Variable> Variables { get; } = new Collection<Variable>();

        public Collection<Activity> Activities { get; } = new Collection<Activity>();

        internal override void Execute(ActivityContext context)
        {
            var scope = new ActivityContext(context.CompiledExpressionRoot, context.Exception, context.Locations, this.Variables);
            foreach (var activity in this.Activities)
            {
                activity.Execute(scope);
            }
        }
    }

    public sealed class If : Activity
    {
        public InArgument<bool> Condition { get; set; }

        public Activity Then { get; set; }

        internal override void Execute(ActivityContext context)
        {
            if ((bool)this.Condition.Get(context) && this.Then != null)
            {
                this.Then.Execute(context);
            }
        }
    }

    public sealed class Assign : Activity
    {
        public OutArgument To { get; set; }

        public InArgument Value { get; set; }

        internal override void Execute(ActivityContext context)
        {
            this.To.Set(context, this.Value.Get(context));
        }
    }

    public abstract class Catch
    {
        internal abstract Type ExceptionType { get; }

        internal abstract Activity Handler { get; }
    }

    public sealed class Catch<TException> : Catch where TException : Exception
    {
        public ActivityAction<TException> Action { get; set; }

        internal override Type ExceptionType
        {
            get { return typeof(TException); }
        }

        internal override Activity Handler
        {
            get { return this.Action == null ? null : this.Action.Handler; }
        }
    }

    public sealed class TryCatch : Activity
    {
        public Activity Try { get; set; }

        public Collection<Catch> Catches { get; } = new Collection<Catch>();

        public Activity Finally { get; set; }

        internal override void Execute(ActivityContext context)
        {
            try
            {
                if (this.Try != null)
                {
                    this.Try.Execute(context);
                }
            }
            catch (Exception exception)
            {
                var match = this.Catches.FirstOrDefault(handler => handler.ExceptionType.IsInstanceOfType(exception));
                if (match == null)
                {
                    throw;
                }
                if (match.Handler != null)
                {
                    match.Handler.Execute(new ActivityContext(context.CompiledExpressionRoot, exception, context.Locations, new Variable[0]));
                }
            }
            finally
            {
                if (this.Finally != null)
                {
                    this.Finally.Execute(context);
                }
            }
        }
    }

    public sealed class Rethrow : Activity
    {
        internal override void Execute(ActivityContext context)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(context.Exception);
        }
    }
}

namespace System.Activities.Expressions
{
    public sealed class VariableReference<T> : Activity<Location<T>>
    {
        public Variable Variable { get; set; }

        internal override Location<T> Evaluate(ActivityContext context)
        {
            return context.GetLocation<T>(this.Variable);
        }
    }

    public class AssemblyReference
    {
        public System.Reflection.AssemblyName AssemblyName { get; set; }
    }

    // Namespaces and references serve only to compile Visual Basic texts, which this stand-in never does.
    public static class TextExpression
    {
        public static void SetNamespacesForImplementation(object target, IList<string> namespaceNames)
        {
        }

        public static void SetReferencesForImplementation(object target, IList<AssemblyReference> references)
        {
        }
    }

    public static class CompiledExpressionInvoker
    {
        public static void SetCompiledExpressionRootForImplementation(object target, ICompiledExpressionRoot compiledExpressionRoot)
        {
            ((Activity)target).CompiledExpressionRoot = compiledExpressionRoot;
        }
    }
}

namespace System.Activities.XamlIntegration
{
    public interface ICompiledExpressionRoot
    {
        bool CanExecuteExpression(string expressionText, bool isReference, IList<LocationReference> locations, out int expressionId);

        object InvokeExpression(int expressionId, IList<LocationReference> locations, ActivityContext activityContext);
    }
}

namespace Microsoft.VisualBasic.Activities
{
    using System.Activities;

    public sealed class VisualBasicValue<TResult> : Activity<TResult>
    {
        public VisualBasicValue(string expressionText)
        {
            this.ExpressionText = expressionText;
        }

        public string ExpressionText { get; }

        internal override TResult Evaluate(ActivityContext context)
        {
            return (TResult)context.InvokeExpression(this.ExpressionText, false);
        }
    }

    public sealed class VisualBasicReference<TResult> : Activity<Location<TResult>>
    {
        public string ExpressionText { get; set; }

        internal override Location<TResult> Evaluate(ActivityContext context)
        {
            return (Location<TResult>)context.InvokeExpression(this.ExpressionText, true);
        }
    }
}
