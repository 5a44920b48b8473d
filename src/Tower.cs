/*
 * Marks a turret as blue, which the controller uses to repel balls, or red, which attracts them.
 * It registers itself with the controller at start and recolors its sprite when setBlue changes
 * its color.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    [SerializeField]
    private bool blue;

    [SerializeField]
    private SpriteRenderer sr;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();

        TowerGameController.instance.AddTower(this.gameObject);
    }

    public bool isBlue()
    {
        return blue;
    }

    public void setBlue(bool b)
    {
        blue = b;

        if (blue)
        {
            sr.color = Color.blue;
        }
        else
        {
            sr.color = Color.red;
        }
    }
}
