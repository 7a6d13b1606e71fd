/*
 * Shares text, an image or a fresh screenshot by calling static methods on an Android Java class,
 * so these calls need the Android player.
 */
using UnityEngine;

namespace Share
{
    public class NativeShare
    {
        public static void ShareText(string title, string msg)
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.seltetix.nativeshare.Utils");
            cls.CallStatic("shareText", title, msg);
        }

        public static void ShareImage(string title, string imageUrl)
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.seltetix.nativeshare.Utils");
            cls.CallStatic("shareImage", title, imageUrl);
        }

         /// <summary>
         /// Captures and saves the screen from the main camera's object, then shares the saved file
         /// path, with the message passed as the title.
         /// </summary>
         public static void ShareScreenshot(string message)
        {
            TalkSnapshotBehaviour.Get(Camera.main.gameObject)
                     .TakeAndSaveSanpshot((string path,Texture2D texture) =>
                     {
                         ShareImage(message,path);
                     });
        }
    }

}
