/*
 * Runs the end-of-run screen: it shows the best mileage, the run's mileage and the coin balance,
 * and offers restart, car selection, a sound toggle, sharing, the leaderboard and an external
 * link. Services are injected in Awake so that Start and the handlers can read them. SetEndInfo
 * stores the run's result through the user service before the balance is displayed.
 */
using Script.App.Src.System;
using Kit;
using Kit.View;
using UnityEngine;
using UnityEngine.UI;
using XDebug = Kit.XDebug;
using Share;

using TMPro;

namespace App.Src.Views.UI
{
    [PrefabItem("UI/EndUI")]
    public class EndUI : RootView
    {
        [ChildItem("RestartBtn")]
        public Button RestartBtn;
        [ChildItem("CarsBtn")]
        public Button CarsBtn;
        [ChildItem("Best")]
        public Text Best;

        [ChildItem("Coin")]
        public Text Coin;

        [ChildItem("Mileage")] 
        public TextMeshProUGUI Mileage;
        
        private Animator _animator;
        
        [ChildItem("Btns/SoundBtn/Image")] 
        public Image SoundBtnImage;
        
        [ChildItem("Btns/SoundBtn")] 
        public Button SoundBtn;
        
        [ChildItem("Btns")]
        public RectTransform Btns;

        [ChildItem("Btns/ShareBtn")] 
        public Button ShareButton;
        
        [ChildItem("Btns/LeaderboardBtn")] 
        public Button LeaderboardBtn;

        [ChildItem("Btns/NoAdsBtn")]
        public Button NoAdsBtn;



        [Inject]
        public UserService userService
        {
            get;set;
        }

        [Inject]
        public SettingService settingService
        {
            get;
            set;
        }

        private void UpdateSoundBtn()
        {
            if (settingService.SoundOff)
            {
                SoundBtnImage.sprite = Src.Res.SoundOff.Get();
            }
            else
            {
                SoundBtnImage.sprite = Src.Res.SoundOn.Get();
            }
            
            // The button row is rebuilt in the same frame as the sprite swap, so its layout
            // matches the new image.
            LayoutRebuilder.ForceRebuildLayoutImmediate(Btns);
        }
        
        protected override void Awake()
        {
            base.Awake();

            Singleton<Logic.Components.GameManager>.Instance.Inject(this);
        }

        protected void Start()
        {
            
            
            base.Start();
            RestartBtn.onClick.AddListener(OnRetryCar);
            
            CarsBtn.onClick.AddListener(OnChooseCar);
                  
            Best.text = Singleton<Language>.Instance.GetString("UI_END_BEST") + " " + userService.Me.BestMileage;
            
            _animator = GetComponent<Animator>();
            // The animator's show flag drives the entry animation; OnRetryCar clears it for the
            // exit.
            _animator.SetBool("show", true);
            
            SoundBtn.onClick.AddListener(OnClickSoundBtn);
            ShareButton.onClick.AddListener(DoShare);
            LeaderboardBtn.onClick.AddListener(ShowLeaderboard);
            NoAdsBtn.onClick.AddListener(OpenTaptap);
            UpdateSoundBtn();
        }

        private void OnClickSoundBtn()
        {
            XDebug.XLogger.Debug("ON sound btn");
            // This toggles the stored setting, and the icon is then redrawn from it.
            settingService.RevertSoundOff();
            UpdateSoundBtn();

        }

        public void SetEndInfo(long mileage, long coins)
        {
            // The result is stored first, so the balance read next reflects UpdateMileage; a
            // balance of 130 after a 30-coin run reads "130 (+30)".
            userService.UpdateMileage(mileage, coins);
            Coin.text = userService.Me.Coins + " (+" + coins + ")";
            Mileage.text =mileage.ToString();
        }

        
        private void OnRetryCar()
        {
            _animator.SetBool("show", false);
            // The 1.2 s delay gives the exit transition time to play before the view exits and the
            // scene restarts.
            AsyncRun(() =>
            {
                Exit();
                FindRootView<Game.DriverScene>().ReStart();
            }, 1.2f);
            
            
        }

        private void OnChooseCar()
        {
            this.Show<CarsUI >(false);
            
        }

        

        

        private void DoShare()
        {
            XDebug.XLogger.Debug("[Start Share]");
            NativeShare.ShareScreenshot("Share Message");
        }

        private void OpenTaptap()
        {
            Application.OpenURL(Constances.TaptapUrl);
        }

        private void ShowLeaderboard()
        {
            XDebug.XLogger.Debug("[ShowLeaderboard]");
            Leaderboard.LeaderboardManager.GetInstance().Init().ShowLeaderboard();
        }
    }
}
