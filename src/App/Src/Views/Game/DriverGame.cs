/*
 * Drives the player's car. Once StartCar runs, Update moves the car along its own up axis each
 * frame and steers while a turn flag is set. After the car has touched a RoadFlag trigger, Update
 * also adds the distance to the shared DriverMonitor. Start wires the car's triggers so that a
 * RoadEdge or RoadBlock hit ends the run through StopCar and then the end screen. Init runs at
 * start and on every XReset; it returns the car and camera to the start and rebuilds the road
 * through RoadManager.
 */
using System.Collections.Generic;
using App.Src.Views.UI;
using DG.Tweening;
using Kit.View;
using Script.App.Src.System;
using UnityEngine;

namespace App.Src.Views.Game
{
    public class DriverGame:View
    {
        [Inject]
        public DriverMonitor Monitor{get;set;}

        //car
        public Vector2 CarBeginPos;
        public bool IsAutoDriver;
        [PrefabItem("Game/Car","Car")]
        public Transform Car;
        [ChildItem("Car/CarUp")]
        public TriggerEventDispatcher CarUp;
        [ChildItem("Car/CarUp")]
        public SpriteRenderer CarUpSprite;
        [ChildItem("Car/CarDown")]
        public SpriteRenderer CarDownSprite;
        [ChildItem("Car/Gas")]
        public GameObject Gas;
        [ChildItem("Car/Smoke")]
        public GameObject Smoke;
        [ChildItem("Car/CarUp/Light")]
        public Transform Light;
        //road
        [BehaviourItem]
        public RoadManager roadManager;
        /// <summary>
        /// Resume undoes the Pause that Start and StopCar leave in place.
        /// </summary>
        public void StartCar()
        {
            Resume();
            Monitor.CarStatus.SetValue(CarStatue.Start);
            IsMoving = true;
            AudioManager.Instance.PlayMusic(Res.AudioBackground,true);
            Gas.SetActive(true);
            TDGAMission.OnBegin("PlayGame");
        }

        /// <summary>
        /// Reports the run's coins and mileage to analytics, then stops motion and sound, including
        /// any looping turn sound, before pausing.
        /// </summary>
        public void StopCar()
        {
            TDGAMission.OnCompleted("PlayGame"); 
            Dictionary<string,object> map = new Dictionary<string, object>();
            map.Add("Coin",Monitor.CoinPicked.Value);
            map.Add("Mileage",Monitor.Mileage);
            TalkingDataGA.OnEvent("GameOver",map);
            Monitor.CarStatus.SetValue(CarStatue.Stop);
            IsMoving = false;
            AudioManager.Instance.StopMusic();
            Gas.SetActive(false);
            AudioManager.Instance.PlaySound(Res.AudioCarCrash);
            if(turningAudio != null)
            {
                AudioManager.Instance.StopLoopSound(turningAudio);
                turningAudio = null;
            }
            Pause();
        }

        private float TurnAngle;
        private bool IsTurnLeft;
        private bool IsTurnRight;
        private float TurnSpeed;
        private bool IsMoving;
        private bool StartCounting;
        private AudioSource turningAudio;
        /// <summary>
        /// Returns early while already turning left, so held input neither restarts the loop sound
        /// nor resets TurnSpeed.
        /// </summary>
        public void TurnLeft()
        {
            if(IsTurnLeft) return;
            IsTurnLeft = true;
            IsTurnRight = false;
            turningAudio = AudioManager.Instance.PlayLoopSound(Res.AudioCarTurnig);
            // Each new turn starts at the base turn speed, which Update then raises.
            TurnSpeed = global::Game.Instance.TurnSpeed;
        }
        public void TurnRigth()
        {
            if(IsTurnRight) return ;
            IsTurnLeft = false;
            IsTurnRight = true;
            turningAudio = AudioManager.Instance.PlayLoopSound(Res.AudioCarTurnig);
            TurnSpeed = global::Game.Instance.TurnSpeed;
        }
        /// <summary>
        /// Going straight clears both flags, restores the base speed and stops the turn sound.
        /// </summary>
        public void Forward()
        {
            IsTurnLeft = false;
            IsTurnRight = false;
            TurnSpeed = global::Game.Instance.TurnSpeed;
            if(turningAudio != null)
            {
                AudioManager.Instance.StopLoopSound(turningAudio);
                turningAudio = null;
            }
        }

        public override void XReset()
        {
            base.XReset();
            Init();
        }

        /// <summary>
        /// Needs Monitor injected first, since it reads the current car's sprite for both body
        /// layers.
        /// </summary>
        void Init()
        {
            Car.transform.position = new Vector3(CarBeginPos.x,CarBeginPos.y,-0.1f);
            Car.transform.rotation = Quaternion.Euler(0,1,0);
            roadManager.SetMaterial(global::Game.Instance.RoadMaterial);
            roadManager.BindCar(Car);
            roadManager.InitRoad(CarBeginPos,new Vector2(0,1),2.2f);
            // The camera sits 10 units up and 20 back from the car.
            Camera.main.transform.position = Car.position + new Vector3(0,10,-20);
            StartCounting = false;
            Smoke.SetActive(false);
            CarUpSprite.sprite = Monitor.userService.CurrentCar().Res.Get();
            CarDownSprite.sprite = Monitor.userService.CurrentCar().Res.Get();
            IsTurnLeft = false;
            IsTurnRight = false;
        }

        void Update()
        {
            if(!IsMoving) return ;
            // TurnSpeed grows on every moving frame, so a held turn tightens. With TurnAcc 30, a
            // rate of 60 becomes 90 after one second.
            TurnSpeed += global::Game.Instance.TurnAcc * Time.deltaTime;
            Vector3 forward = new Vector3(Car.transform.up.x,Car.transform.up.y,0);
            // Distance moved this frame, forwardSpeed times frame time; the same amount feeds the
            // mileage below.
            float deltaTime = Time.deltaTime * global::Game.Instance.forwardSpeed;
            Car.transform.localPosition += forward * deltaTime;
            float delta = TurnSpeed * Time.deltaTime;
            // Left and right rotate about z by the same amount with opposite signs.
            if (IsTurnLeft)
            {
              Car.transform.Rotate(Vector3.back, -delta,Space.World);
            }
            if (IsTurnRight)
            {
                Car.transform.Rotate(Vector3.back, delta, Space.World);
            }

            Car.transform.Rotate(
                    Vector3.back,
                    TurnAngle *  Time.deltaTime * 30,
                    Space.World);

             CarDownSprite.transform.position = CarUpSprite.transform.position + new Vector3(0,-0.2F,0.1F);
            // Mileage counts only after a RoadFlag hit, and Init clears the flag again.
            if(StartCounting)
            {
                Monitor.AddMileage(deltaTime);
               
            }
            
        }

        /// <summary>
        /// Does nothing unless IsRunning() is true. Otherwise it stops the car, shakes the camera
        /// for 0.5 s and shows the end screen 0.6 s later, with the mileage cut to a whole number.
        /// </summary>
        private void OnEnterEdge(){
            if(!IsRunning()) return ;
            Smoke.SetActive(true);
            Handheld.Vibrate();
            StopCar();
            Camera.main.DOShakePosition(0.5F,0.3F);
            AsyncRun(()=>{
              var endUI = Root.Show<EndUI>(false);
              endUI.SetEndInfo((long)Monitor.Mileage,Monitor.CoinPicked.Value);
            },0.6F);
        }
        protected void Start()
        {
            base.Start();
            CarBeginPos = new Vector2(0,-5);
            
            CarUp.FilterTag(Tags.RoadEdge)
                 .OnEnter+= (target)=>{
                OnEnterEdge();
            };
           CarUp.FilterTag(Tags.RoadBlock)
                .OnEnter+=(target)=>{
                OnEnterEdge();
            };

             CarUp.FilterTag(Tags.RoadFlag)
                .OnEnter+=(target)=>{
                StartCounting = true;
            };
            // Injection must come before Init, and the closing Pause holds the car until StartCar.
            Root.Inject(this);
            Init();
            Pause();
        }
    }
}
