/*
 * Loads an asset from a Resources folder and returns a fresh instance of it, cast to GameObject.
 */
using UnityEngine;

namespace Kit.Utils
{
    public class ResourceUtils
    {
        public static GameObject Load(string path)
        {
            return (GameObject)GameObject.Instantiate(Resources.Load(path));
        }
    }
}
