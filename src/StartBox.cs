/*
 * Singleton start menu. InitManager centres and hides the window. Show opens it and writes the
 * high score, for example as "BEST: 12m". The start button hides the window and raises
 * OnStartButtonFinished; the shop button hides it and opens the shop.
 */
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StartBox : AutoSingletonManager<StartBox> {

    [SerializeField] private GameObject _window;

	[SerializeField] private TextReferences _text;

	[SerializeField] private FloatVariable _highScore;
	public UnityEvent OnStartButtonFinished;

	[System.Serializable]
	private class TextReferences
	{
		public Text HighScore;
	}
    public override void InitManager()
    {
        // Runs through the singleton base's Awake, so the window is hidden before the first frame.
        _window.transform.localPosition = Vector3.zero;

        _window.SetActive(false);
    }

    public void Show()
    {
        Debug.LogWarning("Show Menu");
        _window.SetActive(true);

		_text.HighScore.text = "BEST: " + _highScore.Value.ToString() + "m";
    }

    public void StartButton_OnClick()
    {

        _window.SetActive(false);
		// Listeners run after the window is already hidden.
		OnStartButtonFinished.Invoke();
        
    }

	public void ShopButton_OnClick()
	{
		Debug.Log("Shop button onclick");
        _window.SetActive(false);
        AutoSingletonManager<ShopBox>.Instance.Show();
	}

    
}
