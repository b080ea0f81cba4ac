/*
 * A pooled debris sprite that takes a random sprite at double scale when enabled, and returns
 * itself to the pool once it leaves the track's current x range.
 */
using UnityEngine;

public class CarDebris : MonoBehaviour
{
    public Sprite[] allDebris;
    public SpriteRenderer spriteRenderer;
    public Rigidbody2D body;

    private bool released;

    void OnEnable()
    {
        spriteRenderer.sprite = allDebris[Random.Range(0, allDebris.Length)];
        transform.localScale = new Vector3(2, 2, 2);


        // Cleared on each enable, so a reused instance can be released again.
        released = false;
    }

    void Update()
    {
        if (released)
            return;

        var pos = body.transform.position;

        if (pos.x < Game.singleton.trackGen.currentMinX ||
            body.transform.position.x > Game.singleton.trackGen.currentMaxX)
        {
            // Set before release so the same activation never releases twice.
            released = true;
            PoolSystem.singleton.Release(gameObject);
        }
    }

    public void SetDriver(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
        // A driver sprite replaces the random debris sprite and uses unit scale instead of double.
        transform.localScale = Vector3.one;
    }
}
