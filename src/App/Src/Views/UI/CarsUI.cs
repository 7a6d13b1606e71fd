/*
 * Runs the car selection screen: it builds one item per car from the car service, shows the chosen
 * car on a road strip, and lets the player confirm, buy or earn coins toward the selected car. A
 * click sets the selected car and slides the road's two images past each other, and clicks that
 * arrive mid-slide are queued. UpdateBtn keeps the OK, Unlock and Video buttons in step with
 * ownership and coin balance. OnEnable and OnDisable run a periodic spin of the current car's item
 * and the shop music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Src.Component;
using Script.App.Src.System;
using DG.Tweening;
using Kit;
using Kit.Utils;
using Kit.View;
using UnityEngine;
using UnityEngine.UI;
using XDebug = Kit.XDebug;

using TMPro;

namespace App.Src.Views.UI
{
    [PrefabItem("UI/CarsUI")]
    public class CarsUI  : RootView
    {
        [ChildItem("CarsLayout")]
        public RectTransform CarsLayout;

        [ChildItem("Road/Car")]
        public Image Car;

        [ChildItem("Coins")]
        public Text Coins;

        [ChildItem("Road/OtherCar")]
        public Image OtherCar;

        [ChildItem("OK")]
        public Button OkBtn;

        [ChildItem("Unlock")]
        public Button UnlockBtn;

        [ChildItem("Unlock/Text")]
        public TextMeshProUGUI UnlockBtnText;

        [ChildItem("Video")]
        public Button VideoBtn;

        [ChildItem("Video/Image")]
        public Image VideoImage;
        
        [ChildItem("Back")]
        public Button BackBtn;

        public PrefabResource CarItemPrefab = new PrefabResource("UI/CarItem");

        /// <summary>
        /// Items are kept in the order GetCars returns them, and code indexes this list by car Id
        /// minus 1.
        /// </summary>
        private List<RectTransform> cars;

        /// <summary>
        /// Clicks received while a slide is running, replayed one at a time after it finishes.
        /// </summary>
        private Queue<CarInfo> ClickCarQueue;

        private IDisposable RotationAuto;
     
        /// <summary>
        /// Non-null only while a slide sequence is running; its completion callback clears it.
        /// </summary>
        private Sequence mySequence;

        /// <summary>
        /// The car whose buttons are shown; OK and Unlock act on it.
        /// </summary>
        private CarInfo mCurCarInfo;

        private IDisposable VideoBtnAnim;

        private bool VideoStatus;

        [Inject] public CarService carService
        {
            get;
            set;
        }

        [Inject]
        public UserService userService
        {
            get;
            set;
        }
        
        protected override void  Awake()
        {
            // Services are injected here so that Start and the button handlers can use them; the
            // analytics event records the coin balance on entry.
            base.Awake();
            Singleton<Logic.Components.GameManager>.Instance.Inject(this);
            var dict = new Dictionary<string, object>
            {
                {
                    "Coin", userService.Me.Coins
                }
            };
            TalkingDataGA.OnEvent("EnterCarsUI", dict);
        }

        protected override void  Start()
        {
            base.Start();
            ClickCarQueue = new Queue<CarInfo>();
            cars = new List<RectTransform>();
            
            var infos = carService.GetCars();

            XDebug.XLogger.Debug("Car List count :" + infos.Count);
            
            // Unity defers Destroy to the end of the frame, so childCount stays fixed while this
            // loop clears the layout's existing children.
            for (int i = 0; i < CarsLayout.childCount; i++)
            {
                Destroy(CarsLayout.GetChild(i).gameObject);
            }
            
            for (var i = 0; i < infos.Count; i++)
            {

                var go = CarItemPrefab.newOne();
                var controller = go.GetComponent<CarItemHolder>();
                var info = infos[i];
                controller.UpdateValue(info, userService.IsOwnCar(info.Id));
                go.transform.SetParent(CarsLayout);
                controller.Rect.localScale = Vector3.one;
                // The lambda captures this iteration's info, so each item reports its own car.
                controller.ClickDelegate.onClick.AddListener(() =>
                {
                    OnClickCar(info);
                });    
                cars.Add(go.GetComponent<RectTransform>());

            }
            OkBtn.onClick.AddListener(OnOk);
            UnlockBtn.onClick.AddListener(OnUnlock);
            BackBtn.onClick.AddListener(OnBack);
            VideoBtn.onClick.AddListener(OnVideo);
            Coins.text = userService.Me.Coins.ToString();
            // The selection starts on the user's current car.
            mCurCarInfo = userService.CurrentCar() ;
            Car.sprite = userService.CurrentCar().Res.Get();
            UpdateBtn();
            RangeRotation();
        }

        private void OnOk()
        {
            userService.SetCurrentCar(mCurCarInfo.Id);
            Exit();
        }

        private void OnUnlock()
        {
            //统计数据
            TDGAItem.OnPurchase("Car"+mCurCarInfo.Id, 1, mCurCarInfo.Price);
            // There is no coin check here; the button can only be clicked when UpdateBtn found
            // enough coins.
            userService.BuyCar(mCurCarInfo.Id);
            Coins.text = userService.Me.Coins.ToString();
            // This relies on car Ids starting at 1 and following the list order, so Id 3 is the
            // third item.
            cars[mCurCarInfo.Id - 1].GetComponent<CarItemHolder>().LockImage.SetActive(false);
            OkBtn.gameObject.SetActive(true);
            UnlockBtn.gameObject.SetActive(false);
            AudioManager.Instance.PlaySound(Src.Res.AudioGetCar);
        }

        private void OnBack()
        {
            Exit();
        }

        private void UpdateCarStatus()
        {
            for (int i = 0; i < cars.Count; i++)
            {
                
            }
        }

        private void OnClickCar(CarInfo info)
        {
            // The selection changes at once, even when the slide is deferred, so the buttons act
            // on the latest click.
            mCurCarInfo = info;
            OtherCar.sprite = info.Res.Get();
            if (mySequence != null)
            {
                ClickCarQueue.Enqueue(info);
                // Complete jumps the running slide to its end, which fires its OnComplete; with
                // the queue non-empty, that schedules this click.
                mySequence.Complete();
                return;
            }

            mySequence = DOTween.Sequence();
            // The visible car leaves to x 350 in 0.5 s, then the other image enters from its
            // parked x of -350 to 0 in 0.5 s, 1 s in all.
            mySequence.Append(Car.GetComponent<RectTransform>().DOAnchorPosX(350, 0.5f));
            mySequence.Append(OtherCar.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f));
            AudioManager.Instance.PlaySound(Src.Res.AudioChangeCar);
            mySequence.OnComplete(() =>
            {
                // Swapping the references keeps Car naming the visible image and OtherCar the
                // parked one, reset to -350 for the next slide.
                var tmp = OtherCar;
                OtherCar = Car;
                Car = tmp;
                OtherCar.GetComponent<RectTransform>().anchoredPosition = new Vector2(-350, 0);
                mySequence = null;

                if (ClickCarQueue.Count > 0)
                {
                   // The short delay runs the next click outside this callback, after mySequence
                   // has been cleared.
                   AsyncRun(() =>
                   {
                       OnClickCar(ClickCarQueue.Dequeue());
                   }, 0.01f);
                }
            });
             
            
            UpdateBtn();
        }

        private void UpdateBtn()
        {
            
            // Any earlier blink is stopped before the buttons are re-evaluated.
            if (VideoBtnAnim != null)
            {
                VideoBtnAnim.Dispose();
                VideoBtnAnim = null;
            }
            
            VideoBtn.gameObject.SetActive(false);
            
            if (userService.IsOwnCar(mCurCarInfo.Id))
            {
                OkBtn.gameObject.SetActive(true);
                UnlockBtn.gameObject.SetActive(false);
            }
            else
            {
                OkBtn.gameObject.SetActive(false);
                UnlockBtn.gameObject.SetActive(true);
                UnlockBtnText.text = string.Format(Singleton<Language>.Instance.GetString("UI_CARS_BUY"),
                    mCurCarInfo.Price);
                // Example: a price of 300 with 120 coins disables Unlock and shows the Video
                // button, whose image alternates between blue and magenta each second.
                if (userService.Me.Coins < mCurCarInfo.Price)
                {
                    UnlockBtn.interactable = false;
                    VideoBtn.gameObject.SetActive(true);
                    VideoBtnAnim = RepeadRun(() =>
                    {
                        VideoStatus = !VideoStatus;
                        if (VideoStatus)
                        {
                            VideoImage.DOColor(Color.blue, 0.5f);
                        }
                        else
                        {
                            VideoImage.DOColor(Color.magenta, 0.5f);
                        }
                    }, 1);
                }
                else
                {
                    UnlockBtn.interactable = true;
                }
            }
        }

        void OnEnable()
        {
            // Every 7 s the current car's item spins once, over 5 s.
            RotationAuto =  RepeadRun(RangeRotation, 7);
            AudioManager.Instance.PlayMusic(Src.Res.AudioBackgroundShop, true);
        }

        void OnDisable()
        {
            RotationAuto.Dispose();
            RotationAuto = null;
            AudioManager.Instance.StopMusic();
        }

        private void RangeRotation()
        {
            
            XDebug.XLogger.Debug("Range Rotation");
            // This uses the saved current car, not the selected one.
            var index = userService.CurrentCar().Id - 1;
            cars[index].transform.localRotation = Quaternion.Euler(Vector3.zero);
            
            // Resetting to zero and then adding -360 degrees about z gives exactly one full turn
            // per call.
            cars[index].transform.DOLocalRotate(new Vector3(0, 0, -360), 5,
                    RotateMode.LocalAxisAdd);
        }

        private void OnVideo()
        {
            TalkingDataGA.OnEvent("ClickAdsVideo");
            GoogleMobileAdsManager.Instance.ShowRewardBasedVideo(needReward =>
            {

                // A false result leaves the coins and buttons unchanged.
                if (needReward)
                {
                    TalkingDataGA.OnEvent("ClickAdsVideoSuccess");
                    // A completed reward video adds 50 coins, and the buttons follow the new total.
                    userService.AddCoin(50);
                    Coins.text = userService.Me.Coins.ToString();
                    UpdateBtn();
                }
                
            });
            
        }
        
    }
}
