// A plain stand-in for the Unity engine (see Scene.cs): its math, physics, rendering and audio parts,
// with the members that the project calls. There is no renderer: a render texture holds what it was
// made with. Every collider is its transform's unit quad; a Rigidbody falls and stops on a collider
// one unit below its centre; a NavMeshAgent walks straight at its destination. Audio plays for a
// clip's length. PNG files are written and read by BigGustave.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right => new Vector2(1f, 0f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public void Normalize() => this = normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Unscale(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

        /// <summary>A critically damped spring toward target over about smoothTime seconds.</summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // Unlike Unity's SmoothDamp, this has no maximum speed and no guard against
            // overshooting the target. A smoothTime of zero is also not raised to a small minimum,
            // so it divides by zero.
            float omega = 2f / smoothTime;
            float step = omega * Time.deltaTime;
            float decay = 1f / (1f + step + 0.48f * step * step + 0.235f * step * step * step);
            Vector3 change = current - target;
            Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - temp * omega) * decay;
            return target + (change + temp) * decay;
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Degrees about z, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float half = degrees * Mathf.Deg2Rad / 2f, s = Mathf.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, Mathf.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float value) => Math.Abs(value);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random rand = new System.Random();
        /// <summary>The max is excluded.</summary>
        public static int Range(int min, int max) => min < max ? rand.Next(min, max) : min;
        /// <summary>
        /// Never returns max, since NextDouble stays below 1; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rand.NextDouble() * (max - min);
    }

    public static class Debug
    {
        /// <summary>
        /// Prints to standard output and ignores context, where Unity writes to its log and can
        /// highlight the context object.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// The working directory, where Unity gives the project's Assets folder in the editor.
        /// </summary>
        public static string dataPath = Directory.GetCurrentDirectory();
        /// <summary>
        /// Always true here; Unity returns false outside play mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public enum CursorLockMode { Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The type is dropped, so adding a component never adds the one it requires, as Unity does.
    /// </summary>
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
    }

    public static class Physics
    {
        /// <summary>The nearest of the active colliders' unit quads (local x, y in -0.5..0.5) on the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~0)
        {
            // Every collider is tested as a two-sided quad, and the default mask takes in every
            // layer. Unity tests real shapes, skips mesh back faces and leaves out the Ignore
            // Raycast layer by default.
            hitInfo = default;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                Transform t = collider.transform;
                Quaternion toLocal = Quaternion.Inverse(t.rotation);
                Vector3 origin = Vector3.Unscale(toLocal * (ray.origin - t.position), t.lossyScale);
                Vector3 direction = Vector3.Unscale(toLocal * ray.direction, t.lossyScale);
                if (Mathf.Abs(direction.z) < 1e-6f)
                    continue;
                float distance = -origin.z / direction.z;
                Vector3 local = origin + direction * distance;
                if (distance < 0f || distance > maxDistance || (hitInfo.collider != null && distance >= hitInfo.distance)
                    || Mathf.Abs(local.x) > 0.5f || Mathf.Abs(local.y) > 0.5f)
                    continue;
                hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * distance, distance = distance,
                                           textureCoord = new Vector2(local.x + 0.5f, local.y + 0.5f) };
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object { }

    /// <summary>A 2-unit tall body of mass 1 with gravity; it stops on a collider 1 unit below its centre.</summary>
    public class Rigidbody : Component
    {
        Vector3 velocity, force;
        Vector3? target;

        public Vector3 position => transform.position;
        public void MovePosition(Vector3 position) => target = position;
        public void AddForce(Vector3 force) => this.force += force;

        internal void Step()
        {
            Vector3 next = target ?? transform.position;
            float startY = next.y;
            target = null;
            velocity += (force + Vector3.down * 9.81f) * Time.deltaTime;
            force = Vector3.zero;
            next += velocity * Time.deltaTime;
            if (velocity.y <= 0f && Physics.Raycast(new Ray(new Vector3(next.x, startY, next.z), Vector3.down), out RaycastHit hit, startY - next.y + 1f))
            {
                next.y = hit.point.y + 1f;
                velocity = Vector3.zero;
            }
            transform.position = next;
        }
    }

    /// <summary>Walks straight at its destination, keeping its height.</summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public Vector3 destination { get; private set; }
        bool moving;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // Always returns true, where Unity returns false when the agent cannot set a
            // destination.
            return moving = true;
        }

        internal void Step()
        {
            Vector3 toTarget = destination - transform.position;
            toTarget.y = 0f;
            float step = speed * Time.deltaTime;
            if (moving)
                transform.position += toTarget.magnitude <= step ? toTarget : toTarget.normalized * step;
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;
        /// <summary>The first active camera that draws to the screen.</summary>
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), camera => camera.targetTexture == null);
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownCopy;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy)
                    sharedMaterial = new Material(sharedMaterial);
                ownCopy = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownCopy = true;
            }
        }
    }

    /// <summary>One colour and one texture: SetColor sets the colour under any name.</summary>
    public class Material : Object
    {
        public Color color;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        public void SetColor(string propertyName, Color value) => color = value;
    }

    public class Texture : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        internal Color[] pixels = new Color[0];

        protected void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) => Resize(width, height);
    }

    /// <summary>Rows run from the bottom up, as in the engine; PNG rows run from the top down.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) => Resize(width, height);

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = RenderTexture.active.pixels[((int)source.y + y) * RenderTexture.active.width + (int)source.x + x];
        }

        /// <summary>
        /// Empty because the pixels live only in this array, where Unity's Apply uploads them to
        /// the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            Resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            return true;
        }

        static byte ToByte(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp(f, 0f, 1f) * 255f);
    }

    /// <summary>A blank placeholder: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; }
        /// <summary>
        /// Unity has no public constructor for clips; they come from assets or AudioClip.Create.
        /// </summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays until a one-shot clip's length has passed, or until Stop when it loops.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        bool playing;
        float endTime;

        public bool isPlaying => playing && clip != null && (loop || Time.time < endTime);
        public void Play() => PlayDelayed(0f);
        public void Stop() => playing = false;

        public void PlayDelayed(float delay)
        {
            playing = true;
            // Pitch is ignored, so a clip always ends after its length; in Unity a higher pitch
            // plays it faster.
            endTime = Time.time + delay + (clip?.length ?? 0f);
        }
    }

    /// <summary>No animation is played here.</summary>
    public class Animator : Component
    {
        public void SetInteger(string name, int value) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag; no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
        public RectTransform rectTransform => transform as RectTransform;
    }
}
