// Stands in for Microsoft.Xna.Framework.Net (Xbox LIVE and System Link sessions) that MonoGame
// lacks. Sessions live in this process only: gamers joined to one session object exchange packets
// through it, and no remote machine takes part. Every gamer is a signed-in gamer of this process.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// The kinds of session.
    /// </summary>
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    /// <summary>
    /// How a packet is sent; every packet arrives here, in order.
    /// </summary>
    public enum SendDataOptions { None }

    /// <summary>
    /// What a search asks of a session; nothing here.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    /// <summary>
    /// Tells who joined.
    /// </summary>
    public class GamerJoinedEventArgs : EventArgs
    {
        /// <summary>
        /// The gamer who joined.
        /// </summary>
        public NetworkGamer Gamer;
    }

    /// <summary>
    /// Tells who left.
    /// </summary>
    public class GamerLeftEventArgs : EventArgs
    {
        /// <summary>
        /// The gamer who left.
        /// </summary>
        public NetworkGamer Gamer;
    }

    /// <summary>
    /// A gamer in a session.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        /// <summary>
        /// The gamer's number in the session.
        /// </summary>
        public byte Id;

        /// <summary>
        /// The session the gamer is in.
        /// </summary>
        public NetworkSession Session;

        /// <summary>
        /// Hosts the session.
        /// </summary>
        public bool IsHost
        {
            get { return Session.Host == this; }
        }
    }

    /// <summary>
    /// A signed-in gamer of this process in a session; sends to and receives from the others.
    /// </summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        /// <summary>
        /// The signed-in gamer this one is.
        /// </summary>
        public SignedInGamer SignedInGamer;

        Queue<KeyValuePair<NetworkGamer, byte[]>> Inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        /// <summary>
        /// A packet waits.
        /// </summary>
        public bool IsDataAvailable
        {
            get { lock (Inbox) return Inbox.Count > 0; }
        }

        /// <summary>
        /// Sends what the writer holds to every other gamer in the session and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] packet = ((MemoryStream)data.BaseStream).ToArray();
            data.BaseStream.SetLength(0);
            lock (Session.LocalGamers)
                foreach (LocalNetworkGamer gamer in Session.LocalGamers)
                {
                    if (gamer != this)
                        lock (gamer.Inbox)
                            gamer.Inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, packet));
                }
        }

        /// <summary>
        /// Puts the oldest waiting packet in the reader, from its start; returns its length.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet;
            lock (Inbox)
                packet = Inbox.Dequeue();
            sender = packet.Key;
            MemoryStream stream = (MemoryStream)data.BaseStream;
            stream.SetLength(0);
            stream.Write(packet.Value, 0, packet.Value.Length);
            stream.Position = 0;
            return packet.Value.Length;
        }
    }

    /// <summary>
    /// Writes a packet's values.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        /// <summary>
        /// An empty packet.
        /// </summary>
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Writes the three floats.
        /// </summary>
        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }
    }

    /// <summary>
    /// Reads a received packet's values.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        /// <summary>
        /// Empty until ReceiveData fills it.
        /// </summary>
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Reads three floats.
        /// </summary>
        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }
    }

    /// <summary>
    /// A session that Find saw and Join may enter.
    /// </summary>
    public class AvailableNetworkSession
    {
        internal NetworkSession Session;
    }

    /// <summary>
    /// The sessions Find saw.
    /// </summary>
    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        /// <summary>
        /// Wraps the sessions found.
        /// </summary>
        public AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// A match in this process. Gamers join through Create or Join; GamerJoined and GamerLeft
    /// are raised from Update, and a gamer who signs out leaves there.
    /// </summary>
    public class NetworkSession : IDisposable
    {
        #region Fields
        static List<NetworkSession> Sessions = new List<NetworkSession>();

        NetworkSessionType Type;
        int MaxGamers;
        byte NextId = 1;
        List<EventArgs> Pending = new List<EventArgs>();

        /// <summary>
        /// Every gamer in the session, host first.
        /// </summary>
        public List<NetworkGamer> AllGamers = new List<NetworkGamer>();

        /// <summary>
        /// The gamers of this process in the session: here, all of them.
        /// </summary>
        public List<LocalNetworkGamer> LocalGamers = new List<LocalNetworkGamer>();

        /// <summary>
        /// Disposed: the session is over.
        /// </summary>
        public bool IsDisposed;

        /// <summary>
        /// Raised from Update for each gamer who joined.
        /// </summary>
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;

        /// <summary>
        /// Raised from Update for each gamer who left.
        /// </summary>
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        #endregion

        /// <summary>
        /// The gamer who hosts: the one in the session longest.
        /// </summary>
        public NetworkGamer Host
        {
            get { return AllGamers.Count > 0 ? AllGamers[0] : null; }
        }

        /// <summary>
        /// Starts a session with the first signed-in gamers (up to maxLocalGamers) as its first
        /// gamers; throws when nobody is signed in.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            NetworkSession session = new NetworkSession();
            session.Type = sessionType;
            session.MaxGamers = maxGamers;
            session.AddLocalGamers(maxLocalGamers);
            lock (Sessions)
                Sessions.Add(session);
            return session;
        }

        /// <summary>
        /// The sessions of the type in this process that have room.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            lock (Sessions)
                foreach (NetworkSession session in Sessions)
                    if (session.Type == sessionType && session.AllGamers.Count + maxLocalGamers <= session.MaxGamers)
                        found.Add(new AvailableNetworkSession { Session = session });
            return new AvailableNetworkSessionCollection(found);
        }

        /// <summary>
        /// Adds the first signed-in gamer not yet in the session and returns the session itself;
        /// throws when there is none.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            availableSession.Session.AddLocalGamers(1);
            return availableSession.Session;
        }

        void AddLocalGamers(int count)
        {
            int added = 0;
            foreach (SignedInGamer signedIn in Gamer.SignedInGamers)
            {
                if (added < count && LocalGamers.Find(g => g.SignedInGamer == signedIn) == null)
                {
                    LocalNetworkGamer gamer = new LocalNetworkGamer();
                    gamer.SignedInGamer = signedIn;
                    gamer.Gamertag = signedIn.Gamertag;
                    gamer.Id = NextId++;
                    gamer.Session = this;
                    lock (LocalGamers)
                    {
                        AllGamers.Add(gamer);
                        LocalGamers.Add(gamer);
                        Pending.Add(new GamerJoinedEventArgs { Gamer = gamer });
                    }
                    added++;
                }
            }
            if (added == 0)
                throw new InvalidOperationException("A signed-in gamer is needed to join a session.");
        }

        /// <summary>
        /// Lets gamers who signed out leave, then raises GamerJoined and GamerLeft for what
        /// happened since the last Update.
        /// </summary>
        public void Update()
        {
            List<EventArgs> events;
            lock (LocalGamers)
            {
                foreach (LocalNetworkGamer gamer in LocalGamers.ToArray())
                {
                    if (Gamer.SignedInGamers[gamer.SignedInGamer.PlayerIndex] != gamer.SignedInGamer)
                    {
                        AllGamers.Remove(gamer);
                        LocalGamers.Remove(gamer);
                        Pending.Add(new GamerLeftEventArgs { Gamer = gamer });
                    }
                }
                events = new List<EventArgs>(Pending);
                Pending.Clear();
            }
            foreach (EventArgs e in events)
            {
                if (e is GamerJoinedEventArgs && GamerJoined != null)
                    GamerJoined(this, (GamerJoinedEventArgs)e);
                if (e is GamerLeftEventArgs && GamerLeft != null)
                    GamerLeft(this, (GamerLeftEventArgs)e);
            }
        }

        /// <summary>
        /// Ends the session for every gamer in it.
        /// </summary>
        public void Dispose()
        {
            lock (Sessions)
                Sessions.Remove(this);
            IsDisposed = true;
        }
    }
}
