/*
 * Keeps one shared instance that holds the balls and the turrets currently exerting force. On
 * every physics step, each active turret pushes each ball away if blue or pulls it in if red, with
 * strenght divided by the squared distance raised to pow. PhysicBall adds and removes entries as
 * turrets are captured and released and as a ball leaves play, and it raises strenght on each
 * goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerGameController : MonoBehaviour
{
    public static TowerGameController instance;

    [SerializeField]
    private List<Rigidbody2D> balls;
    public List<GameObject> towers;

    [SerializeField]
    private float strenght, pow;

    /// <summary>
    /// A second controller destroys its own GameObject, so instance and both lists stay those of
    /// the first.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            balls = new List<Rigidbody2D>();
            towers = new List<GameObject>();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {

    }

    private void FixedUpdate()
    {
        foreach (Rigidbody2D rb in balls)
        {
            foreach (GameObject tower in towers)
            {
                if (tower.activeSelf)
                {

                    Vector3 direction = (rb.transform.position - tower.transform.position).normalized;

                    // The horizontal part is scaled by 0.8, which weakens the turret effect along
                    // x. With strenght 1 and pow 1, a ball 2 units away gets a force of 1 / 4 =
                    // 0.25.
                    direction = new Vector3(direction.x * 0.8f, direction.y, 0);

                    if (tower.GetComponent<Tower>().isBlue())
                    {
                        rb.AddForce(strenght * direction / Mathf.Pow((rb.transform.position - tower.transform.position).sqrMagnitude, pow));
                    }
                    else
                    {
                        rb.AddForce(strenght * -direction / Mathf.Pow((rb.transform.position - tower.transform.position).sqrMagnitude, pow));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepts only positions strictly inside x ±7.5 and y ±4.5. A true result means the turret was
    /// queued, not yet added, and the delayed check may still skip it.
    /// </summary>
    public bool AddTower(GameObject tower)
    {
        if (tower.transform.position.x < 7.5)
        {
            if (tower.transform.position.x > -7.5)
            {
                if (tower.transform.position.y > -4.5)
                {
                    if (tower.transform.position.y < 4.5)
                    {
                        StartCoroutine(AddTowerDelay(tower, 1));
                        return true;
                    }
                }
            }
        }

        return false;
    }

    IEnumerator AddTowerDelay(GameObject tower, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // Guards against a turret queued twice within the delay, and one captured (hidden) or
        // destroyed while it waited.
        if (tower != null && tower.activeSelf && !towers.Contains(tower))
            towers.Add(tower);
    }

    public void AddBall(Rigidbody2D ball)
    {
        balls.Add(ball);
    }

    public void RemoveTower(GameObject tower)
    {
        towers.Remove(tower);
    }

    public void RemoveBall(Rigidbody2D ball)
    {
        balls.Remove(ball);
    }

    /// <summary>
    /// Called on every goal, so each point scales every turret force up by 0.25 times its falloff
    /// term.
    /// </summary>
    public void IncreasePower()
    {
        strenght += 0.25f;
    }

    public void RedistributeTowers()
    {

    }
}
