// Stand-in for Super Text Mesh (text asset-store plugin): SuperTextMesh keeps its text and colour; STMWaveData/STMWaveControl hold wave settings that the game's own VertexWave reads. Nothing is drawn. Not the real library.
using System;
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = string.Empty;

    // Colour of the whole text; markup such as <c=yellow> stays inside Text.
    public Color32 color = new Color32(255, 255, 255, 255);

    public string Text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}

// One wave: per axis a curve sampled along time (speed) and along the text (density), scaled by
// strength. A blank wave has flat curves, so it moves nothing.
[Serializable]
public class STMWaveControl
{
    public AnimationCurve curveX = new AnimationCurve();
    public AnimationCurve curveY = new AnimationCurve();
    public AnimationCurve curveZ = new AnimationCurve();
    public Vector3 speed = Vector3.one;
    public Vector3 density = Vector3.one;
    public Vector3 strength = Vector3.zero;
    public float offset;
}

public class STMWaveData : ScriptableObject
{
    public STMWaveControl main = new STMWaveControl();
}
