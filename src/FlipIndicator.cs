/*
 * For a flip count of 1 to 3, fades in the matching mesh and emits a burst of particles. Hide
 * fades all meshes out.
 */
using UnityEngine;

public class FlipIndicator : MonoBehaviour
{
    public MeshRenderer[] meshes;
    public ParticleSystem[] particles;

    public void SetFlip(int flip)
    {
        if (flip > 3) return;

        // Flip counts are 1-based, so flip 2 uses index 1; flip must be at least 1.
        var mesh = meshes[flip - 1];

        LeanTween.alpha(mesh.gameObject, 1f, 0.25f);

        var particle = particles[flip - 1];
        particle.Emit(10);
    }

    public void Hide()
    {
        foreach (var mesh in meshes)
            LeanTween.alpha(mesh.gameObject, 0f, 0.25f);
    }
}
