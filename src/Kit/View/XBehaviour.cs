/*
 * Base component that holds a reference to its owning View. Callers can pause and resume it by
 * toggling enabled. Its Awake and Start hooks can also be run on demand through SetupAwake and
 * SetupStart.
 */
using Kit.XDebug;
using UnityEngine;

namespace Kit.View
{
    public class XBehaviour : MonoBehaviour, IResetable, IPauseable
    {
        private View mView;

        public virtual void XReset()
        {
            XLogger.Debug("Reset self " + this.GetType().Name);
        }

        public View GetView()
        {
            return mView;
        }

        public void Pause()
        {
            enabled = false;
        }

        public void Resume()
        {
            enabled = true;
        }

        /// <summary>
        /// 设置所属的视图
        /// </summary>
        /// <param name="view">View.</param>
        public void SetView(View view)
        {
            mView = view;
        }

        /// <summary>
        /// Returns the Root.
        /// </summary>
        public RootView Root()
        {
            // SetView must be called first; with no view set this throws.
            return mView.Root;
        }

        protected virtual void Awake()
        {

        }

        protected virtual void Start()
        {

        }

        public void SetupAwake()
        {
            Awake();
        }

        public void SetupStart()
        {
            Start();
        }

    }
}
