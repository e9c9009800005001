using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Highscores
{
    /// <summary>
    /// Keeps a global table and per-player local tables of high scores, best first. The global
    /// table is kept a line per entry in a file on the storage device.
    /// </summary>
    public class HighscoreComponent : GameComponent
    {
        #region Fields

        /// <summary>
        /// The live component: the one created last.
        /// </summary>
        public static HighscoreComponent Global;

        /// <summary>
        /// Names where the component runs, for the trace lines.
        /// </summary>
        public static string HostType = Environment.OSVersion.Platform.ToString();

        /// <summary>
        /// Once set, the next Update opens the storage device and reads the file.
        /// </summary>
        public bool GoodToGetStorage = false;

        /// <summary>
        /// The player the component works for.
        /// </summary>
        public PlayerIndex playerIndex;

        /// <summary>
        /// True once the file has been read, or found missing, after storage was opened.
        /// </summary>
        public bool HasReadFile = false;

        /// <summary>
        /// The container holding the file; null until storage is ready.
        /// </summary>
        public StorageContainer storage_;

        /// <summary>
        /// Raised with the best entry when the global table changes.
        /// </summary>
        public event HighscoresChanged HighscoresChanged;

        string name;
        List<Highscore> global = new List<Highscore>();
        List<Highscore>[] local = { new List<Highscore>(), new List<Highscore>(), new List<Highscore>(), new List<Highscore>() };

        #endregion

        /// <summary>
        /// The scores are stored under name; session is not used.
        /// </summary>
        public HighscoreComponent(Game game, object session, string name)
            : base(game)
        {
            this.name = name;
            Global = this;
        }

        /// <summary>
        /// Opens storage and reads the file once GoodToGetStorage is set; the entries of the gamer
        /// signed in at playerIndex also go into that player's table.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!Enabled)
                return;

            lock (global)
            {
                if (GoodToGetStorage && storage_ == null)
                {
                    StorageContainer container = new StorageDevice().OpenContainer(name);
                    SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
                    try
                    {
                        if (container.FileExists("Highscores"))
                            using (StreamReader reader = new StreamReader(container.OpenFile("Highscores", FileMode.Open)))
                            {
                                string line;
                                while ((line = reader.ReadLine()) != null)
                                {
                                    Highscore score = new Highscore();
                                    if (score.Decode(line))
                                    {
                                        global.Add(score);
                                        if (gamer != null && score.Gamer == gamer.Gamertag)
                                            local[(int)playerIndex].Add(score);
                                    }
                                }
                            }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("{0}: {1}", HostType, ex.Message));
                    }
                    storage_ = container;
                    HasReadFile = true;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Adds an entry for the gamer signed in as player and stores it.
        /// </summary>
        public void SetNewScore(PlayerIndex player, int score, string message)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            if (gamer == null)
                return;

            Highscore entry = new Highscore();
            entry.When = DateTime.Now;
            entry.Gamer = gamer.Gamertag;
            entry.Score = score;
            entry.Message = message;
            entry.IsLocal = true;

            lock (global)
            {
                local[(int)player].Add(entry);
                local[(int)player].Sort();
                global.Add(entry);
                Changed();
            }
        }

        /// <summary>
        /// Copies the best global entries into scores and returns how many were copied.
        /// </summary>
        public int GetHighscores(Highscore[] scores)
        {
            lock (global)
                return Copy(global, scores);
        }

        /// <summary>
        /// Copies the best local entries of player into scores and returns how many were copied.
        /// </summary>
        public int GetHighscores(Highscore[] scores, PlayerIndex player)
        {
            lock (global)
                return Copy(local[(int)player], scores);
        }

        /// <summary>
        /// Keeps only the best entry of each gamer in the global table and in player's local table.
        /// </summary>
        public void PurgeDuplicates(PlayerIndex player)
        {
            lock (global)
            {
                int count = global.Count;
                Purge(global);
                Purge(local[(int)player]);
                if (global.Count != count)
                    Changed();
            }
        }

        static int Copy(List<Highscore> table, Highscore[] scores)
        {
            int count = Math.Min(table.Count, scores.Length);
            table.CopyTo(0, scores, 0, count);
            return count;
        }

        static void Purge(List<Highscore> table)
        {
            for (int i = table.Count - 1; i > 0; i--)
                if (table.FindIndex(h => h.Gamer == table[i].Gamer) < i)
                    table.RemoveAt(i);
        }

        /// <summary>
        /// Sorts the global table, writes it to the file once storage is ready and raises
        /// HighscoresChanged.
        /// </summary>
        void Changed()
        {
            global.Sort();
            if (storage_ != null)
            {
                try
                {
                    using (StreamWriter writer = new StreamWriter(storage_.OpenFile("Highscores", FileMode.Create)))
                        foreach (Highscore score in global)
                            writer.WriteLine(score.Encode());
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("{0}: {1}", HostType, ex.Message));
                }
            }
            if (HighscoresChanged != null && global.Count > 0)
                HighscoresChanged(this, global[0]);
        }
    }
}
