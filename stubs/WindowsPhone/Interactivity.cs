// Stand-in for System.Windows.Interactivity (Interaction.Triggers, EventTrigger) and MVVM Light's EventToCommand,
// as the app's XAML uses them: a trigger on an element runs its actions when the element's .NET event is raised.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly ConditionalWeakTable<DependencyObject, TriggerCollection> Triggers = new ConditionalWeakTable<DependencyObject, TriggerCollection>();

        public static TriggerCollection GetTriggers(DependencyObject obj) { return Triggers.GetValue(obj, o => new TriggerCollection(o)); }
    }

    /// <summary>A trigger added here is attached to the owner element.</summary>
    public class TriggerCollection : Collection<TriggerBase>
    {
        private readonly DependencyObject _owner;
        public TriggerCollection(DependencyObject owner) { _owner = owner; }
        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            item.Attach(_owner);
        }
    }

    public abstract class TriggerBase : DependencyObject
    {
        private readonly Collection<TriggerAction> _actions = new Collection<TriggerAction>();
        public Collection<TriggerAction> Actions { get { return _actions; } }
        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>Stand-in: the actions sit on the element (their bindings read its DataContext and names).</summary>
        public virtual void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            foreach (var action in _actions) action.Parent = obj as FrameworkElement;
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in _actions.ToList()) action.Invoke(parameter);
        }
    }

    public class EventTrigger : TriggerBase
    {
        public string EventName { get; set; }

        /// <summary>Subscribes to the element's event of that name, whatever its delegate type.</summary>
        public override void Attach(DependencyObject obj)
        {
            base.Attach(obj);
            var evt = obj.GetType().GetEvent(EventName ?? "Loaded");
            if (evt == null) throw new InvalidOperationException("EventTrigger: " + obj.GetType().FullName + " has no event '" + EventName + "'");
            var parameters = evt.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Action<object> fire = InvokeActions;
            Expression args = parameters.Length > 1 ? (Expression)Expression.Convert(parameters[1], typeof(object)) : Expression.Constant(null);
            var handler = Expression.Lambda(evt.EventHandlerType, Expression.Invoke(Expression.Constant(fire), args), parameters).Compile();
            evt.AddEventHandler(obj, handler);
        }
    }

    /// <summary>Stand-in: an element (not drawn), so its bindings are read against the element it sits on.</summary>
    public abstract class TriggerAction : FrameworkElement
    {
        protected internal abstract void Invoke(object parameter);
    }
}

namespace GalaSoft.MvvmLight.Command
{
    public class EventToCommand : System.Windows.Interactivity.TriggerAction
    {
        public ICommand Command { get { return Get<ICommand>(); } set { Set(value); } }
        public object CommandParameter { get { return Get<object>(); } set { Set(value); } }
        public bool PassEventArgsToCommand { get { return Get(false); } set { Set(value); } }

        /// <summary>Runs the command with CommandParameter, or with the event's arguments when asked and no parameter is given.</summary>
        protected internal override void Invoke(object parameter)
        {
            var command = Command;
            object value = PassEventArgsToCommand && !HasLocalValue("CommandParameter") ? parameter : CommandParameter;
            if (command != null && command.CanExecute(value)) command.Execute(value);
        }
    }
}
