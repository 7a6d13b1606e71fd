/*
 * Attribute that tags a field or class with an audio resource path and a loop flag; the
 * one-argument constructor leaves IsLoop false.
 */
using System;

namespace Kit.View
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class AudioItem : System.Attribute
    {
        public string Path;
        public bool IsLoop;

        public AudioItem(string path)
        {
            Path = path;
        }

        public AudioItem(string path, bool isLoop)
        {
            Path = path;
            IsLoop = isLoop;
        }
    }
}
