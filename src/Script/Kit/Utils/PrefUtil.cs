/*
 * Wraps PlayerPrefs to store bools as the integers 1 and 0 and any object as a FastJSON string. A
 * missing bool key reads as false, and a missing or empty JSON key reads as default(T); storing
 * null JSON data deletes the key.
 */
using FastJSON;
using UnityEngine;

namespace Script.Kit.Utils
{
    public class PrefUtil
    {
        /// <summary>
        /// s设置bool
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetValue(string key, bool value)
        {
            if (value)
            {
                PlayerPrefs.SetInt(key, 1);
            }
            else
            {
                PlayerPrefs.SetInt(key, 0);
            }
        }


        /// <summary>
        /// 取得bool
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool GetBoolValue(string key)
        {
            int value = PlayerPrefs.GetInt(key);
            // Any non-zero stored integer counts as true, not only 1.
            return !(value == 0);
        }


        public static T GetJsonData<T>(string key) 
        {
            string json = PlayerPrefs.GetString(key);
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }

            return JSON.ToObject<T>(json);
        }

        public static void SetJsonData(string key,object data)
        {
            //set null
            if (data == null)
            {
                PlayerPrefs.DeleteKey(key);
                return;
            }
            // PlayerPrefs holds the string in memory; it reaches disk on PlayerPrefs.Save or when
            // the application quits.
            string json = JSON.ToJSON(data);
            PlayerPrefs.SetString(key, json);
        }
    }
}
