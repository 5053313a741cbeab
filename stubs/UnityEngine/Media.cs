// Stand-in for the Unity engine: textures, sprites, the phone's cameras, sound, particles,
// physics bodies and canvas helpers. Nothing is drawn: the screen and camera frames are blank,
// a sound or a particle effect prints one line.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        /// <summary>False for a texture imported without Read/Write: GetPixel then throws.</summary>
        public bool isReadable { get; set; } = true;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            if (!isReadable) throw new UnityException("Texture '" + name + "' is not readable");
            // Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
            // repeats them according to the texture's wrap mode.
            return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);

        /// <summary>Reads the blank (black) screen.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = Color.black;
        }

        /// <summary>
        /// This does nothing here, while Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    foreach (var f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)MathF.Round(Math.Clamp(f, 0f, 1f) * 255));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(body);
            uint crc = ~0u;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; }
        public Rect textureRect { get; }
        public Vector4 border { get; set; }

        /// <summary>A blank (white) placeholder unless a texture is given.</summary>
        public Sprite(string name, Texture2D texture = null)
        {
            this.name = name;
            if (texture == null)
            {
                texture = new Texture2D(8, 8);
                texture.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
            }
            this.texture = texture;
            textureRect = new Rect(0, 0, texture.width, texture.height);
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>A rear and a front camera giving blank frames.</summary>
    public class WebCamTexture : Texture
    {
        /// <summary>
        /// This is always these two fixed cameras, while Unity lists the device's real cameras.
        /// </summary>
        public static WebCamDevice[] devices => new[]
        {
            new WebCamDevice { name = "rear camera", isFrontFacing = false },
            new WebCamDevice { name = "front camera", isFrontFacing = true },
        };

        public WebCamTexture()
        {
            // The size is fixed from construction, while in Unity it comes from the running
            // camera.
            width = 1280;
            height = 720;
        }

        public string deviceName { get; set; } = devices[0].name;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This is fixed at 90, while Unity reports the angle from the camera and the device
        /// orientation.
        /// </summary>
        public int videoRotationAngle => 90;

        public void Play()
        {
            isPlaying = true;
            Host.Print("camera on: " + deviceName);
        }

        public void Stop()
        {
            if (isPlaying) Host.Print("camera off: " + deviceName);
            isPlaying = false;
        }

        public Color[] GetPixels() => Enumerable.Repeat(Color.black, width * height).ToArray();
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Host.Print("sound " + name + (volume > 0 ? "" : " (muted)"));
        }

        public void Stop() => isPlaying = false;
    }

    /// <summary>Playing prints the effects it holds that are switched on.</summary>
    public class ParticleSystem : Component
    {
        public void Play() => Host.Print("particles " + string.Join(", ", transform.children.Where(c => c.gameObject.activeSelf).Select(c => c.name)));
        /// <summary>
        /// This is empty here, while Unity's Stop halts emission.
        /// </summary>
        public void Stop() { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
    }

    public enum ForceMode { Impulse }

    /// <summary>Keeps the impulses it is given; nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; private set; }
        public Vector3 angularVelocity { get; private set; }
        /// <summary>
        /// The mode and the mass are ignored, so velocity grows by the whole force, while Unity's
        /// Impulse adds the force divided by the mass; the torque likewise skips the inertia
        /// tensor.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>The canvas lies in screen space: a UI object's position is in screen pixels.</summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }
}
