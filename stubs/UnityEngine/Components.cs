// Stand-in for UnityEngine: plain engine components (audio, animator, renderers, particles, 2D bodies and joints, canvas) that keep what code sets; nothing is simulated, drawn or played. Not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>No sound: Play and PlayDelayed make isPlaying true until Stop or Pause.</summary>
    public class AudioSource : Behaviour
    {
        private bool m_IsPlaying;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying => m_IsPlaying;

        public void Play() => m_IsPlaying = true;
        public void PlayDelayed(float delay) => m_IsPlaying = true;

        public void Stop()
        {
            m_IsPlaying = false;
            time = 0f;
        }

        public void Pause() => m_IsPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    /// <summary>No animation: Play does nothing.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }
    }

    /// <summary>
    /// Draws nothing. bounds is the world box of the local geometry (the sprite, or the mesh of a
    /// MeshFilter) through the transform; a renderer without geometry has a zero box at its position.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        [NonSerialized]
        private Material m_Instance;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material[] sharedMaterials
        {
            get => (Material[])m_SharedMaterials.Clone();
            set
            {
                m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instance = null;
            }
        }

        public Material sharedMaterial
        {
            get => m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null;
            set
            {
                // A new array each time: an Instantiate copy may share the old one.
                var materials = new Material[Math.Max(1, m_SharedMaterials.Length)];
                Array.Copy(m_SharedMaterials, materials, m_SharedMaterials.Length);
                materials[0] = value;
                m_SharedMaterials = materials;
                m_Instance = null;
            }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    Material shared = sharedMaterial;
                    var copy = shared != null ? new Material(shared) : new Material();
                    copy.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                    sharedMaterial = copy;
                    m_Instance = copy;
                }
                return m_Instance;
            }
            set
            {
                sharedMaterial = value;
                m_Instance = value;
            }
        }

        public Bounds bounds
        {
            get
            {
                Bounds? local = LocalBounds();
                if (local == null)
                    return new Bounds(transform.position, Vector3.zero);
                Vector3 lo = local.Value.min, hi = local.Value.max;
                var world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y,
                        (i & 4) != 0 ? hi.z : lo.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        /// <summary>The box of the drawn geometry in local space, or null when there is none.</summary>
        protected virtual Bounds? LocalBounds() => null;
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds? LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null)
                return null;
            return filter.sharedMesh.bounds;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        protected override Bounds? LocalBounds()
        {
            if (sprite == null)
                return null;
            return sprite.bounds;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    /// <summary>No particles are simulated; Emit adds to particleCount and the emission settings are kept.</summary>
    public class ParticleSystem : Component
    {
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Particles emitted by Emit so far (none die here).</summary>
        public int particleCount { get; private set; }

        public void Emit(int count)
        {
            if (count > 0)
                particleCount += count;
        }

        /// <summary>A handle onto its system: setting a member on a copy changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get => m_System.m_EmissionEnabled;
                set => m_System.m_EmissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => m_System.m_RateOverTime;
                set => m_System.m_RateOverTime = value;
            }
        }

        public struct MinMaxCurve
        {
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_ConstantMax = constant;
            }

            public float constantMax
            {
                get => m_ConstantMax;
                set => m_ConstantMax = value;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    /// <summary>
    /// Physics2D simulates nothing: the body keeps what code sets. position and rotation are the
    /// transform's. Forces change the velocity as Unity's solver would in one step: Impulse adds
    /// force / mass, Force adds force / mass * Time.fixedDeltaTime; nothing moves the body.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public Vector2 centerOfMass { get; set; }
        public bool simulated { get; set; } = true;

        /// <summary>Rotational inertia (here taken equal to the mass).</summary>
        public float inertia => mass;

        public Vector2 position
        {
            get => transform.position;
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        /// <summary>Degrees about z, read from and written to the transform.</summary>
        public float rotation
        {
            get => transform.eulerAngles.z;
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mass <= 0f)
                return;
            float step = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            velocity += force / mass * step;
        }

        public void AddRelativeForce(Vector2 relativeForce) => AddRelativeForce(relativeForce, ForceMode2D.Force);

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode)
        {
            Vector2 world = Quaternion.Euler(0f, 0f, rotation) * (Vector3)relativeForce;
            AddForce(world, mode);
        }

        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (inertia <= 0f)
                return;
            float step = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            angularVelocity += torque / inertia * step * Mathf.Rad2Deg;
        }

        public void WakeUp()
        {
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }
    }

    public class TargetJoint2D : Joint2D
    {
        public Vector2 target { get; set; }
    }

    public class Effector2D : Behaviour
    {
    }

    public class PlatformEffector2D : Effector2D
    {
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }
}
