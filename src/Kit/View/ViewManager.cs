/*
 * Keeps one RootView per exact runtime type and creates views on demand. Show returns the
 * registered view, or builds a GameObject and binds a T component to it. The GameObject comes from
 * the PrefabItem path when the type declares one. OnViewStart adds a view only when its type has
 * no entry. OnViewDestory and DestoryView remove entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kit.Utils;
using UnityEngine;

namespace Kit.View
{

    public class ViewManager : Singleton<ViewManager>
    {
        /// <summary>
        /// Keyed by the view's exact runtime type, so GetView of a base type does not find a
        /// registered subclass instance.
        /// </summary>
        private readonly Dictionary<Type, RootView> views;

        public ViewManager()
        {
            views = new Dictionary<Type, RootView> ();
        }

        protected override void GameSetup ()
        {
            base.GameSetup ();
            gameObject.name = "View Manager";
            // Keeps the manager, and with it the registry, alive across scene loads.
            DontDestroyOnLoad (gameObject);
        }

        public T Show<T> () where T : RootView
        {
            // A view already registered for T is returned unchanged, so repeated Show calls do not
            // create a second object.
            var t_in_view = GetView<T> ();
            if (t_in_view != null)
            {
                return t_in_view;
            }

            var target = createViewForType<T> ();
            target.name = typeof (T).Name;
            return bindComponent<T> (target);
        }

        public T GetView<T> () where T : RootView
        {
            views.TryGetValue (typeof (T), out var view);
            // Entries are stored under GetType(), so any stored value casts to T; a missing key
            // yields null.
            return (T)view;
        }

        public void OnViewStart(RootView startView)
        {
            views.TryGetValue(startView.GetType(), out var view);
            // An existing entry wins here, whereas bindComponent overwrites.
            if (view==null)
            {
                views.Add(startView.GetType(),startView);
            }
        }

        public void OnViewDestory(RootView view)
        {
            // Removes the entry only while it still holds this instance, so a late destroy does not
            // drop a newer view of the same type.
            if (views.TryGetValue(view.GetType(), out var current) && current == view)
            {
                RemoveView(view.GetType());
            }
        }
        
        private RootView RemoveView(Type type)
        {
            views.TryGetValue(type, out var view);
            if (view!=null)
            {
                views.Remove(type);
            }
            return view;
        }

        public void DestoryView<T>() where T : RootView
        {
            // Once the entry is gone, OnViewDestory for this instance finds nothing to remove.
            var view = RemoveView(typeof(T));
            if (view != null)
            {
                Destroy(view.gameObject);
            }
        }

        private T bindComponent<T>(GameObject gameObject) where T : RootView
        {
            // Reuses a T already present on a loaded prefab instead of adding a duplicate
            // component.
            var cmp = gameObject.GetComponent<T> ();
            if (cmp == null)
            {
                cmp = gameObject.AddComponent<T> ();
            }
            // 覆盖掉之前的View，这样就可以每次获取到新的View了
            if (views.ContainsKey (typeof (T)))
            {
                views[typeof (T)] = cmp;
            }
            else
            {
                views.Add (typeof (T), cmp);
            }
            return cmp;
        }

        private GameObject createViewForType<T> () where T : RootView
        {
            var t = typeof (T);
            // Only an attribute declared on T itself counts, because inherit is false; without one
            // the view starts as an empty GameObject.
            var prefabItemAttr = t.GetCustomAttributes (typeof (PrefabItem), false).FirstOrDefault ();
            if (prefabItemAttr != null)
            {
                var item = (PrefabItem)prefabItemAttr;
                return ResourceUtils.Load (item.Path);
            }
            return new GameObject ();
        }

    }
}
