/*
 * Plays back a timed list of game actions, read from or written to XML, by moving each action into
 * a queue of due actions once enough game time has passed. Each UpdateGameActionScript call
 * subtracts the elapsed time from a countdown. While that countdown is at or below zero, it takes
 * the front script action: delays add to the countdown, and other actions are appended to
 * PendingActions. The caller drains PendingActions through DequeueNextPendingAction, which raises
 * GameScriptDone when it hands out the end-of-script action. LoadScriptFromFile runs one tiny
 * update so actions before the first delay are due at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Xml.Linq;

namespace PelrabexXna
{
    /// <summary>
    /// Pairs an action type with its text parameter; both have private setters and are set only in
    /// the constructor, so an instance keeps its values after creation.
    /// </summary>
    public class GameAction
    {
        public GameAction(ActionType type, string param)
        {
            this.Action = type;
            this.Param = param;
        }

        public ActionType Action { get; private set; }
        public string Param { get; private set; }

    }
    public class GameActionScript
    {
        //XML stuff
        const string ScriptElem = "script";
        const string typeAttr = "type";
        const string paramAttr = "param";
        /// <summary>
        /// Element carrying the seed and starting level; every other element name is read as an
        /// action type.
        /// </summary>
        const string OptionsElem = "Options";
        const string randomSeedAttr = "seed";
        const string levelStartAttr = "startingLevel";



        /// <summary>
        /// Time left before the next script action is taken; it can be below zero between updates,
        /// and that overshoot is carried into the next delay so timing does not drift; it starts at
        /// zero, so leading actions are due on the first update.
        /// </summary>
        TimeSpan m_TimeTillNextAction;
        /// <summary>
        /// Remaining script actions in playback order, consumed from index 0.
        /// </summary>
        List<GameAction> m_ScriptActions;

        public GameActionScript()
        {
            // These defaults match the fallbacks LoadScriptFromFile uses when Options attributes
            // are missing.
            StartingLevel = 1;
            RandomSeed = 100;
            m_ScriptActions = new List<GameAction>();
            PendingActions = new List<GameAction>();

        }


        /// <summary>
        /// Actions already due but not yet taken, oldest first.
        /// </summary>
        public IList<GameAction> PendingActions { get; private set; }
        public int RandomSeed { get; set; }
        public int StartingLevel { get; set; }

        /// <summary>
        /// Returns true when PendingActions is non-empty after this update, which may include
        /// actions left from earlier calls; it returns false whenever the script list was already
        /// empty on entry, even if pending actions remain.
        /// </summary>
        public bool UpdateGameActionScript(GameTime gameTime)
        {
            if (m_ScriptActions.Count > 0)
            {
                // Subtracting once before the loop lets a long frame release several actions and
                // delays together.
                m_TimeTillNextAction -= gameTime.ElapsedGameTime;
                //loop until we run into a delay or until we're out of actions.
                while(m_ScriptActions.Count > 0 && m_TimeTillNextAction <= TimeSpan.Zero)
                {
                    GameAction curAction = m_ScriptActions[0];
                    m_ScriptActions.RemoveAt(0);

                    if (curAction.Action == ActionType.TimeElapseDelay)
                    {
                        // Adding keeps any overshoot: with the countdown at -16 ms and a delay of
                        // 500000 ticks (50 ms), 34 ms remain; the parameter is parsed as an int
                        // tick count (10000000 ticks per second), and non-numeric text throws
                        // FormatException.
                        m_TimeTillNextAction += TimeSpan.FromTicks(int.Parse(curAction.Param));
                    }
                    else
                    {
                        // EndScript stops the loop even while the countdown is still at or below
                        // zero, so any actions after it stay in the script list.
                        if (curAction.Action == ActionType.EndScript)
                        {
                            PendingActions.Add(curAction);
                            //don't want to return control to anyone until this script is really over.
                            break; 
                        }
                        else
                        {
                            PendingActions.Add(curAction);

                        }
                    }
                  
                }
                if (HasPendingAction)
                {
                    return true;
                }
            }
           
           
            return false;

            
        }

        /// <summary>
        /// Appends to the end, so the action is released only after every earlier action and delay.
        /// </summary>
        public void AddGameAction(GameAction action)
        {
            m_ScriptActions.Add(action);
        }

        public bool HasPendingAction
        {
            get
            {
                return PendingActions.Count > 0; 
            }
        }

        /// <summary>
        /// Removes and returns the oldest due action, or null when none is waiting; handing out
        /// EndScript raises GameScriptDone before the action is returned.
        /// </summary>
        public GameAction DequeueNextPendingAction()
        {
            if (PendingActions.Count > 0)
            {
                GameAction action = PendingActions[0];
                PendingActions.RemoveAt(0);

                if (action.Action == ActionType.EndScript)
                {
                    if (GameScriptDone != null)
                    {
                        GameScriptDone(this, EventArgs.Empty);
                    }
                }
                return action;
            }
            return null;
        }

        /// <summary>
        /// Throws if the file cannot be loaded, and Enum.Parse throws ArgumentException when an
        /// element name matches no ActionType.
        /// </summary>
        public static GameActionScript LoadScriptFromFile(string fileName)
        {
            GameActionScript script = null;
            XDocument doc = XDocument.Load(fileName);

            script = new GameActionScript();

            // Descendants visits every element below the root in document order, nested ones
            // included; the root's own name is not checked.
            foreach (XElement element in doc.Root.Descendants())
            {
                if (element.Name.LocalName.Equals(OptionsElem))
                {
                    script.RandomSeed = SelbeVan.Common.XmlHelpers.GetIntAttribute(element, randomSeedAttr, 100);
                    script.StartingLevel = SelbeVan.Common.XmlHelpers.GetIntAttribute(element, levelStartAttr, 1);
                }
                else
                {

                    string thisElem = element.Name.LocalName;
                    // Parsing ignores case, so timeelapsedelay still maps to TimeElapseDelay.
                    ActionType thisType = (ActionType)(Enum.Parse(typeof(ActionType), thisElem, true));
                    string thisParam = SelbeVan.Common.XmlHelpers.GetStringAttribute(element, paramAttr);
                    script.AddGameAction(new GameAction(thisType, thisParam));
                }

            }
            // A one-tick update takes the countdown from zero to minus one tick, so every action
            // before the first delay moves to PendingActions now, and that delay leaves its length
            // minus one tick on the countdown.
            script.UpdateGameActionScript(new GameTime(TimeSpan.FromTicks(1), TimeSpan.FromTicks(1)));
            return script;
        }

        /// <summary>
        /// LoadScriptFromFile can read the output back: element names come from
        /// ActionType.ToString, which the case-insensitive parse accepts, and Options is written
        /// first under a script root.
        /// </summary>
        public void SaveScriptToFile(string fileName)
        {
            List<XElement> listOfElements = new List<XElement>();
            // the actions already due come first, then the time left before the rest
            List<GameAction> actions = new List<GameAction>(PendingActions);
            // Only a positive remainder is written; zero or less means nothing is still waiting on
            // time.
            if (m_TimeTillNextAction > TimeSpan.Zero)
            {
                actions.Add(new GameAction(ActionType.TimeElapseDelay, m_TimeTillNextAction.Ticks.ToString()));
            }
            actions.AddRange(m_ScriptActions);
            for (int i = 0; i < actions.Count; i++)
            {
                // An action with an empty parameter is written without a param attribute.
                if (actions[i].Param.Equals(string.Empty))
                {
                    listOfElements.Add(new XElement(actions[i].Action.ToString()));
                }
                else
                {
                    listOfElements.Add(new XElement(actions[i].Action.ToString(), new XAttribute(paramAttr, actions[i].Param)));
                }
            }
            //Add some elements to our root region.
            var scriptElement = new XElement(ScriptElem, new XElement(OptionsElem, new XAttribute(randomSeedAttr, RandomSeed), new XAttribute(levelStartAttr, StartingLevel)), listOfElements.ToArray());

            XDocument doc = new XDocument(scriptElement);
            doc.Save(fileName);
        }

        /// <summary>
        /// Raised from DequeueNextPendingAction, not from the update, so it fires when the caller
        /// takes the EndScript action.
        /// </summary>
        public event EventHandler<EventArgs> GameScriptDone;
    }
}
