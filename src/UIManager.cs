/*
 * Singleton that writes score, high score and gold from FloatVariables into UI texts as whole
 * numbers. For example, a high score of 12.7 shows as "BEST: 12m".
 */
using UnityEngine;
using UnityEngine.UI;
using RoboRyanTron.Unite2017.Variables;

public class UIManager : AutoSingletonManager<UIManager>
{

    public Text ScoreText;
    public Text HighScoreText;
    public Text GoldText;

    private int _highScore;
    private int _currentScore;
    private int _gold;

    public void SetScoreDisplay(FloatVariable score)
    {
        _currentScore = (int)score.Value;    
        ScoreText.text = _currentScore.ToString();
    }

    public void SetHighScoreDisplay(FloatVariable highScore)
    {
        _highScore = (int)highScore.Value;
        HighScoreText.text = "BEST: " + _highScore.ToString() + "m";
    }

    public void SetGoldDisplay(FloatVariable gold)
    {
        _gold = (int)gold.Value;
        GoldText.text = _gold.ToString();
    }

    public void QuitGame()
    {
        // Application.Quit does nothing in the editor.
        Application.Quit();
    }
}
