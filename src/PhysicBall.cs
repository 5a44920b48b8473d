/*
 * Drives a match ball. It takes the color of the paddle that last hit it and drifts under a
 * constant force. It captures turrets it passes through into a stock for its current color, and
 * that side can drop them back behind the ball. Capture and release both go through
 * TowerGameController.instance, which also holds this ball for the turret force pass; the ball
 * joins that list in Start and leaves it when a side wins. Goals arrive as collisions with a
 * LoseArea: the point is awarded and a win is checked, and if nobody has won the ball is recolored
 * and recentered.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhysicBall : MonoBehaviour
{
    [SerializeField]
    private Score score0, score1;

    Rigidbody2D rb;
    [SerializeField]
    private GameObject catchedTower;

    /// <summary>
    /// Turrets captured per color; index 0 is the next one released and the one the side's
    /// indicator sprite reflects.
    /// </summary>
    private List<GameObject> blueCatchedTower, redCatchedTower;

    private SpriteRenderer spriteRenderer;

    private bool isBlue;

    [SerializeField]
    private TrailRenderer blueTrail, redTrail;

    public bool isAI;

    public Text redTowers, blueTowers;

    private int nonPlayerHits;

    [SerializeField]
    private GameObject winMessage;

    [SerializeField]
    private Text winText;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        // Without this registration the controller's force pass never acts on this ball.
        TowerGameController.instance.AddBall(GetComponent<Rigidbody2D>());
        blueCatchedTower = new List<GameObject>();
        redCatchedTower = new List<GameObject>();
        // Launch impulse of 10 along +x; after that, motion comes from collisions, the drift in
        // FixedUpdate and turret forces.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(10f, 0f), ForceMode2D.Impulse);
        nonPlayerHits = 0;

        gameEnded = false;
    }

    /// <summary>
    /// Drops the next stocked turret 0.6 units behind the ball, opposite its velocity, so callers
    /// must ensure the list is not empty. It leaves the stock only if the controller accepts the
    /// spot (inside x ±7.5, y ±4.5). For example, a ball at (7.2, 0) with velocity (-5, 0) puts it
    /// at (7.8, 0), which is rejected, so the turret stays stocked and hidden. An accepted turret
    /// is shown at once but joins the force pass only after the controller's one-second delay.
    /// </summary>
    private void ReleaseTower(List<GameObject> colorList, Text textToReplace)
    {
        GameObject go = colorList[0];
        // With zero velocity the offset is zero and the turret lands on the ball itself.
        go.transform.position = this.transform.position - new Vector3(rb.velocity.x, rb.velocity.y).normalized * 0.6f;
        if (TowerGameController.instance.AddTower(go))
        {
            colorList.RemoveAt(0);

            go.SetActive(true);
            go = null;
            textToReplace.text = colorList.Count.ToString();
            PlaySound(turretPlaced);
        }
    }

    public AudioClip goal, bounce, turretCaptured, turretPlaced;

    public SpriteRenderer blueSprite, redSprite;

    public Sprite attractSprite, repelSprite;

    void Update()
    {
        // A human side can release only while the ball carries its color: Left Arrow for blue, A
        // for red.
        if (Input.GetKeyDown(KeyCode.LeftArrow) && isBlue)
        {
            if (blueCatchedTower.Count > 0)
            {
                ReleaseTower(blueCatchedTower, blueTowers);
            }
        }
        if (Input.GetKeyDown(KeyCode.A) && !isBlue)
        {
            if (redCatchedTower.Count > 0)
            {
                ReleaseTower(redCatchedTower, redTowers);
            }
        }

        // The indicators preview the next release: a blue turret repels balls and a red one
        // attracts them in the controller's force pass, and an empty stock clears the sprite.
        if(redCatchedTower.Count > 0 ){
            if(redCatchedTower[0].GetComponent<Tower>().isBlue())
            {
                redSprite.sprite = repelSprite;
            }
            else
            {
                redSprite.sprite = attractSprite;
            }
        }
        else{
            redSprite.sprite = null;
        }
        
        if(blueCatchedTower.Count > 0 ){
            if(blueCatchedTower[0].GetComponent<Tower>().isBlue())
            {
                blueSprite.sprite = repelSprite;
            }
            else
            {
                blueSprite.sprite = attractSprite;
            }
        }
        else{
            blueSprite.sprite = null;
        }

        // After a win the ball is held still every frame, and Return goes back to the main menu.
        if(gameEnded)
        {
            rb.velocity = Vector2.zero;

            if(Input.GetKeyDown(KeyCode.Return))
            {
                WavongSceneManager.BackToMainMenu();
            }
        }
    }

    /// <summary>
    /// Constant drift of 2 per physics step, leftward while blue and rightward while red.
    /// </summary>
    private void FixedUpdate()
    {
        if (isBlue)
        {
            rb.AddForce(Vector2.left * 2f);
        }
        else
        {
            rb.AddForce(Vector2.right * 2f);
        }
    }

    /// <summary>
    /// Runs when the goal camera shake finishes; by then the goal handler has set the new color, so
    /// only that color's trail comes back.
    /// </summary>
    private void TurnTrailOn()
    {
        if (isBlue)
            blueTrail.time = 3f;
        else
            redTrail.time = 3f;
    }

    private bool gameEnded;

    private void OnCollisionEnter2D(Collision2D c)
    {
        if (c.gameObject.CompareTag("LoseArea"))
        {
            c.gameObject.GetComponent<LoseArea>().player.BallIn();
            TowerGameController.instance.IncreasePower();
            // Both trails are cut so the jump back to the origin leaves no streak.
            blueTrail.time = 0.0f;
            redTrail.time = 0.0f;
            Camera.main.DOShakePosition(.3f, .5f, 50, 90).OnComplete(TurnTrailOn);

            // A goal at positive x scores for score0, which the win text calls red; otherwise it
            // scores for score1, called blue.
            if (transform.position.x > 0)
            {
                score0.IncreaseScore();
            }
            else
            {
                score1.IncreaseScore();
            }

            // A win needs 11 or more with a lead of at least 3; a 11–9 score continues until the
            // lead is reached.
            if (score0.score >= 11 && (score0.score - score1.score) > 2)
            {
                winMessage.SetActive(true);
                winText.text = "Red Player Wins";
                winText.color = Color.red;
                TowerGameController.instance.RemoveBall(GetComponent<Rigidbody2D>());
                gameEnded = true;
            }
            else if (score1.score >= 11 && (score1.score - score0.score) > 2)
            {
                winMessage.SetActive(true);
                winText.text = "Blue Player Wins";
                winText.color = Color.blue;
                TowerGameController.instance.RemoveBall(GetComponent<Rigidbody2D>());
                gameEnded = true;
            }
            else
            {
                // No winner yet, so the ball takes the color of the side it scored on (positive x
                // gives blue) and restarts at the origin with mass 0.9.
                if (transform.position.x > 0)
                {
                    spriteRenderer.color = new Color(0f, 0f, 0.78f, 1f);
                    isBlue = true;
                }
                else
                {
                    spriteRenderer.color = new Color(0.78f, 0f, 0f, 1f);
                    isBlue = false;
                }

                transform.position = Vector3.zero;
                this.GetComponent<Rigidbody2D>().mass = 0.9f;
                nonPlayerHits = 0;
            }

            PlaySound(goal);
            // Returning here keeps a goal from also being handled as a bounce below.
            return;
        }

        if (c.gameObject.CompareTag("Ball"))
        {
            // The other ball is shoved along the reversed first contact normal with an impulse
            // equal to this ball's speed, so a faster hit pushes harder.
            c.gameObject.GetComponent<Rigidbody2D>().AddForce(-c.contacts[0].normal * this.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude, ForceMode2D.Impulse);
        }
        else if (c.gameObject.CompareTag("Player"))
        {
            // Only the object named Player1 turns the ball blue; any other Player-tagged object
            // turns it red, and only the new color's trail is lit.
            if (c.gameObject.name == "Player1")
            {
                spriteRenderer.color = new Color(0f, 0f, 0.78f, 1f);
                isBlue = true;

                blueTrail.time = 3f;
                redTrail.time = 0f;
            }
            else
            {
                spriteRenderer.color = new Color(0.78f, 0f, 0f, 1f);
                isBlue = false;

                blueTrail.time = 0f;
                redTrail.time = 3f;
            }

            PlaySound(bounce);
        }
        else
        {
            PlaySound(bounce);
        }

        if (!c.gameObject.CompareTag("Player") && !c.gameObject.CompareTag("LoseArea"))
        {
            nonPlayerHits++;

            if (nonPlayerHits == 10)
            {
                nonPlayerHits = 0;
            }
        }
    }

    /// <summary>
    /// Capture hides the turret and drops it from the force pass at once, then adds it to the stock
    /// of the ball's current color.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.CompareTag("Tower"))
        {
            c.gameObject.SetActive(false);
            TowerGameController.instance.RemoveTower(c.gameObject);
            PlaySound(turretCaptured);

            if (isBlue == false)
            {
                redCatchedTower.Add(c.gameObject);
                redTowers.text = redCatchedTower.Count.ToString();
            }
            else
            {
                blueCatchedTower.Add(c.gameObject);
                blueTowers.text = blueCatchedTower.Count.ToString();
            }

            // When an AI paddle has marked this ball, the ball answers with a release after a
            // random 0.5 to 2 seconds; putTower draws only from the red stock.
            if (isAI)
            {
                Invoke("putTower", Random.Range(0.5f, 2f));
            }
        }
    }

    public bool isblue()
    {
        return isBlue;
    }

    public void putTower()
    {
        if (redCatchedTower.Count > 0)
        {
            ReleaseTower(redCatchedTower, redTowers);
        }
    }

    /// <summary>
    /// All sounds share one AudioSource, so a new clip cuts off the one playing.
    /// </summary>
    void PlaySound(AudioClip clip)
    {
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
    }
}
