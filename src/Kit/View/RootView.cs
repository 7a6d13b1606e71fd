/*
 * Top of a view tree. It sets itself as Root, owns the tree's injection binder, and reports its
 * start and destruction to the ViewManager singleton. Subclasses hook OnCreate, run from the
 * constructor, and OnBind, run in Awake after fields are bound.
 */
using System;
using strange.extensions.injector.impl;
using UnityEngine;

namespace Kit.View
{
    public class RootView : View
    {
        public InjectionBinder injectionBinder { get; private set; }
        public Boolean IsTool;

        /// <summary>
        /// The base View constructor has already created the child lists; OnCreate runs here,
        /// before Awake, so no attribute-bound field is set yet.
        /// </summary>
        public RootView()
        {
            Root = this;
            injectionBinder = new InjectionBinder();

            OnCreate();
        }

        protected override void Start()
        {
            base.Start();

            Singleton<ViewManager>.Instance.OnViewStart(this);
        }

        protected virtual void OnCreate()
        {
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so this view still exists when the new one
        /// is returned.
        /// </summary>
        public T Show<T>(bool destorySelf = false) where T : RootView
        {
            T view = Singleton<ViewManager>.Instance.Show<T>();

            if (destorySelf)
            {
                Destroy(gameObject);
            }

            return view;
        }

        public void Exit()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            Singleton<ViewManager>.Instance.OnViewDestory(this);
        }

        public T FindRootView<T>() where T : RootView
        {
            return Singleton<ViewManager>.Instance.GetView<T>();
        }

        public void SetBackgroundColor(Color color)
        {
            Camera.main.backgroundColor = color;
        }

        /// <summary>
        /// Tool views skip injection entirely.
        /// </summary>
        public void Inject(object target, bool attemptConstructorInjection = false)
        {
            if (IsTool)
            {
                return;
            }
            injectionBinder.injector.Inject(target, attemptConstructorInjection);
        }

        /// <summary>
        /// Binds T to itself.
        /// </summary>
        public strange.extensions.injector.api.IInjectionBinding Bind<T>()
        {
            return injectionBinder.Bind<T>().To<T>();
        }

        public strange.extensions.injector.api.IInjectionBinding Bind<T, K>()
        {
            return injectionBinder.Bind<T>().To<K>();
        }

        /// <summary>
        /// base.Awake binds fields and adopts child views before OnBind runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            OnBind();
        }

        protected virtual void OnBind()
        {
        }
    }
}
