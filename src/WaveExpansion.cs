/*
 * Animates a pulse sprite. When atract is false it grows by 0.8 per second while fading and
 * restarts at scale 0.15. When atract is true it shrinks while turning opaque and restarts at
 * scale 1, transparent.
 */
using UnityEngine;

public class WaveExpansion : MonoBehaviour
{
    private SpriteRenderer spr;

    public bool atract;

    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (!atract)
        {

            this.transform.localScale += Time.deltaTime * Vector3.one * .8F;
            // Subtracting Color.black lowers only alpha, by 0.03 per frame, so the fade speed
            // depends on frame rate.
            spr.color -= Color.black * 0.03F;

            // Growing from 0.15 to just past 1 takes about 1.06 seconds.
            if (this.transform.localScale.x > 1)
            {
                this.transform.localScale = 0.15f * Vector3.one;
                spr.color = new Color(241, 255, 0);
            }
        }
        else
        {
            this.transform.localScale -= Time.deltaTime * Vector3.one * .8F;
            spr.color += Color.black * 0.01F;

            if (this.transform.localScale.x < 0f)
            {
                this.transform.localScale = 1f * Vector3.one;
                spr.color = new Color(241, 255, 0, 0);
            }
        }
    }
}
