using UnityEngine;

/// <summary>
/// Kicks every ball that hits the paddle away from it; a charge boosts the next kick only.
/// </summary>
public class Bounce : MonoBehaviour
{
    [SerializeField]
    private float strength;

    private float charge = 1f;

    public void SetCharge(float c)
    {
        charge = c;
    }

    public void IncreaseBounce(float amount)
    {
        strength += amount;
    }

    private void OnCollisionEnter2D(Collision2D c)
    {
        if (c.gameObject.CompareTag("Ball"))
        {
            c.gameObject.GetComponent<Rigidbody2D>().AddForce(-c.contacts[0].normal * strength * charge, ForceMode2D.Impulse);
            charge = 1f;
        }
    }
}
