// Stand-in for TextMesh Pro's VertexJitter example effect: a plain component; no text is drawn, so nothing jitters. Not the real library.
using UnityEngine;

public class VertexJitter : MonoBehaviour
{
}
