/*
 * Hosts the driving scene. It binds one DriverMonitor for the scene, routes gamepad states to the
 * car's turn methods, and starts or restarts a run. A start raises PreStart at once, starts the
 * car one second later and plays the start sound.
 */
using Kit.Utils;
using Script.Kit.Utils;
using UnityEngine;
using Kit.View;
using Script.App.Src.System;
using DG.Tweening;
using App.Src.Views.UI;
using Kit.XDebug;
using PadStatus = App.Src.Views.Game.GamePad.PadStatus;

namespace App.Src.Views.Game
{
    public class DriverScene:RootView
    {

        [Inject]
        public DriverMonitor Monitor{get;set;}

        public  const float CAR_START_DURATION = 1;
        [PrefabItem]
        public DriverGame game;
        [PrefabItem("Game/GamePad")]
        public GamePad pad;

        /// <summary>
        /// The singleton binding gives every injected Monitor in the scene the same instance.
        /// </summary>
        protected override void OnBind(){
            this.Bind<DriverMonitor>().ToSingleton();
        }

        protected override void Awake(){
            base.Awake();
            this.Inject(this);
        }

        protected void Start(){
            base.Start();
            SetBackgroundColor(new Color32(137,176,70,255));
            pad.PadStatusListeners += (op)=>{
                switch(op){
                    case PadStatus.LEFT_DOWN:
                    game.TurnLeft();
                    break;
                    case PadStatus.RIGHT_DOWN:
                    game.TurnRigth();
                    break;
                    case PadStatus.NORMAL:
                    game.Forward();
                    break;
                }
            };
        }

        /// <summary>
        /// On the very first start it only shows the guide and the pad. It also saves the flag, so
        /// the next call goes on to start the car.
        /// </summary>
        public void StartCar(){
            if(!PrefUtil.GetBoolValue("pref_has_show_guide"))
            {
                PrefUtil.SetValue("pref_has_show_guide",true);
                Show<GuideUI>(false);
                pad.ShowPad(0.5F);
                return ;
            }
            Monitor.CarStatus.SetValue(CarStatue.PreStart);
            AsyncRun(()=>{
               game.StartCar();
            },CAR_START_DURATION);
            AudioManager.Instance.PlaySound(Res.AudioCarStart);
        }

        /// <summary>
        /// Resets the views and the monitor's mileage and coins, then starts a fresh run.
        /// </summary>
        public void ReStart(){
          XLogger.Debug("Restart");
          XReset();
          Monitor.Reset();
          StartCar();
        }
    }
}
