/*
 * Lets a RootView run its setup in the editor: Awake and Start forward to the RootView on the same
 * GameObject, which must be present.
 */
using Kit.Utils;
using Kit.View;
using UnityEngine;

namespace Kit.Editor
{
    [ExecuteInEditMode]
    public class ViewSetup : MonoBehaviour
    {
        void Awake()
        {
            gameObject.GetComponent<RootView>().SetupAwake();
        }

        void Start()
        {
            gameObject.GetComponent<RootView>().SetupStart();
        }
    }
}
