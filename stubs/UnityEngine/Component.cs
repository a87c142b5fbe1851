// Stand-in for the Unity engine: Component (something attached to a GameObject) and Behaviour
// (a component that can be enabled and disabled; enabling one sends OnEnable, disabling OnDisable).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        // Lifecycle bookkeeping kept by the host (Host/Scene.cs).
        internal bool awoken;
        internal bool startCalled;
        internal bool enableSent;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue == null ? null : gameObjectValue.transform; }
        }

        // As in Unity, a component is called by its GameObject's name.
        public override string name
        {
            get { return gameObjectValue == null ? base.name : gameObjectValue.name; }
            set
            {
                if (gameObjectValue != null)
                {
                    gameObjectValue.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectValue.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectValue.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                Scene.EnabledChanged(this);
            }
        }
    }
}
