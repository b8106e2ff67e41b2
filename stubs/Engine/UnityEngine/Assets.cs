// Stand-in for UnityEngine's asset types (Sprite, Texture, Texture2D, AudioClip, AssetBundle):
// blank placeholders carrying only a name (the art is missing).
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class AudioClip : Object { }

    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object { return Blank<T>(name); }

        // A bundle file that exists loads (as a blank bundle named after it); a missing one gives null.
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? Blank<AssetBundle>(Path.GetFileName(path)) : null;
        }
    }
}
