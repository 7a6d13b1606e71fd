using UnityEngine;

namespace Kit.Utils {
    //get the resource  programmer
    public class ResourceInfo<T> where T:Object {
        public readonly string path;
        private T res;

        public ResourceInfo(string path) {
            this.path = path;
        }
        //if first  we will load
        public T Get() {
            // A failed load leaves res null, so every Get retries Resources.Load. The first
            // successful result is cached for the object's lifetime.
            return res ?? (res = Resources.Load<T>(path));
        }

        //get  a new copy
        public T newOne() {
            // Each call makes a new instance that the caller owns. The cached original is not
            // modified.
            return Object.Instantiate(Get());
        }
    }

    public class PrefabResource : ResourceInfo<GameObject> {
        public PrefabResource(string path) : base(path) {
        }
    }

    //Art resource
    public class SpriteResource : ResourceInfo<Sprite> {
        public SpriteResource(string path) : base(path) {
        }
    }

    //sign this is audio resource by class
    public class AudioResource : ResourceInfo<AudioClip> {
        public AudioResource(string path) : base(path) {
        }
    }
}
