using System.Collections.Generic;
using AvatarHotDog;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Runs the practice match and the online match for MainGame: the local player's update, the
    /// pause, the session and its packets, and the messages and icons shown over the game.
    /// </summary>
    public class NetworkManager
    {
        /// <summary>
        /// The icons ActivateIcon shows.
        /// </summary>
        public enum IconType { kill, selfPwn }

        class Message
        {
            public string Text;
            public Color Color;
            public int Count;
        }

        #region Fields
        /// <summary>
        /// The online session; null until one is found or created, and in practice.
        /// </summary>
        public NetworkSession networkSession;

        /// <summary>
        /// The practice match has started; until then the menu background is drawn over it.
        /// </summary>
        public bool PracticeGameActive = false;

        LocalNetworkGamer LocalGamer;
        PacketWriter Writer = new PacketWriter();
        PacketReader Reader = new PacketReader();

        List<Message> Messages = new List<Message>();
        Vector2 MessagePos = new Vector2(120, 140);
        Vector2 MessageOffset = new Vector2(0, 25);

        Texture2D KillIcon, SelfPwnIcon;
        IconType Icon;
        int IconCount = 0;
        Rectangle IconRect = new Rectangle(576, 160, 128, 128);
        #endregion

        /// <summary>
        /// Loads the kill and self-pwn icons.
        /// </summary>
        public void Initilize()
        {
            KillIcon = Game1.game.Content.Load<Texture2D>("Textures/KillIcon");
            SelfPwnIcon = Game1.game.Content.Load<Texture2D>("Textures/SelfPwnIcon");
        }

        #region Updates
        /// <summary>
        /// Practice: the menu background shows for PracticeCount updates, then the local player
        /// plays, or the pause screen runs while paused. Online: finds or creates the session,
        /// then plays the local player and trades state with the others.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            lock (Messages)
            {
                for (int i = Messages.Count - 1; i >= 0; i--)
                {
                    if (Messages[i].Count-- < 0)
                        Messages.RemoveAt(i);
                }
            }
            IconCount--;

            if (Game1.GameHelper.Practice)
            {
                if (!PracticeGameActive)
                {
                    if (Game1.GameHelper.PracticeCount-- < 0)
                        PracticeGameActive = true;
                }
                else if (MainGame.ActiveGame.paused)
                    MainGame.ActiveGame.UpdatePause();
                else
                    MainGame.ActiveGame.UpdateLocalPlayer(gameTime);
                return;
            }

            if (networkSession == null)
            {
                JoinSession();
            }
            networkSession.Update();

            AvatarPlayer player = MainGame.ActiveGame.Players[0];
            player.ID = LocalGamer.Id;
            player.Host = LocalGamer.IsHost;
            MainGame.ActiveGame.UpdateLocalPlayer(gameTime);

            SendLocalPlayer(player);
            while (LocalGamer.IsDataAvailable)
            {
                NetworkGamer sender;
                LocalGamer.ReceiveData(Reader, out sender);
                for (int i = 1; i < MainGame.ActiveGame.Players.Count; i++)
                {
                    if (MainGame.ActiveGame.Players[i].ID == sender.Id)
                        ReadPlayer(MainGame.ActiveGame.Players[i]);
                }
            }
        }

        /// <summary>
        /// Joins the first open match, or creates one, and takes the first player's gamer in it.
        /// </summary>
        void JoinSession()
        {
            AvailableNetworkSessionCollection sessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, null);
            if (sessions.Count > 0)
                networkSession = NetworkSession.Join(sessions[0]);
            else
                networkSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, 8);

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;

            LocalGamer = networkSession.LocalGamers[0];
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                if (gamer.SignedInGamer.PlayerIndex == Game1.GameHelper.FirstPlayerIndex)
                    LocalGamer = gamer;
            }
        }

        /// <summary>
        /// Every other gamer gets a player, and the local avatar is sent again for the newcomer.
        /// </summary>
        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            if (e.Gamer != LocalGamer)
            {
                MainGame.ActiveGame.Players.Add(new AvatarPlayer(e.Gamer));
                MainGame.ActiveGame.Players[0].SendAvatarData = true;
            }
        }

        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            for (int i = MainGame.ActiveGame.Players.Count - 1; i > 0; i--)
            {
                if (MainGame.ActiveGame.Players[i].ID == e.Gamer.Id)
                    MainGame.ActiveGame.Players.RemoveAt(i);
            }
        }

        /// <summary>
        /// Packet: avatar flag (then its length and bytes), position, yaw, pitch, roll, camera
        /// arc, velocity, animation, FireWeapon, JetPackOn, JustDied, EnemyHitMeIndex, Kills,
        /// Deaths, Damage, GameTimer, TimeToNextGame.
        /// </summary>
        void SendLocalPlayer(AvatarPlayer player)
        {
            Writer.Write(player.SendAvatarData);
            if (player.SendAvatarData)
            {
                Writer.Write(player.Discription.Description.Length);
                Writer.Write(player.Discription.Description);
                player.SendAvatarData = false;
            }
            Writer.Write(player.PRS.Position);
            Writer.Write(player.PRS.Rotation.Y);
            Writer.Write(player.FrontBackRotation);
            Writer.Write(player.LeftRightRotation);
            Writer.Write(player.Camera.cameraArc);
            Writer.Write(player.Velocity);
            Writer.Write((byte)player.CurrentAnimation);
            Writer.Write(player.FireWeapon);
            Writer.Write(player.JetPackOn);
            Writer.Write(player.JustDied);
            Writer.Write(player.EnemyHitMeIndex);
            Writer.Write(player.Kills);
            Writer.Write(player.Deaths);
            Writer.Write(player.Damage);
            Writer.Write(player.GameTimer);
            Writer.Write(player.TimeToNextGame);
            LocalGamer.SendData(Writer, SendDataOptions.None);
        }

        /// <summary>
        /// Reads what SendLocalPlayer wrote into a remote player; the avatar is loaded once.
        /// </summary>
        void ReadPlayer(AvatarPlayer player)
        {
            if (Reader.ReadBoolean())
            {
                AvatarDescription avatar = new AvatarDescription(Reader.ReadBytes(Reader.ReadInt32()));
                if (!player.AvatarLoaded)
                {
                    player.LoadAvatar(avatar);
                    player.AvatarLoaded = true;
                }
            }
            player.DesiredPosition = Reader.ReadVector3();
            player.PRS.Rotation.Y = Reader.ReadSingle();
            player.FrontBackRotation = Reader.ReadSingle();
            player.LeftRightRotation = Reader.ReadSingle();
            player.Camera.cameraArc = Reader.ReadSingle();
            player.Velocity = Reader.ReadVector3();
            player.CurrentAnimation = (AvatarPlayer.AimationState)Reader.ReadByte();
            player.FireWeapon = Reader.ReadSByte();
            player.JetPackOn = Reader.ReadBoolean();
            player.JustDied = Reader.ReadBoolean();
            // A death is counted once; the next one counts after the player is back.
            if (!player.JustDied)
                player.DeathMessageDisplayed = false;
            player.EnemyHitMeIndex = Reader.ReadInt16();
            player.Kills = Reader.ReadInt32();
            player.Deaths = Reader.ReadInt32();
            player.Damage = Reader.ReadUInt16();
            player.GameTimer = Reader.ReadByte();
            player.TimeToNextGame = Reader.ReadByte();
        }

        /// <summary>
        /// Runs on the worker thread: moves the remote players on from what they last sent.
        /// </summary>
        public void UpdateNonLocalPlayers()
        {
            for (int i = 1; i < MainGame.ActiveGame.Players.Count; i++)
            {
                MainGame.ActiveGame.Players[i].Update();
            }
        }
        #endregion

        #region Messages
        /// <summary>
        /// Shows the text for four seconds; the oldest of more than five goes.
        /// </summary>
        public void AddMessage(string text, Color color)
        {
            lock (Messages)
            {
                Messages.Add(new Message { Text = text, Color = color, Count = 240 });
                if (Messages.Count > 5)
                    Messages.RemoveAt(0);
            }
        }

        /// <summary>
        /// Shows the icon for two seconds.
        /// </summary>
        public void ActivateIcon(IconType icon)
        {
            Icon = icon;
            IconCount = 120;
        }

        /// <summary>
        /// Back to the start: the practice match not begun and no session.
        /// </summary>
        public void ResetMenuSitutation()
        {
            PracticeGameActive = false;
            if (networkSession != null)
            {
                networkSession.Dispose();
                networkSession = null;
            }
        }
        #endregion

        #region Draw Methods
        /// <summary>
        /// Draws the messages and the active icon with Game1.spriteBatch, inside its Begin/End.
        /// </summary>
        public void Draw()
        {
            lock (Messages)
            {
                for (int i = 0; i < Messages.Count; i++)
                {
                    Game1.spriteBatch.DrawString(GlobalModelLibrary.Font, Messages[i].Text, MessagePos + MessageOffset * i, Messages[i].Color, 0, Vector2.Zero, .4f, SpriteEffects.None, 0);
                }
            }
            if (IconCount > 0)
                Game1.spriteBatch.Draw(Icon == IconType.kill ? KillIcon : SelfPwnIcon, IconRect, Color.White);
        }

        /// <summary>
        /// The how-to-play card and the map's overlay, shown before practice starts and as the
        /// lobby until a session exists.
        /// </summary>
        public void DrawMenuBackground(SpriteBatch sprite)
        {
            sprite.Draw(GlobalModelLibrary.HTP, Vector2.Zero, Color.White);
            MainGame.ActiveMap.DrawMenuOverlay(sprite);
        }
        #endregion
    }
}
