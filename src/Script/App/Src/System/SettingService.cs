/*
 * Keeps the sound-off setting in preferences and applies it to the audio manager, both when the
 * service is built and on each toggle.
 */
using System.Collections.Generic;
using Script.Kit.Utils;
namespace Script.App.Src.System
{
    public class SettingService
    {
        public SettingService()
        {
            SoundOff = PrefUtil.GetBoolValue("pref_setting_sound_off");
            global::Kit.Singleton<AudioManager>.Instance.SetSoundOff(SoundOff);
        }

        public bool SoundOff
        {
            get;
            private set;
        }

        /// <summary>
        /// Flips the flag, saves it and applies it, then reports the change to analytics.
        /// </summary>
        public void RevertSoundOff()
        {
            SoundOff = !SoundOff;
            PrefUtil.SetValue("pref_setting_sound_off", SoundOff);
            global::Kit.Singleton<AudioManager>.Instance.SetSoundOff(SoundOff);
            var map = new Dictionary<string,object>();
            // The event records 0 when sound is now off and 1 when it is on.
            map.Add("Sound off",SoundOff ? 0 : 1); 
            TalkingDataGA.OnEvent("Set Sound",map);
        }
    }
}
