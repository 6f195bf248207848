/*
 * Keeps named Log instances in one static dictionary, which the static constructor fills once with
 * ten logs. Each static property fetches its log by the matching name constant. SetAllLogsLevel
 * walks every registered log and gives it the same severity level, including any log added later
 * through the private Log method.
 */
using System.Collections.Generic;

namespace SelbeVan.Common
{
    /// <summary>
    /// Named logs, one per area of the program.
    /// </summary>
    public class Logs
    {
        public const string InputName = "Input";
        public const string SpriteName = "Sprite";
        public const string AnimName = "Anim";
        public const string AssetsName = "Assets";
        public const string AudioName = "Audio";
        public const string GuiName = "Gui";
        public const string GameLogicName = "GameLogic";
        public const string GameViewName = "GameView";
        public const string StatisticsName = "Statistics";
        public const string ScreensName = "Screens";

        /// <summary>
        /// Keyed by the name constants; each property indexes it directly, so dropping a
        /// registration here makes that property throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, Log> s_Logs;
        static Logs()
        {
            s_Logs = new Dictionary<string, Log>();

            s_Logs.Add(AssetsName, new Log(AssetsName));
            s_Logs.Add(SpriteName, new Log(SpriteName));
            s_Logs.Add(AnimName, new Log(AnimName));

            s_Logs.Add(InputName, new Log(InputName));
            s_Logs.Add(AudioName, new Log(AudioName));
            s_Logs.Add(GuiName, new Log(GuiName));
            s_Logs.Add(GameLogicName, new Log(GameLogicName));
            s_Logs.Add(GameViewName, new Log(GameViewName));
            s_Logs.Add(StatisticsName, new Log(StatisticsName));
            s_Logs.Add(ScreensName, new Log(ScreensName));
        }

        public static Log Assets { get { return s_Logs[AssetsName];  } }
        public static Log Sprite { get { return s_Logs[SpriteName]; } }
        public static Log Anim { get { return s_Logs[AnimName]; } }

        public static Log Input { get { return s_Logs[InputName]; } }
        public static Log Audio { get { return s_Logs[AudioName]; } }
        public static Log Gui { get { return s_Logs[GuiName]; } }
        public static Log GameLogic { get { return s_Logs[GameLogicName]; } }
        public static Log GameView { get { return s_Logs[GameViewName]; } }
        public static Log Statistics { get { return s_Logs[StatisticsName]; } }
        public static Log Screens { get { return s_Logs[ScreensName]; } }


        /// <summary>
        /// Returns the log already registered under name, or creates and registers one on first
        /// request so that later calls get the same instance.
        /// </summary>
        private Log Log(string name)
        {
            if (s_Logs.ContainsKey(name))
                return s_Logs[name];
            else
            {
                Log log = new Log(name);
                s_Logs.Add(name, log);
                return log;
            }

        }

        /// <summary>
        /// Only logs present in s_Logs at call time change; a log created afterwards keeps whatever
        /// level its constructor gives it.
        /// </summary>
        public static void SetAllLogsLevel(Log.Severity level)
        {
            foreach (Log log in s_Logs.Values)
            {
                log.SeverityLevel = level;
            }
        }
    }
}
