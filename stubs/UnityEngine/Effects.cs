// Stand-in for the Unity engine (UnityEngine): effects - WindZone, Cloth, ParticleSystem (wind
// carried to particles each physics step), renderers, Camera, audio and Gizmos (nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WindZone : Component
    {
        public float windMain { get; set; } = 1f;
    }

    public struct ClothSkinningCoefficient
    {
        public float maxDistance;
    }

    public class Cloth : Component
    {
        ClothSkinningCoefficient[] coefficientList = new ClothSkinningCoefficient[0];

        public bool enabled { get; set; } = true;
        public Vector3 externalAcceleration { get; set; }

        // A copy each way, as Unity.
        public ClothSkinningCoefficient[] coefficients
        {
            get { return (ClothSkinningCoefficient[])coefficientList.Clone(); }
            set { coefficientList = (ClothSkinningCoefficient[])value.Clone(); }
        }
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
        }

        readonly List<Particle> particles = new List<Particle>();

        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public int maxParticles { get; set; } = 1000;
        public float emissionRate { get; set; } = 10f;

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                Particle p = new Particle();
                p.position = transform.position;
                p.velocity = transform.forward * startSpeed;
                p.remainingLifetime = startLifetime;
                particles.Add(p);
            }
        }

        public int GetParticles(Particle[] target)
        {
            int n = Math.Min(target.Length, particles.Count);
            for (int i = 0; i < n; i++) target[i] = particles[i];
            return n;
        }

        public void SetParticles(Particle[] source, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < source.Length && i < maxParticles; i++) particles.Add(source[i]);
        }

        // Each step every WindZone pushes every live particle along its forward by windMain per second.
        internal static void Step(List<GameObject> scene, float dt)
        {
            List<WindZone> winds = new List<WindZone>();
            List<ParticleSystem> systems = new List<ParticleSystem>();
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is WindZone) winds.Add((WindZone)c);
                    else if (c is ParticleSystem) systems.Add((ParticleSystem)c);
                }
            }
            Vector3 wind = Vector3.zero;
            foreach (WindZone w in winds) wind += w.transform.forward * w.windMain * dt;
            foreach (ParticleSystem ps in systems)
            {
                for (int i = ps.particles.Count - 1; i >= 0; i--)
                {
                    Particle p = ps.particles[i];
                    p.remainingLifetime -= dt;
                    if (p.remainingLifetime <= 0f)
                    {
                        ps.particles.RemoveAt(i);
                        continue;
                    }
                    p.velocity += wind;
                    p.position += p.velocity * dt;
                    ps.particles[i] = p;
                }
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];


        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public Vector3 GetPosition(int index) => positions[index];

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Length; i++) positions[i] = newPositions[i];
        }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        // The first enabled Camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Player.SceneObjects())
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    foreach (Component c in go.components)
                        if (c is Camera && ((Camera)c).enabled) return (Camera)c;
                }
                return null;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            // Instead of playing sound, this stub only writes the clip's name to the console and
            // ignores the position. Unity creates a temporary audio source at that point, plays
            // the clip, and removes the source when it ends.
            Console.WriteLine("PlayClipAtPoint " + clip.name);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// This stub draws nothing. Unity draws a solid sphere in the Scene view in the current
        /// Gizmos.color.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
