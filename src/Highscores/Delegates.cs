/*
 * Declares the callback signature for high-score changes, passing the component and a Highscore.
 */
namespace Highscores
{
    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);
}
