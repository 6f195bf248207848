using System;
using System.Collections.Generic;
using System.Linq;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Maps command names to handlers. Lookups use the dictionary's default comparer, so names are
    /// case-sensitive.
    /// </summary>
    public class CommandManager
    {
        public CommandManager()
        {
            m_CommandTable = new Dictionary<string, Command>();
        }

        public void RegisterCommand(string command, EventHandler<CommandEventArgs> commandHandler)
        {
            Command c = new Command(command, commandHandler);
            // Dictionary.Add throws ArgumentException if the name is already registered, so each
            // name can be registered only once.
            m_CommandTable.Add(command, c);
        }

        public Command GetCommand(string commandName)
        {
            // Unknown names return null rather than throwing. A null name makes ContainsKey throw
            // ArgumentNullException.
            if (m_CommandTable.ContainsKey(commandName))
            {
                return m_CommandTable[commandName];
            }
            return null;
        }

        /// <summary>
        /// Parses a command + parameters from a string. This method works in conjunction
        /// with ExecuteCommand method below.
        /// </summary>
        /// <param name="cmdStr">String containg the commands and parameters</param>
        /// <param name="command">Outputs the command parsed from cmdStr if cmdStr is valid.</param>
        /// <param name="args">Outputs the parameteres to be used for the command associated with cmdStr if cmdStr is valid. </param>
        /// <returns>True if the current string contains a valid command registered within this object; otherwise an ArgumentException is thrown.</returns>
        public bool ParseCommandFromString(string cmdStr, out Command command, out CommandEventArgs args)
        {
            command = null;
            args = null;

            // The first '(' and the last ')' are used, so inner parentheses stay in the parameter
            // text: "move(1,(2))" gives name "move" and parameters "1,(2)".
            int indexOfStartParam = cmdStr.IndexOf('(');
            int indexOfEndParam = cmdStr.LastIndexOf(')');
            if (indexOfStartParam != -1 && indexOfEndParam != -1)
            {
                // The name is everything before '(' with no trimming, so "move (1)" looks up "move
                // ".
                string cmdOnly = cmdStr.Substring(0, indexOfStartParam);
                command = this.GetCommand(cmdOnly);
                if (command != null)
                {
                    string paramStr = cmdStr.Substring(indexOfStartParam + 1, indexOfEndParam - indexOfStartParam - 1);
                    // Splitting is not trimmed and ignores nesting: "move(1, 2)" gives {"1", "
                    // 2"}, and "move()" gives one empty string, not an empty array.
                    string[] paramValues = paramStr.Split(',');
                    args = new CommandEventArgs(this, paramValues);
                    return true;
                }
            }
            // This method never returns false. Any failure throws, leaving both out values null.
            throw new ArgumentException("Unable to parse command string.");
        }

        /// <summary>
        /// Executes the command and returns status information.
        /// </summary>
        /// <param name="cmdStr">The string that is registered in this object via RegisterCommands. </param>
        /// <param name="parameters">An array of string based parameters pass to the command. See UIControlFactor for default implementations.</param>
        /// <returns>True if cmdStr is a valid command, false otherwise.</returns>
        public bool ExecuteCommand(string cmdStr, string param)
        {
            // A single string argument binds to this overload rather than the params one. A null
            // param becomes a one-element array holding null.
            return ExecuteCommand(cmdStr, new string[] { param });
        }

        /// <summary>
        /// An unknown name returns false without throwing, unlike ParseCommandFromString.
        /// </summary>
        public bool ExecuteCommand(string cmdStr, params string[] parameters)
        {
            Command c = this.GetCommand(cmdStr);
            if (c != null)
            {
                c.Execute(this, new CommandEventArgs(this, parameters));
                return true;
            }
            return false;
        }

        /**
         * Member data for this commmand object.
         */
        private Dictionary<string, Command> m_CommandTable;
    }
}
