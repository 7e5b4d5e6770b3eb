// Stand-in for the Unity engine: Camera, Application, Resources, Sprite, renderers, Social and other small parts.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float FieldOfView = 60f;
        private const int PixelWidth = 1080;
        private const int PixelHeight = 1920;

        // The first enabled, active camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Perspective projection onto a 1080x1920 screen: pixels from the bottom-left, and depth in front.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 f = transform.forward;
            Vector3 r = Vector3.Normalize(Vector3.Cross(Vector3.up, f));
            if (r == Vector3.zero)
            {
                r = Vector3.right;
            }
            Vector3 u = Vector3.Cross(f, r);
            Vector3 d = p - transform.position;
            float x = Vector3.Dot(d, r), y = Vector3.Dot(d, u), z = Vector3.Dot(d, f);
            float half = z * (float)Math.Tan(FieldOfView * Math.PI / 360.0);
            float scale = half != 0f ? PixelHeight * 0.5f / half : 0f;
            return new Vector3(PixelWidth * 0.5f + x * scale, PixelHeight * 0.5f + y * scale, z);
        }
    }

    public enum SystemLanguage
    {
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        English = 10,
        Unknown = 43,
    }

    public static class Application
    {
        // The language of the machine's UI culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName != "zh")
                {
                    return c.TwoLetterISOLanguageName == "en" ? SystemLanguage.English : SystemLanguage.Unknown;
                }
                string n = c.Name;
                bool traditional = n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO");
                return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }

        // The build's version (the game assembly's informational version, without a source suffix).
        public static string version
        {
            get
            {
                var a = typeof(Application).Assembly;
                var info = a.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                string v = info != null ? info.InformationalVersion : a.GetName().Version.ToString();
                int plus = v.IndexOf('+');
                return plus >= 0 ? v.Substring(0, plus) : v;
            }
        }

        // The bundle id formed as the engine does by default: com.Company.Product of the game assembly.
        public static string identifier
        {
            get
            {
                var a = typeof(Application).Assembly;
                var company = a.GetCustomAttribute<AssemblyCompanyAttribute>();
                var product = a.GetCustomAttribute<AssemblyProductAttribute>();
                string n = a.GetName().Name;
                return "com." + (company != null ? company.Company : n) + "." + (product != null ? product.Product : n);
            }
        }

        // The folder in env PERSISTENT_DATA_PATH, else ./save; made if missing.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "save" : p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        // A TextAsset is the text of Resources/path.txt (null when absent). Art is not shipped: a
        // Sprite (or plain Object) request gives a blank sprite carrying the name.
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(RootPath, path + ".txt");
                return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
            }
            if (type != typeof(Sprite) && type != typeof(Object))
            {
                return null;
            }
            return new Sprite { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Component
    {
    }

    public class Animator : Behaviour
    {
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        // The engine's built-in layers; -1 for an unknown name.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }

    public static class Social
    {
        private static readonly LocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        // No game service here: a signed-out user with no name or id.
        private sealed class LocalUser : ILocalUser
        {
            public string userName
            {
                get { return ""; }
            }

            public string id
            {
                get { return ""; }
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
    }
}
