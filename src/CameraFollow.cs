/*
 * Moves the camera toward the object tagged "Ball" every physics step. Both axes are eased with
 * Lerp and the result is clamped to the minXAndY–maxXAndY box. The ball is looked up lazily while
 * unassigned, and tracking starts on the step after it is found.
 */
using UnityEngine;
using RoboRyanTron.Unite2017.Variables;

public class CameraFollow : MonoBehaviour
{
    [SerializeField]
    private BoolVariable isPlayerDead;

    public Vector2 maxXAndY, minXAndY;
    public float xMargin = 1f, yMargin = 1f, xSmooth = 8f, ySmooth = 8f;

    [SerializeField]
    private Transform player;



    private bool CheckXMargin()
    {
        return Mathf.Abs(transform.position.x - player.position.x) > xMargin;
    }

    private bool CheckYMargin()
    {
        return Mathf.Abs(transform.position.y - player.position.y) > yMargin;
    }

    private void FixedUpdate()
    {
        TrackPlayer();
    }

    private void TrackPlayer()
    {
        if (player == null)
        {
            // Returns after assigning, so the first frame with a ball only finds it and does not
            // move the camera.
            if (GameObject.FindGameObjectWithTag("Ball") != null)
            {
                player = GameObject.FindGameObjectWithTag("Ball").transform;
            }
            return;
        }

        float targetX = transform.position.x;
        float targetY = transform.position.y;

        // Follow the ball upon death

        if (isPlayerDead.Value == true)
        {
            // When dead, a fixed easing rate of 3 is used and the 2-unit lead is dropped, so the
            // camera centres on the ball.
            targetX = Mathf.Lerp(transform.position.x, player.position.x, 3f * Time.deltaTime);
        }
        else
        {
            // Aims 2 units ahead of the ball. With xSmooth 8 and a step of 0.02, the camera closes
            // 16% of the gap per step.
            targetX = Mathf.Lerp(transform.position.x, player.position.x + 2, xSmooth * Time.deltaTime);
        }

        // Targets 2.8 units above the ball, so the ball sits below the camera centre.
        targetY = Mathf.Lerp(transform.position.y, player.position.y + 2.8f, ySmooth * Time.deltaTime);

        targetX = Mathf.Clamp(targetX, minXAndY.x, maxXAndY.x);
        targetY = Mathf.Clamp(targetY, minXAndY.y, maxXAndY.y);

        transform.position = new Vector3(targetX, targetY, transform.position.z);
    }
}
