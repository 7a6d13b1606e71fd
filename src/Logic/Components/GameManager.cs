/*
 * A persistent singleton that owns a StrangeIoC InjectionBinder and uses it to bind types, inject
 * dependencies into objects and resolve instances. GetSingleton finds or adds a component on the
 * manager's own object, so every caller shares one component of each type. When IsTool is set,
 * Inject returns without doing anything.
 */
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;
using Kit;
using Logic;

namespace Logic.Components {
    public class GameManager : Singleton<GameManager> {

        public InjectionBinder injectionBinder { get; private set; }

        public bool IsTool;

        // 构造
        public GameManager() {
            Debug.Log("create Game Manager");
            injectionBinder = new InjectionBinder();
        }

        public IInjectionBinding Bind<T>() {
            // Binds T to itself, so GetInstance<T> builds a T.
            return injectionBinder.Bind<T>().To<T>();
        }
        public IInjectionBinding Bind<T, K>() {
            return injectionBinder.Bind<T>().To<K>();
        }

        // 先于Awake执行
        protected override void GameSetup() {
            //必须设置
            this.gameObject.name = "GameManager";
            DontDestroyOnLoad(this.gameObject);

            base.GameSetup();

            // Runs injection on the manager itself after the base setup; skipped when IsTool is
            // true.
            this.Inject(this, false);
        }

        public static T GetSingleton<T>() where T : Component {
            T t = Singleton<GameManager>.Instance.gameObject.GetComponent<T>();
            if (t != null) {
                return t;
            }
            return Singleton<GameManager>.Instance.gameObject.AddComponent<T>();
        }

        public void Inject(object target, bool attemptConstructorInjection = false) {
            if (IsTool)
                return;
            injectionBinder.injector.Inject(target, attemptConstructorInjection);
        }

        public T GetInstance<T>() {
            return injectionBinder.GetInstance<T>();
        }

        protected override void OnApplicationQuit() {
            base.OnApplicationQuit();
        }
    }
}
