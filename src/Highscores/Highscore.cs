/*
 * Represents one highscore entry: a time, a gamer, a score and a message. It travels in two forms.
 * Encode and Decode use a semicolon-separated string. Write and Read use a network packet, and
 * both must keep the same field order. Parsing and I/O failures are caught and logged, and the
 * methods return false instead of throwing. CompareTo orders entries for ranking: highest score
 * first, then newest.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Diagnostics;
using Highscores;
using System.IO;
using IOPath = System.IO.Path;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;


namespace Highscores
{
    public class Highscore : IComparable<Highscore>
    {
        public DateTime When;
        public string Gamer;
        public int Score;
        public string Message;

        /// <summary>
        ///     If this highscore come from a local player (non-network).
        /// </summary>
        public bool IsLocal;

        public string Encode()
        {
            // For example, Ticks 100, gamer P1, score 50 and message hi encode to "100;P1;50;hi".
            return string.Format("{0};{1};{2};{3}", When.Ticks, Gamer, Score, Message);
        }

        public bool Decode(string str)
        {
            try
            {
                if (str == null)
                    return false;

                // Decode
                string[] parts = str.Split(';');
                // Exactly four parts are required, so a gamer or message containing ';' fails to
                // decode.
                if (parts.Length != 4)
                    return false;

                // Fields are assigned one by one. If a later parse fails, the fields already
                // assigned keep their new values, even though the method returns false.
                When = new DateTime(long.Parse(parts[0]));
                Gamer = parts[1];
                Score = int.Parse(parts[2]);
                Message = parts[3];
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0}: {1}", HighscoreComponent.HostType, ex.Message));
                return false;
            }
        }


        public bool Write(PacketWriter wr)
        {
            try
            {
                // Both strings are cut to 32 characters in place. This changes the object itself,
                // not just the data that is written.
                if (Gamer.Length > 32)
                    Gamer = Gamer.Substring(0, 32);
                if (Message.Length > 32)
                    Message = Message.Substring(0, 32);

                // The order written here is ticks, gamer, score, message. Read must follow the
                // same order.
                wr.Write(When.Ticks);
                wr.Write(Gamer);
                wr.Write(Score);
                wr.Write(Message);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0}: {1}", HighscoreComponent.HostType, ex.Message));
                return false;
            }
            return true;
        }

        public bool Read(PacketReader rd)
        {
            try
            {
                When = new DateTime(rd.ReadInt64());
                Gamer = rd.ReadString();
                Score = rd.ReadInt32();
                Message = rd.ReadString();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0}: {1}", HighscoreComponent.HostType, ex.Message));
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// A negative result means this entry ranks first. A null other ranks after any entry. For
        /// example, when this score is 80 and the other's is 50, the result is -1, so the higher
        /// score comes first.
        /// </summary>
        public int CompareTo(Highscore other)
        {
            if (other == null)
                return -1;

            if (other.Score > Score)
                return 1;
            else if (other.Score < Score)
                return -1;

            // Equal scores rank the later time first.
            if (other.When > When)
                return 1;
            else if (other.When < When)
                return -1;

            // When score and time are both equal, gamer names break the tie in reverse string
            // order.
            return other.Gamer.CompareTo(Gamer);
        }
    }
}
