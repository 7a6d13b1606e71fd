/*
 * Holds static, read-only handles for the game's prefabs, sprites and audio clips, each built once
 * from a path under Resources. Callers share these fields instead of repeating path strings, so a
 * path changes in one place. The handles are grouped by kind: prefabs under Game, sprites under
 * Sprites, and clips under Audio.
 */
using Kit.Utils;

namespace App.Src
{
    /// <summary>
    /// The game's resources; each path names a file under Resources.
    /// </summary>
    public class Res
    {
        /// <summary>
        /// Static readonly initializers run once, before Res is first used, so each handle is a
        /// single object that all callers share.
        /// </summary>
        public static readonly PrefabResource CarBlock = new PrefabResource("Game/CarBlock");
        public static readonly PrefabResource TreeForward = new PrefabResource("Game/TreeForward");
        public static readonly PrefabResource TreeInner = new PrefabResource("Game/TreeInner");
        public static readonly PrefabResource TreeOut = new PrefabResource("Game/TreeOut");
        public static readonly PrefabResource RoadCoin = new PrefabResource("Game/RoadCoin");
        public static readonly PrefabResource RoadFlag = new PrefabResource("Game/RoadFlag");

        /// <summary>
        /// Paths carry no file extension and use forward slashes, relative to a Resources folder.
        /// </summary>
        public static readonly SpriteResource Car1 = new SpriteResource("Sprites/Car1");
        public static readonly SpriteResource Car2 = new SpriteResource("Sprites/Car2");
        public static readonly SpriteResource Car3 = new SpriteResource("Sprites/Car3");
        public static readonly SpriteResource Car4 = new SpriteResource("Sprites/Car4");
        public static readonly SpriteResource Car5 = new SpriteResource("Sprites/Car5");
        public static readonly SpriteResource Car6 = new SpriteResource("Sprites/Car6");
        public static readonly SpriteResource SoundOn = new SpriteResource("Sprites/SoundOn");
        public static readonly SpriteResource SoundOff = new SpriteResource("Sprites/SoundOff");

        /// <summary>
        /// AudioBackground and AudioBackgroundShop are two separate clips under Audio.
        /// </summary>
        public static readonly AudioResource AudioBackground = new AudioResource("Audio/Background");
        public static readonly AudioResource AudioBackgroundShop = new AudioResource("Audio/BackgroundShop");
        public static readonly AudioResource AudioCarStart = new AudioResource("Audio/CarStart");
        public static readonly AudioResource AudioCarTurnig = new AudioResource("Audio/CarTurning");
        public static readonly AudioResource AudioCarCrash = new AudioResource("Audio/CarCrash");
        public static readonly AudioResource AudioGetCoin = new AudioResource("Audio/GetCoin");
        public static readonly AudioResource AudioGetCar = new AudioResource("Audio/GetCar");
        public static readonly AudioResource AudioChangeCar = new AudioResource("Audio/ChangeCar");
    }
}
