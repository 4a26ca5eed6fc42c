/*
 * Shows a floating "+3" or "-3" sprite. Assigning text picks the sprite and starts Move, which
 * raises the object one unit while fading it out over one second, then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlusPoisonEffect : MonoBehaviour
{
    public Sprite add3;
    public Sprite sub3;
    public string text
    {
        set
        {
            SpriteRenderer spr = GetComponent<SpriteRenderer>();
            // Any other string keeps the current sprite but still runs the animation.
            switch (value)
            {
                case "-3":
                    spr.sprite = sub3;
                    break;
                case "+3":
                    spr.sprite = add3;
                    break;
            }

            StartCoroutine(Move(spr));
        }
    }

    IEnumerator Move(SpriteRenderer render)
    {
        Color col = render.color;
        Vector3 startPos = transform.position;
        Vector3 endPos = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);

        float t = 0;
        while (t < 1)
        {
            // Unscaled time keeps the effect moving and fading even while Time.timeScale is 0.
            t += Time.unscaledDeltaTime;
            transform.position = Vector3.Lerp(startPos, endPos, t);
            render.color = new Color(col.r, col.g, col.b, (1 - t));
            yield return null;
        }
        Destroy(gameObject);
    }
}
