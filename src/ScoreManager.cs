/*
 * Adds one point each time a Stick leaves this object's trigger. It raises the high score variable
 * whenever the current score reaches it. UnityEvents tell the UI about both changes.
 * highScoreReachedFlag limits OnHighScoreReachedOnce to one call between ResetScore calls.
 */
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using UnityEngine.Events;

public class ScoreManager : MonoBehaviour {

	[SerializeField] private FloatVariable _score;
	[SerializeField] private FloatVariable _highScore;
    bool highScoreReachedFlag = false;

    public UnityEvent OnScoreUpdate;
	public UnityEvent OnHighScoreUpdate;
    public UnityEvent OnHighScoreReachedOnce;

	public void ResetScore()
	{
		_score.SetValue(0f);
		OnScoreUpdate.Invoke();
	    highScoreReachedFlag = false;
	}

	private void Start()
	{
		OnHighScoreUpdate.Invoke();
	}


    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Stick")
        {
            OnAddScore();
        }
            
    }

    public void OnAddScore()
	{
        _score.ApplyChange(1f);
        // The cast truncates the float score before comparing.
        CheckAndStoreHighScore((int)_score.Value);
        OnScoreUpdate.Invoke(); // UI ON ADD SCORE
    }

    private void CheckAndStoreHighScore(int currentScore)
    {
        // Only a strictly lower score is ignored. A score equal to the high score still writes it
        // and fires the events; for example, high score 10 and score 10 both give SetValue(10).
        if (currentScore < _highScore.Value)
            return;

        Debug.LogWarning("currentScore: " + currentScore);
        _highScore.SetValue(currentScore);
        OnHighScoreUpdate.Invoke(); // ui
        
        if (!highScoreReachedFlag)
        {
            highScoreReachedFlag = true;
            OnHighScoreReachedOnce.Invoke();
        }
    }
}
