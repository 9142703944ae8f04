// Engine stand-in: UnityEngine.Component and Behaviour (the parts of a GameObject; enabled with OnEnable/OnDisable).
namespace UnityEngine
{
    /// <summary>
    /// Each member forwards to the owning GameObject; without an owner, unlike Unity where every
    /// component has one, name is kept on the component itself and transform gives null.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner == null ? null : owner.transform; } }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) base.name = value; else owner.name = value; }
        }

        public string tag { get { return owner.tag; } }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                var mb = this as MonoBehaviour;
                if (mb == null || destroyed || owner == null || !owner.activeInHierarchy) return;
                if (value) mb.Enter();
                else if (mb.awoken) mb.SendDisabled();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && owner != null && owner.activeInHierarchy; }
        }
    }
}
