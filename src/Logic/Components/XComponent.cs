/*
 * Base class that logs the runtime type name of each instance when constructed.
 */
using UnityEngine;

namespace Logic.Components {

    public class XComponent {

        public XComponent() {
            Debug.Log("create XComponent " + this.GetType().Name);
        }
    }
}
