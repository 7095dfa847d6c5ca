// Stand-in for Unity's rendering components, not Unity itself: they hold their state and nothing is drawn.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;
        public Material material { get => own ?? (own = new Material()); set => own = value; }
        public Bounds bounds => Collider.Box(transform, Vector3.zero, Vector3.one);
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public Vector3 GetPosition(int index) => points[index];

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < Math.Min(positions.Length, points.Length); i++) points[i] = positions[i];
        }
    }

    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }
        /// <summary>
        /// Emit only counts. Nothing is simulated, so particleCount never drops as Unity's does
        /// when particles die.
        /// </summary>
        public void Emit(int count) => particleCount += count;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// Fixed at 800 by 600 here; Unity reports the real render target size.
        /// </summary>
        public int pixelWidth => 800;
        public int pixelHeight => 600;

        /// <summary>A perspective ray from the camera's pose through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((2 * pos.x / pixelWidth - 1) * t * pixelWidth / pixelHeight, (2 * pos.y / pixelHeight - 1) * t, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Straight lines between keys, held at the ends, 0 with none.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                // Interpolation here is linear, whereas Unity evaluates keys as cubic Hermite
                // curves using their tangents.
                if (time <= b.time) return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return keys[keys.Length - 1].value;
        }
    }
}
