/*
 * Tiles each child sprite sideways so that it covers the camera's visible width at its depth. In
 * Update, tiles that leave the left edge of the view jump to the far right. The children are
 * collected before any copies exist, so the copies are not tiled again. The width comes from
 * fieldOfView, so this expects a perspective Camera.main.
 */
using System.Collections.Generic;
using UnityEngine;

public class Repeater : MonoBehaviour
{
    private List<SpriteRenderer> renderersToRepeat = new List<SpriteRenderer>();
    private Dictionary<SpriteRenderer, SpriteRenderer[]> repeaters = new Dictionary<SpriteRenderer, SpriteRenderer[]>();
    
    void Start()
    {
        Setup();
    }

    private void Setup()
    {
        foreach (Transform child in transform)
        {
            var renderer = child.gameObject.GetComponent<SpriteRenderer>();
            if (renderer == null)
                continue;
            
            renderersToRepeat.Add(renderer);
        }
        
        foreach (var renderer in renderersToRepeat)
        {
            DuplicateRenderer(renderer);
        }
    }

    private void DuplicateRenderer(SpriteRenderer renderer)
    {
        var go = renderer.gameObject;
        
        var camera = Camera.main;
        // Frustum height at depth d is 2·d·tan(fov/2). For d=10 and fov=60 this is about 11.55,
        // and with a 16:9 aspect the width is about 20.5.
        float height = 2.0f * Mathf.Abs(camera.transform.position.z - go.transform.position.z) * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float width = height * camera.aspect;

        // With a 20.5 wide view and a sprite 5 wide, repeats is ceil(4.1)=5, giving six tiles that
        // span 30 units.
        int repeats = Mathf.CeilToInt(width / renderer.bounds.size.x);

        var repeaterArray = new SpriteRenderer[repeats + 1];
        for (; repeats > 0; repeats--)
        {
            var newGo = Instantiate(go);
            var pos = go.transform.position;
            pos.x += renderer.bounds.size.x * repeats;
            newGo.transform.position = pos;
            // The parent is set after the world position, so the copy keeps that world position.
            newGo.transform.parent = go.transform.parent;
            repeaterArray[repeats] = newGo.GetComponent<SpriteRenderer>();
        }

        // After the loop repeats is 0, so the original goes in slot 0 and the copies fill slots 1
        // to repeats.
        repeaterArray[repeats] = renderer;
        repeaters[renderer] = repeaterArray;
    }

    private void Update()
    {
        var camera = Camera.main;
        
        foreach (var pair in repeaters)
        {
            foreach (var value in pair.Value)
            {
                float height = 2.0f * Mathf.Abs(camera.transform.position.z - value.transform.position.z) * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float width = height * camera.aspect;

                // A tile whose right edge has passed the left view edge moves right by tile count
                // times width, for example 6·5=30, which places it just past the last tile.
                if (value.bounds.max.x < Camera.main.transform.position.x - width / 2)
                    value.gameObject.SetX(value.gameObject.transform.position.x + pair.Value.Length * value.bounds.size.x);
            }
        }
    }   
}
