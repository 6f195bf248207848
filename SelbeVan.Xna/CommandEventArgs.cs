using System;
using System.Collections.Generic;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Defines a command object which contains an event with the params of where the event is to be executed, the
    /// arguments that it should run with, and the name of the CommandDelegate.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// The name (which should always be unique in a UIControl) for this Command to be known as.
        /// </summary>
        public string Name;

        /// <summary>
        /// The command delegate that defines what should result when the command executes.
        /// </summary>
        public EventHandler<CommandEventArgs> CommandDelegate;

        /// <summary>
        /// Creates a new instance of the Command class.
        /// </summary>
        /// <param name="name">The user-friendly name (must be unique, should be camel-cased) of the method that is to
        /// be executed when the JIT compiler attacks.</param>
        /// <param name="del">The delegate/event to execute when the even is activated.</param>
        public Command(string name, EventHandler<CommandEventArgs> del)
        {
            // The constructor does not check that the name is unique.
            this.Name = name;
            this.CommandDelegate = del;
        }

        /// <summary>
        /// Executes the event stored by this command.
        /// </summary>
        /// <param name="source">The control that fired the event.</param>
        /// <param name="args">The args attached to the event..</param>
        public void Execute(object source, CommandEventArgs args)
        {
            // A command without a delegate does nothing when executed instead of throwing.
            if (this.CommandDelegate != null)
            {
                this.CommandDelegate(source, args);
            }
        }
    }

    /// <summary>
    /// Defines the arguments that will be passed to an object when a command executes.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of the CommandEventArgs class.
        /// </summary>
        /// <param name="target">The target that should have the command executed on it.</param>
        /// <param name="args">Any parameters to be passed to the command.</param>
        public CommandEventArgs(object target, string[] args)
        {
            this.Target = target;
            this.Params = new List<string>();
            // Copies the array into a new list, so later changes to the caller's array do not
            // reach Params. A null args array throws here.
            foreach (string param in args)
            {
                this.Params.Add(param);
            }
        }

        /// <summary>
        /// Gets a list of parameters to pass to the CommandDelegate.
        /// </summary>
        public List<string> Params { get; private set; }

        /// <summary>
        /// Gets the object which should be the target for the command (this can be null).
        /// </summary>
        public object Target { get; private set; }
    }
}
