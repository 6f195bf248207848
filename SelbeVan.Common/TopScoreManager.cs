/*
 * Keeps at most ten player scores ordered from highest to lowest, read from XML and saved back
 * through an IStorage. The shared Root instance reads topScores.xml in its constructor.
 * LoadScores(IStorage) then replaces the list with my_topScores.xml from storage, or with
 * topScores.xml when storage yields no stream. AddScore, TopScoreRank and GetLowestScore rely on
 * the list being in descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SelbeVan.Common
{
    public class TopScoreManager
    {
        const int NumScores = 10;
        private static TopScoreManager s_Root;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static TopScoreManager Root
        {
            get
            {
                if (s_Root == null)
                    s_Root = new TopScoreManager();

                return s_Root;
            }
        }

        /// <summary>
        /// Stays false until a storage load or an AddScore succeeds; the constructor's load does
        /// not set it, so before then SaveScores writes nothing.
        /// </summary>
        private bool m_ScoresLoaded;
        private IStorage m_Storage;

        public TopScoreManager()
        {
            m_Scores = new List<ScoreInfo>();

            // If reading or parsing fails, the list is left empty or holds the scores added before
            // the failing element.
            try
            {
                XDocument scoresDoc = XDocument.Load("topScores.xml");
                LoadScores(scoresDoc);
            }
            catch (Exception)
            {
            }
        }

        public void LoadScores(IStorage storage)
        {
            try
            {
                // Cleared before opening, so if opening or parsing then throws, the exception is
                // swallowed and the list stays empty or partial, with m_ScoresLoaded unchanged.
                m_Scores.Clear();
                System.IO.FileStream scoreFile = storage.GetStorageFileStream("my_topScores.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);

                if (scoreFile != null)
                {
                    XDocument scoresDoc;
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(scoreFile))
                        scoresDoc = XDocument.Load(reader);
                    LoadScores(scoresDoc);
                    m_ScoresLoaded = true;
                }
                else
                {
                    XDocument scoresDoc = XDocument.Load("topScores.xml");
                    LoadScores(scoresDoc);
                    m_ScoresLoaded = true;
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Appends without clearing or sorting; a Score element missing player or score makes
        /// XmlHelpers throw ArgumentException.
        /// </summary>
        public void LoadScores(XDocument scores)
        {
            foreach (XElement element in scores.Root.Elements("Score"))
            {
                string name = XmlHelpers.GetRequiredStringAttribute(element,"player");
                int score = XmlHelpers.GetRequiredIntAttribute(element, "score");

                ScoreInfo info = new ScoreInfo(name, score);
                m_Scores.Add(info);
            }
        }

        public void SaveScores(IStorage storage)
        {
            try
            {
                if (m_ScoresLoaded)
                {
                    XElement root = new XElement("Scores");
                    // Entries are written in current list order, capped at NumScores.
                    for (int i=0; i<NumScores && i<m_Scores.Count; i++)
                    {
                        root.Add(new XElement("Score",
                            new XAttribute("player", m_Scores[i].PlayerName),
                            new XAttribute("score", m_Scores[i].PlayerScore)));
                    }
                    XDocument scoreDoc = new XDocument(new XElement[] { root });

                    System.IO.FileStream scoreFile = storage.GetStorageFileStream("my_topScores.xml", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(scoreFile))
                    {
                        scoreDoc.Save(writer);
                        writer.Flush();
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        public IEnumerable<ScoreInfo> Scores
        {
            get { return m_Scores; }
        }

        public IEnumerable<ScoreInfo> TopScores
        {
            get { return m_Scores; }
        }

        private List<ScoreInfo> m_Scores;

        public void SortScores()
        {
            IOrderedEnumerable<ScoreInfo> orderedScoreList = from s in m_Scores orderby s.PlayerScore descending select s;
            // LINQ orderby is stable, so equal scores keep their relative order.
            m_Scores = orderedScoreList.ToList();
        }

        public ScoreInfo AddScore(string playerName, int score)
        {
            int rank = TopScoreRank(score);
            if (rank != -1)
            {
                ScoreInfo info = new ScoreInfo(playerName, score);
                m_Scores.Insert(rank,info);
                // Because the sort is stable, the new entry stays after existing equal scores; the
                // loop below then drops the lowest entries beyond ten.
                SortScores();

                while (m_Scores.Count > NumScores)
                    m_Scores.RemoveAt(m_Scores.Count-1);

                m_ScoresLoaded = true;
                return info;
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the first lower score, so ties rank after existing equal scores:
        /// with [90, 80, 80], 80 gives 3 and 85 gives 1. If no score is lower, a list under ten
        /// gets its end index and a full list gives -1.
        /// </summary>
        public int TopScoreRank(int score)
        {
            for (int i = 0; i < m_Scores.Count; i++)
            {
                if (m_Scores[i].PlayerScore < score)
                    return i;
            }

            if (m_Scores.Count < NumScores)
                return m_Scores.Count;

            return -1;
        }

        public int GetLowestScore()
        {
            // The last entry is the lowest only while the list is sorted descending; an empty list
            // gives 0.
            if (m_Scores.Count > 0)
                return m_Scores[m_Scores.Count-1].PlayerScore;

            return 0;
        }


    }


    public class ScoreInfo
    {
        public ScoreInfo(string name, int score)
        {
            PlayerName = name;
            PlayerScore = score;
        }

        public string PlayerName { get; set; }
        public int PlayerScore { get; set; }
    }

}
