/*
 * Captures the screen into a texture from a coroutine hosted on a GameObject, and can also write
 * it as a PNG under the app's persistent data folder. Get attaches at most one instance per object
 * and reuses it. Both capture paths wait for the end of the frame, hand the texture to the
 * callback, and destroy it right after.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace Share
{
    public class TalkSnapshotBehaviour : MonoBehaviour
    {
        public static TalkSnapshotBehaviour Get(Transform transform)
        {
            return TalkSnapshotBehaviour.Get(transform.gameObject);
        }

        public static TalkSnapshotBehaviour Get(GameObject gameObject)
        {
            // Reuses an existing component, so repeated calls don't stack components.
            TalkSnapshotBehaviour behaviour = gameObject.GetComponent<TalkSnapshotBehaviour>();
            if(behaviour == null){
                behaviour  = gameObject.AddComponent<TalkSnapshotBehaviour>();
            }
            return behaviour;
        }



        public void TakeSnapshot(System.Action<Texture2D> callback = null){
            StartCoroutine(StartTakeSnapshot(callback));
        }


        System.Collections.IEnumerator StartTakeSnapshot(System.Action<Texture2D> callback)
        {
            // ReadPixels reads the current render target, and waiting for the end of the frame
            // means the frame is fully drawn.
            yield return new WaitForEndOfFrame();
            Rect rect = new Rect(0,0, Screen.width, Screen.height);
            // RGB24 has no alpha channel, so neither the texture nor the saved PNG carries one.
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24,false);
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();
            // The callback runs before the texture is destroyed, so it must copy what it needs
            // instead of keeping the texture.
            if(callback != null)
            {
                callback(screenShot);
            }
            //release
            Destroy(screenShot);
        }

        public void TakeAndSaveSanpshot(System.Action<string,Texture2D> callback = null){
            StartCoroutine(StartTakeAndSaveSnapshot(callback));
        }

        System.Collections.IEnumerator StartTakeAndSaveSnapshot(System.Action<string,Texture2D> callback)
        {
            yield return new WaitForEndOfFrame();
            Rect rect = new Rect(0,0, Screen.width, Screen.height);
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24,false);
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();
            string saveDirectory =  Application.persistentDataPath+"/snapshot/";
            // Names the file by local date and time to the second. Two captures in the same second
            // use the same path, and the later one overwrites the first.
            string savePath = saveDirectory +System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
            // Creates the snapshot folder on first use.
            if(!Directory.Exists(saveDirectory))
            {
                Directory.CreateDirectory(saveDirectory);
            }

            File.WriteAllBytes(savePath,screenShot.EncodeToPNG());
            if(callback != null)
            {
                callback(savePath,screenShot);
            }
            //release
            Destroy(screenShot);
        }
    }

}
