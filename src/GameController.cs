/*
 * Singleton that spawns the ball and raises the game's lifecycle events. PrepareGame spawns at the
 * start point, then, after a delay of 1 passed to Utilities.RunLater, marks the ball's
 * PlayerController as started. ContinuePlaying respawns at the continue point and raises
 * OnContinuePlaying. Any previous ball is destroyed first, so only one ball is tracked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;


public class GameController : AutoSingletonManager<GameController>
{
    public GameObject BallPrefab;

    [SerializeField]
    private GameObject _spawnLocation;

    [SerializeField]
    private Transform continueSpawnLocation;

    private GameObject _ball;

    public UnityEvent OnStart;
    public UnityEvent OnStartPlaying;
    public UnityEvent OnStopPlaying;
    public UnityEvent OnContinuePlaying;



    // Use this for initialization
    void Start()
    {
        OnStart.Invoke();
    }

    public void PrepareGame()
    {
        InstantiatePlayer(_spawnLocation.transform);
        Utilities.RunLater(() => StartPlaying(), 1f, this);
    }

    private void InstantiatePlayer(Transform location)
    {
        if (_ball != null)
        {
            DestroyObject(_ball);
        }

        BallPrefab.transform.localPosition = Vector3.zero;

        _ball = GameObject.Instantiate(BallPrefab, transform);
        // The ball is parented to this controller and placed at the marker's local position, not
        // its world position.
        _ball.transform.localPosition = location.localPosition;
    }


    public void ContinuePlaying()
    {
        InstantiatePlayer(continueSpawnLocation);

        OnContinuePlaying.Invoke();
    }


    public void StartPlaying()
    {
        Debug.Log("Game Started Playing!");
        // Requires a ball to exist; PrepareGame or ContinuePlaying must have spawned one first.
        _ball.GetComponent<PlayerController>().IsGameStarted = true;
        OnStartPlaying.Invoke();
    }

    public void StopGame()
    {
        OnStopPlaying.Invoke();
    }
}
