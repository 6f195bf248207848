/*
 * Keeps the ordered list of level configs and the current level, and advances levels each time the
 * level timer fires. InitializeLevelManager must run first. It hooks the timer, reads perk limits
 * from the "PerkInfo" resource, and loads resources "1", "2", … in turn until one is missing or
 * fails to parse. Level numbers are 1-based, and MaxLevelNumID (count + 1) is their exclusive
 * upper bound. Update drives the timer; when it fires, ProgressToNextLevel loads the next level or
 * raises LevelSetCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Xml.Linq;
using SelbeVan.Common;
using ITimer = SelbeVan.Common.ITimer;

namespace Pelrabex
{
    public class LevelManager
    {
        #region Fields
        /// <summary>
        /// Index is level number minus 1.
        /// </summary>
        List<LevelConfig> m_LevelConfigs;
        ITimer m_LevelTimer;
        ConfigurationManager m_LevelConfigMgr;
        #endregion

        #region Events
        public event EventHandler<EventArgs> LevelChanged;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can also assign or invoke
        /// it directly.
        /// </summary>
        public EventHandler<EventArgs> LevelSetCompleted;
        #endregion

        #region Constructor
        public LevelManager()
		{
		}
        #endregion

        #region Initialization Methods
        public void InitializeLevelManager(ConfigurationManager levelConfigMgr, ITimer levelTimer)
        {
            m_LevelTimer = levelTimer;
            m_LevelTimer.TimerFired += LevelTimer_TimerFired;

            m_LevelConfigMgr = levelConfigMgr;
            LevelsConfig = new LevelsConfig();
            LevelsConfig.LoadFromXML(levelConfigMgr.GetResource("PerkInfo"));

            m_LevelConfigs = new List<LevelConfig>();

            // Both start at 1, so LoadFirstLevel opens the first level unless the caller sets
            // StartingLevelNum.
            StartingLevelNum = 1;
            CurrentLevelNum = 1;
            LoadLevelConfigs();
        }

        public void Update(TimeSpan elapsedTime)
        {
            m_LevelTimer.Update(elapsedTime);
        }
        #endregion

        #region Level Progression Methods
        public int StartingLevelNum { get; set; }
        public void LoadFirstLevel()
        {
            // Clamps to the last loaded level. With 5 levels, MaxLevelNumID is 6 and a start of 9
            // becomes 5. With no levels it becomes 0, which LoadLevel ignores.
            if( StartingLevelNum >= MaxLevelNumID )
	        {
                StartingLevelNum = MaxLevelNumID - 1;
	        }
            LoadLevel(StartingLevelNum);
            CurrentLevelNum = StartingLevelNum;
        }

        void LevelTimer_TimerFired(object sender, EventArgs e)
        {
            ProgressToNextLevel();
        }
        #endregion

        #region Level Loading Methods
        /// <summary>
        /// Any exception stops the loop but keeps the levels already added. If level 3 is
        /// malformed, only levels 1 and 2 remain.
        /// </summary>
        void LoadLevelConfigs()
        {
            int levelNum = 1;
            bool moreLevels = true;

            while (moreLevels)
            {
                try
                {
                    XElement currentlevelNode = m_LevelConfigMgr.GetResource(levelNum.ToString());
                    if (currentlevelNode != null)
                    {
                        Logs.GameLogic.Verbose("Current levelNode = {0}", currentlevelNode);
                        LevelConfig levelConfig = new LevelConfig();
                        levelConfig.LoadFromXML(currentlevelNode);
                        m_LevelConfigs.Add(levelConfig);
                        Logs.GameLogic.Verbose("Loaded level {0}", levelNum);
                        ++levelNum;
                    }
                    else
                    {
                        moreLevels = false;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logs.GameLogic.Exception(ex, "Caught exception while loading level configs.");
                    moreLevels = false;
                }
            }
        }

        /// <summary>
        /// Loads a level from the set of pre-defines levels.
        /// </summary>
        /// <param name="levelNum">Index into level list</param>
        public void LoadLevel(int levelNum)
        {
            // Numbers outside 1 to count are ignored, with no load and no timer change. For a
            // valid level, the timer interval is set from the new level's duration before the
            // restart, so each level runs for its own length.
            if (levelNum > 0 && levelNum < MaxLevelNumID)
            {
                LevelConfig selectedLevelConfig = m_LevelConfigs[levelNum - 1];
                LoadLevel(selectedLevelConfig);

                LevelTimer.Interval = CurrentLevel.LevelDuration;
                LevelTimer.RestartTimer();
            }
        }

        /// <summary>
        /// Sets CurrentLevel before raising LevelChanged so handlers see the new level. It does not
        /// touch the timer or CurrentLevelNum.
        /// </summary>
        public void LoadLevel(LevelConfig levelConfig)
        {
            Level level = new Level();
            level.LoadFromConfig(levelConfig);

            CurrentLevel = level;
            if (LevelChanged != null)
            {
                LevelChanged(this, EventArgs.Empty);
            }
        }

        public Level CurrentLevel
        {
            get;
            private set;
        }

        public int CurrentLevelNum
        {
            get;
            private set;
        }

        public ITimer LevelTimer { get { return m_LevelTimer; } }


        int MaxLevelNumID
        {
            get { return m_LevelConfigs.Count + 1; }
        }

        /// <summary>
        /// A nextLevel id replaces the usual +1 step and can jump backwards. int.Parse throws on a
        /// non-numeric id. Past the last level, the timer stops, CurrentLevelNum stays past the
        /// range, and LevelSetCompleted is raised.
        /// </summary>
        public void ProgressToNextLevel()
        {
            if (!String.IsNullOrEmpty( CurrentLevel.NextLevelID ) )
            {
                CurrentLevelNum = int.Parse( CurrentLevel.NextLevelID );
            }
            else
            {
                ++CurrentLevelNum;
            }

            if (CurrentLevelNum < MaxLevelNumID)
            {
                LoadLevel(CurrentLevelNum);
            }
            else
            {
                m_LevelTimer.StopTimer();

                if (LevelSetCompleted != null)
                {
                    LevelSetCompleted(this, EventArgs.Empty);
                }
            }
        }
        #endregion


        public LevelsConfig LevelsConfig { get; private set; }
    }

    public class LevelsConfig
    {
        /// <summary>
        /// Every attribute is optional and falls back to the default shown.
        /// </summary>
        public void LoadFromXML(XElement levelsNode)
        {
            MaxBombs = XmlHelpers.GetIntAttribute(levelsNode, Constants.XML.MaxBombsAttr, 20);
            MaxAirstrikes = XmlHelpers.GetIntAttribute(levelsNode, Constants.XML.MaxAirstrikesAttr, 20);
            MaxTimeStops = XmlHelpers.GetIntAttribute(levelsNode, Constants.XML.MaxTimeStopsAttr, 5);
            StartingBombs = XmlHelpers.GetIntAttribute(levelsNode, Constants.XML.StartingBombsAttr, 0);
            StartingAirstrikes = XmlHelpers.GetIntAttribute(levelsNode, Constants.XML.StartingAirstrikesAttr, 0);
            StartingTimeStops = XmlHelpers.GetIntAttribute(levelsNode, Constants.XML.StartingTimeStopsAttr, 0);
        }

        public int MaxBombs { get; private set; }
        public int MaxTimeStops { get; private set; }
        public int MaxAirstrikes { get; private set; }
        public int StartingBombs { get; private set; }
        public int StartingTimeStops { get; private set; }
        public int StartingAirstrikes { get; private set; }

    }
}
