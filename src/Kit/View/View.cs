/*
 * Base view component that fills its attribute-marked public fields by reflection, links child
 * views into a tree sharing one RootView, and pushes pause, resume, reset and setup calls down
 * that tree. Awake runs InitView once: it binds ObjectItem, PrefabItem and BehaviourItem fields,
 * then ChildItem fields, then adopts View components on direct children. Pause and Resume act on
 * registered behaviours, then sub-views, then this component's enabled flag. SetupAwake and
 * SetupStart let an editor-mode caller drive Awake and Start across the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Kit.Utils;
using Kit.XDebug;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Kit.View
{
    public class View : MonoBehaviour, IResetable, IPauseable
    {
        /// <summary>
        /// XBehaviour components found through BehaviourItem fields; Pause, Resume, XReset and the
        /// Setup calls reach them alongside the sub-views.
        /// </summary>
        private List<XBehaviour> behaviours;
        private List<View> subViews;
        /// <summary>
        /// Set at the end of InitView even after an exception, so binding is tried at most once per
        /// instance.
        /// </summary>
        private bool isInit;

        /// <summary>
        /// The lists are built here rather than in Awake, so another view can call AddChild on this
        /// one before its Awake runs.
        /// </summary>
        public View()
        {
            behaviours = new List<XBehaviour>();
            subViews = new List<View>();
        }

        public RootView Root { get; protected set; }

        public View Parent { get; protected set; }

        public Boolean IsRunning()
        {
            return enabled;
        }

        /// <summary>
        /// Only direct children are scanned, since iterating a Transform yields its immediate
        /// children; each View found is adopted with AddChild.
        /// </summary>
        public void findViewChildren()
        {
            foreach (Transform child in transform)
            {
                View view = child.GetComponent<View>();
                if (view != null)
                {
                    AddChild(view);
                }
            }
        }

        /// <summary>
        /// Unity's enable and disable hooks route to OnResume and OnPause, so setting enabled from
        /// anywhere reaches them.
        /// </summary>
        void OnEnable()
        {
            OnResume();
        }

        void OnDisable()
        {
            OnPause();
        }

        /// <summary>
        /// Adding the same child twice leaves two entries, since List.Add does not check for
        /// duplicates.
        /// </summary>
        public void AddChild(View child)
        {
            subViews.Add(child);

            child.SetParent(this);
        }

        /// <summary>
        /// The child keeps its Root; only its parent link is cleared.
        /// </summary>
        public void RemoveChild(View child)
        {
            subViews.Remove(child);

            child.Parent = null;
        }

        /// <summary>
        /// Stops at any view that already holds this root, so the walk touches only the part of the
        /// subtree that differs.
        /// </summary>
        public void SetRoot(RootView root)
        {
            if (Root == root)
            {
                return;
            }

            Root = root;
            foreach (var view in subViews)
            {
                view.SetRoot(root);
            }
        }

        /// <summary>
        /// Detaches from the old parent's list but does not add itself to the new one; AddChild
        /// does that. parent must not be null, because its Root is read.
        /// </summary>
        public void SetParent(View parent)
        {
            if (Parent == parent)
            {
                return;
            }

            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }

            Parent = parent;
            SetRoot(parent.Root);
        }

        /// <summary>
        /// GetFields without flags returns public fields only, so private fields are never bound.
        /// ChildItem runs in a second pass so that objects made by ObjectItem or PrefabItem already
        /// exist when transform.Find looks for them.
        /// </summary>
        private void bindFields()
        {
            var thisClass = GetType();
            var fields = thisClass.GetFields();
            foreach (var item in fields)
            {
                bindObjectItem(item);
                // ObjectItem runs first for each field, so a field carrying both ObjectItem and
                // PrefabItem is already set, and bindPrefabItem leaves it alone.
                bindPrefabItem(item);
                bindBehaviourItem(item);
            }

            foreach (var item in fields)
            {
                bindChildItem(item);
            }
        }

        private void bindPrefabItem(FieldInfo field)
        {
            var attrItem = field.GetCustomAttributes(typeof(PrefabItem), false).FirstOrDefault();
            if (attrItem == null)
            {
                return;
            }

            var currentValue = field.GetValue(this);
            // A value already present, such as one assigned in the Inspector, is kept.
            if (currentValue != null)
            {
                return;
            }

            var prefabItem = (PrefabItem) attrItem;

            GameObject instanceObject;
            if (prefabItem.Path == null)
            {
                instanceObject = new GameObject();
            }
            else
            {
                instanceObject = ResourceUtils.Load(prefabItem.Path);
                // On a failed load the error is logged and the field stays unset.
                if (instanceObject == null)
                {
                    XLogger.Error("can't load " + prefabItem.Path);
                    return;
                }
            }

            if (prefabItem.Name != null)
            {
                instanceObject.name = prefabItem.Name;
            }
            else
            {
                instanceObject.name = field.Name;
            }

            // Parented under this view, then moved to its local origin.
            instanceObject.transform.SetParent(transform);
            instanceObject.transform.localPosition = Vector3.zero;
            SetFieldValue(field, instanceObject);
        }

        private void bindObjectItem(FieldInfo field)
        {
            var attrItem = field.GetCustomAttributes(typeof(ObjectItem), false).FirstOrDefault();
            if (attrItem == null)
            {
                return;
            }

            var gameItem = (ObjectItem) attrItem;

            // Unlike PrefabItem, no existing value is checked; a new object is created on every
            // bind.
            var gameobj = gameItem.Creator.Create();
            if (gameItem.Name != null)
            {
                gameobj.name = gameItem.Name;
            }
            else
            {
                gameobj.name = field.Name;
            }

            gameobj.transform.parent = transform;
            SetFieldValue(field, gameobj);
        }

        /// <summary>
        /// GameObject and Transform fields get the object or its transform; any other type gets
        /// that component, added to the object when absent.
        /// </summary>
        private void SetFieldValue(FieldInfo field, GameObject target)
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(this, target);
            }
            else if (field.FieldType == typeof(Transform))
            {
                field.SetValue(this, target.transform);
            }
            else
            {
                var component = target.GetComponent(field.FieldType);
                if (component == null)
                {
                    XLogger.Debug("can't find component {0} in gameobject {1}", field.FieldType.Name, target.name);
                    component = target.gameObject.AddComponent(field.FieldType);
                }

                field.SetValue(this, component);
            }
        }

        private void bindChildItem(FieldInfo field)
        {
            var attrItem = field.GetCustomAttributes(typeof(ChildItem), false).FirstOrDefault();
            if (attrItem == null)
            {
                return;
            }

            var childItem = (ChildItem) attrItem;

            // Name may be a slash-separated path, as Transform.Find accepts; only this view's own
            // subtree is searched.
            Transform target = this.transform.Find(childItem.Name);

            if (target == null)
            {
                XLogger.Error("can't find gameobject:" + childItem.Name);
                return;
            }

            SetFieldValue(field, target.gameObject);
        }

        private void bindBehaviourItem(FieldInfo field)
        {
            var attrItem = field.GetCustomAttributes(typeof(BehaviourItem), false).FirstOrDefault();
            if (attrItem == null)
            {
                return;
            }

            var behaviourItem = (BehaviourItem) attrItem;

            // Looked up on this view's own GameObject, not on its children.
            Component behaviour = GetComponent(field.FieldType);

            // With AutoAdd false, a missing component is an error and the field stays unset.
            if (behaviour == null && !behaviourItem.AutoAdd)
            {
                XLogger.Error("can't find behaviour:" + field.FieldType.Name);
                return;
            }

            if (behaviour == null)
            {
                behaviour = this.gameObject.AddComponent(field.FieldType);
            }

            field.SetValue(this, behaviour);

            // Only XBehaviour components join the pause, resume and reset walks.
            if (behaviour is XBehaviour)
            {
                AddBehaviour(behaviour as XBehaviour);
            }
        }

        private void AddBehaviour(XBehaviour child)
        {
            behaviours.Add(child);

            child.SetView(this);
        }

        /// <summary>
        /// Behaviours pause before sub-views, and sub-views pause before this view disables itself.
        /// </summary>
        public void Pause()
        {
            foreach (var child in behaviours)
            {
                child.Pause();
            }

            foreach (var view in subViews)
            {
                view.Pause();
            }

            this.enabled = false;
            OnPause();
        }

        /// <summary>
        /// Same order as Pause.
        /// </summary>
        public void Resume()
        {
            foreach (var child in behaviours)
            {
                child.Resume();
            }

            foreach (var view in subViews)
            {
                view.Resume();
            }

            this.enabled = true;
            OnResume();
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void Start()
        {
            XLogger.Debug("Start " + GetType().Name);
        }

        /// <summary>
        /// Awake runs first because its InitView fills the subViews and behaviours lists that the
        /// loops below walk. isInit stops later calls from binding again, though subclass Awake
        /// overrides still run.
        /// </summary>
        public void SetupAwake()
        {
            Awake();

            foreach (var view in subViews)
            {
                view.SetupAwake();
            }

            foreach (var child in behaviours)
            {
                child.SetupAwake();
            }
        }

        public void SetupStart()
        {
            Start();

            foreach (var view in subViews)
            {
                view.SetupStart();
            }

            foreach (var child in behaviours)
            {
                child.SetupStart();
            }
        }

        protected void InitView()
        {
            if (isInit)
            {
                return;
            }

            // An exception during binding is logged; fields bound before it keep their values, and
            // findViewChildren is skipped.
            try
            {
                bindFields();

                findViewChildren();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            isInit = true;
        }

        protected virtual void Awake()
        {
            InitView();
        }

        /// <summary>
        /// Children reset before behaviours; the base view has no state of its own to reset.
        /// </summary>
        public virtual void XReset()
        {
            foreach (var view in subViews)
            {
                view.XReset();
            }

            foreach (var child in behaviours)
            {
                child.XReset();
            }
        }

        /// <summary>
        /// Seconds become whole milliseconds by truncation: 1.5 gives 1500, and 0.0015 gives 1. The
        /// returned IDisposable comes straight from Logic.Ln.DelayCall.
        /// </summary>
        public IDisposable AsyncRun(Action func, float second)
        {
            return Logic.Ln.DelayCall(func, (long) (1000f * second));
        }

        /// <summary>
        /// Same seconds-to-milliseconds conversion, passed to Logic.Ln.RepeadCall.
        /// </summary>
        public IDisposable RepeadRun(Action func, float second)
        {
            return Logic.Ln.RepeadCall(func, (long) (1000f * second));
        }
    }
}
