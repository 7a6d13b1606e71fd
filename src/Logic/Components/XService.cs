/*
 * Lifecycle base: OnCreate runs from this constructor, before any subclass constructor body; Start
 * calls OnStart and OnAppQuit calls OnStop.
 */
using UnityEngine;

namespace Logic.Components {

    public class XService : XComponent {

        public XService() : base() {
            OnCreate();
        }
        protected void OnAppQuit() {
            OnStop();
        }
        protected virtual void OnStop() {
        }
        protected virtual void OnCreate() {
        }
        public void Start() {
            OnStart();
        }

        protected virtual void OnStart() {
        }
    }
}
