/*
 * Animates a TextMeshPro text by moving each visible character's quad every frame along three
 * curves from an STMWaveData. Start takes an unmodified copy of the vertex data. The copy is taken
 * again whenever the TextMeshPro change event reports this text. Each frame writes displaced
 * positions computed from that copy into the live mesh and uploads it. Working from the copy stops
 * the displacements from adding up frame after frame.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class VertexWave : MonoBehaviour
{
    private TMP_Text m_TextComponent;
    private bool hasTextChanged;

    public STMWaveData wave;

    private TMP_TextInfo textInfo;
    private Matrix4x4 matrix;

    private TMP_MeshInfo[] cachedMeshInfo;

    void Awake()
    {
        m_TextComponent = GetComponent<TMP_Text>();
    }

    void OnEnable()
    {
        // Subscribe to event fired when text object has been regenerated.
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
    }

    void OnDisable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
    }

    void Start()
    {

        // Forcing the mesh update fills textInfo and its vertex arrays before the copy is taken.
        m_TextComponent.ForceMeshUpdate();
        textInfo = m_TextComponent.textInfo;

        hasTextChanged = true;

        cachedMeshInfo = textInfo.CopyMeshInfoVertexData();
    }

    void ON_TEXT_CHANGED(Object obj)
    {
        // The event fires for every TextMeshPro object, so only a change to this component
        // triggers a new copy on the next Update.
        if (obj == m_TextComponent)
            hasTextChanged = true;

    }

    void Update()
    {
        // Update Geometry
        if (hasTextChanged)
        {
            // Update Geometry
            cachedMeshInfo = textInfo.CopyMeshInfoVertexData();

            hasTextChanged = false;
        }

        int characterCount = textInfo.characterCount;


        if (characterCount == 0) return;

        for (int i = 0; i < characterCount; i++)
        {
            TMP_CharacterInfo charInfo = textInfo.characterInfo[i];

            if (!charInfo.isVisible)
                continue;

            int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;

            int vertexIndex = textInfo.characterInfo[i].vertexIndex;

            // Get a reference to the vertices array.
            Vector3[] vertices = cachedMeshInfo[materialIndex].vertices;

            // Vertices 0 and 2 are opposite corners of the quad, so their average is its center.
            // For example, corners (0,0) and (10,20) give (5,10). The cast to Vector2 drops z.
            Vector2 charMidBasline = (vertices[vertexIndex + 0] + vertices[vertexIndex + 2]) / 2;

            Vector3 offset = charMidBasline;

            Vector3[] destinationVertices = textInfo.meshInfo[materialIndex].vertices;

            // Shifting the corners so that the center sits at the origin lets the matrix act
            // around the character's center; the offset is added back afterwards.
            destinationVertices[vertexIndex + 0] = vertices[vertexIndex + 0] - offset;
            destinationVertices[vertexIndex + 1] = vertices[vertexIndex + 1] - offset;
            destinationVertices[vertexIndex + 2] = vertices[vertexIndex + 2] - offset;
            destinationVertices[vertexIndex + 3] = vertices[vertexIndex + 3] - offset;

            float t = Time.time;

            // Each axis samples its curve at time times speed, plus offset times 6, plus the
            // character's x center times density divided by point size, so neighbouring characters
            // move at different phases. For example, with pointSize 10, density 1 and x 20, that
            // term is 2. The result is scaled by strength and point size, so the motion grows with
            // the font.
            Vector3 wavePos = new Vector3(wave.main.curveX.Evaluate(t * wave.main.speed.x + wave.main.offset * 6f + offset.x * wave.main.density.x / charInfo.pointSize) * wave.main.strength.x * charInfo.pointSize,
                                           wave.main.curveY.Evaluate(t * wave.main.speed.y + wave.main.offset * 6f + offset.x * wave.main.density.y / charInfo.pointSize) * wave.main.strength.y * charInfo.pointSize,
                                            wave.main.curveZ.Evaluate(t * wave.main.speed.z + wave.main.offset * 6f + offset.x * wave.main.density.z / charInfo.pointSize) * wave.main.strength.z * charInfo.pointSize);

            // With zero rotation and unit scale this matrix only translates by wavePos.
            matrix = Matrix4x4.TRS(wavePos, Quaternion.Euler(0, 0, 0), Vector3.one);


            destinationVertices[vertexIndex + 0] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 0]);
            destinationVertices[vertexIndex + 1] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 1]);
            destinationVertices[vertexIndex + 2] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 2]);
            destinationVertices[vertexIndex + 3] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 3]);


            destinationVertices[vertexIndex + 0] += offset;
            destinationVertices[vertexIndex + 1] += offset;
            destinationVertices[vertexIndex + 2] += offset;
            destinationVertices[vertexIndex + 3] += offset;


        }

        // Upload Mesh Data
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            // Every sub-mesh, one per material, gets its edited vertices assigned and re-sent to
            // the renderer each frame.
            textInfo.meshInfo[i].mesh.vertices = textInfo.meshInfo[i].vertices;
            m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
        }
    }

}
