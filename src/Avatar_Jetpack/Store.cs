using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Trial purchase and messaging prompts through the Guide; each call does nothing while the
    /// Guide is already visible.
    /// </summary>
    public class Store 
    {
        public void ActivateBuyScreen(PlayerIndex player)
        {
            // Full-version players never see the marketplace or the sign-in prompt.
            if (Guide.IsTrialMode)//if they have the trail version then they need to buy the full version if possible
            {
                bool onLive = false;
                // Only a gamer signed in on this controller and connected to Live counts;
                // otherwise the sign-in prompt opens instead.
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)//check to see if they are signed into XBL
                    if (Gamer.SignedInGamers[i].PlayerIndex == player)
                    {
                        if (Gamer.SignedInGamers[i].IsSignedInToLive)
                            onLive = true;
                    }

                if (onLive)//if they are on Live, then bring up the market plcae
                {
                    if (!Guide.IsVisible)
                        Guide.ShowMarketplace(player);
                }
                else//otherwise bring up the prompt to switch profiles
                    MakeSwitchProfile();
            }
        }

        public void MakeSwitchProfile()
        {
            // Asks for one profile and requires it to be online; Guide errors are swallowed so the
            // game keeps running.
            try
            {
                if(!Guide.IsVisible)
                    Guide.ShowSignIn(1, true);
            }
            catch { }
        }

        public void TellAFriend(PlayerIndex player)
        {
            try
            {
                // Nothing is shown unless this controller's gamer is signed in to Live.
                bool onLive = false;
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)//check if they are signed in
                    if (Gamer.SignedInGamers[i].PlayerIndex == player)
                    {
                        if (Gamer.SignedInGamers[i].IsSignedInToLive)
                            onLive = true;
                    }

                if (onLive)
                {
                    if (!Guide.IsVisible)
                    {
                        string PostBody = "Check Out Avatar Bowman On XBLIG";
                        Guide.ShowComposeMessage(player, PostBody, null);
                    }
                }
            }
            catch { }
        }
    }
}
