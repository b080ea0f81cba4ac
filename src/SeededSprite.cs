/*
 * Sets the renderer's sprite to the entry at index i of sprites.
 */
using UnityEngine;

public class SeededSprite : MonoBehaviour {

    public SpriteRenderer sprite;
    public Sprite[] sprites;

    public void SetSprite (int i)
    {
        sprite.sprite = sprites[i];
    }
}
