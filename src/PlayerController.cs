/*
 * Moves a paddle vertically within ±3.5 local units at 10 units per second, using the arrow keys
 * for player 0 and W/S for any other value. It can also steer itself toward the ball due to arrive
 * soonest. Paddle collisions build a counter that unlocks a one-shot power-up sent to the attached
 * Bounce component.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    public int player;

    private KeyCode up, down, powerUp;
    private int score;

    private Rigidbody2D ballBody;

    private Bounce bounce;

    private float energyCounter;
    private float charge;

    private bool energyAvailable;

    [SerializeField]
    private GameObject[] ballList;

    [SerializeField]
    private bool AI;

    [SerializeField]
    private float objectiveY = 0f;

    void Start()
    {
        if (player == 0)
        {
            up = KeyCode.UpArrow;
            down = KeyCode.DownArrow;
            powerUp = KeyCode.RightArrow;
        }
        else
        {
            up = KeyCode.W;
            down = KeyCode.S;
            powerUp = KeyCode.D;
        }

        score = 0;

        bounce = GetComponent<Bounce>();

        energyAvailable = false;

        energyCounter = 0;
    }

    void Update()
    {
        // AI steering also marks every ball as AI-driven, which makes PhysicBall schedule red
        // turret releases after each capture.
        if (AI)
        {
            ballList = GameObject.FindGameObjectsWithTag("Ball");

            float nearestTime = 9999;

            foreach (GameObject go in ballList)
            {
                go.GetComponent<PhysicBall>().isAI = true;

                ballBody = go.GetComponent<Rigidbody2D>();

                // Only balls moving toward -x are tracked. Arrival time is the x gap divided by
                // speed: a ball at x 2, paddle at x -8 and velocity x -5 give 10 / 5 = 2 seconds.
                // If no ball qualifies, objectiveY keeps its last target.
                if (ballBody.velocity.x < 0)
                {
                    if (-(go.transform.position.x - this.transform.position.x) / ballBody.velocity.x < nearestTime)
                    {
                        nearestTime = -(go.transform.position.x - this.transform.position.x) / ballBody.velocity.x;
                        objectiveY = go.transform.position.y;
                    }
                }


            }

            // The AI path and the key handling below both run each frame, so keys can still move
            // an AI paddle.
            if (objectiveY < this.transform.position.y)
            {
                if (this.transform.localPosition.y > -3.5f)
                {
                    this.transform.localPosition -= Vector3.up * 10 * Time.deltaTime;
                }
            }

            if (objectiveY > this.transform.position.y)
            {
                if (this.transform.localPosition.y < 3.5f)
                {
                    this.transform.localPosition += Vector3.up * 10 * Time.deltaTime;
                }
            }
        }



        if (energyAvailable)
        {
            if (Input.GetKeyDown(powerUp))
            {
                
                bounce.SetCharge(2);
                energyAvailable = false;
                energyCounter = 0;
            }
        }

        if (Input.GetKey(down))
        {
            if (this.transform.localPosition.y > -3.5f)
            {
                this.transform.localPosition -= Vector3.up * 10 * Time.deltaTime;
            }
        }

        if (Input.GetKey(up))
        {
            if (this.transform.localPosition.y < 3.5f)
            {
                this.transform.localPosition += Vector3.up * 10 * Time.deltaTime;
            }
        }
    }

    public void BallIn()
    {
        bounce.IncreaseBounce(0);
    }

    /// <summary>
    /// Counting from zero, the seventh collision unlocks the power-up, since the counter must first
    /// pass 5. Hits while it waits keep counting until using it resets the counter.
    /// </summary>
    private void OnCollisionEnter2D()
    {
        if (energyCounter > 5 && !energyAvailable)
        {
            energyAvailable = true;
        }
        else
        {
            energyCounter++;
        }
    }
}
