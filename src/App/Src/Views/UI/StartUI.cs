/*
 * Runs the title screen: Start wires the start, share, sound, leaderboard and external-link
 * buttons and plays the entry animation through the animator's show flag. The setting service is
 * injected in Awake so that Start can draw the sound icon. Starting clears the flag; after one
 * second the title screen is destroyed and the driving scene is shown with the car started.
 */
using App.Src.Component;
using Script.App.Src.System;
using App.Src.Views.Game;
using Kit;
using Kit.View;
using Share;
using UnityEngine;
using UnityEngine.UI;
using XDebug = Kit.XDebug;

namespace App.Src.Views.UI
{
    [PrefabItem("UI/StartUI")]
    public class StartUI : RootView
    {

        [ChildItem("StartBtn")]
        public Button StartButton;
        
        [ChildItem("Btns/ShareBtn")] 
        public Button ShareButton;
       
        
        private Animator _animator;

        [ChildItem("Btns/SoundBtn/Image")] 
        public Image SoundBtnImage;
        
        [ChildItem("Btns/SoundBtn")] 
        public Button SoundBtn;

        [ChildItem("Btns/NoAdsBtn")]
        public Button NoAdsBtn;
        
        [ChildItem("Btns/LeaderboardBtn")] 
        public Button LeaderboardBtn;
        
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
        }

        /// <summary>
        /// 游戏初始化逻辑
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Injection must come before Start, which reads settingService.
            Singleton<Logic.Components.GameManager>.Instance.Inject(this);
        }

        protected void Start()
        {
            base.Start();

            StartButton.onClick.AddListener(() =>
            {
                OnStartCar();
            });
            
            ShareButton.onClick.AddListener(DoShare);
           
            SoundBtn.onClick.AddListener(OnClickSoundBtn);
            
            LeaderboardBtn.onClick.AddListener(ShowLeaderboard);
            
            NoAdsBtn.onClick.AddListener(OpenTaptap);
            
            _animator = GetComponent<Animator>();
            _animator.SetBool("show", true);
            UpdateSoundBtn();
        }

        private void OpenTaptap()
        {
            Application.OpenURL(Constances.TaptapUrl);
        }

        private void OnClickSoundBtn()
        {
            // This flips the stored setting and redraws the icon from it.
            settingService.RevertSoundOff();
            UpdateSoundBtn();
        }
        
        
        private void OnStartCar()
        {
            _animator.SetBool("show", false);
            // The 1 s wait lets the exit transition play; the same callback then destroys this
            // view and shows and starts the driving scene.
            AsyncRun(() =>
            {
                Destroy(gameObject);
                ViewManager.Instance.Show<DriverScene>().StartCar();
            }, 1.0f);
        }
       
        private void DoShare()
        {
            XDebug.XLogger.Debug("[Start Share]");
            NativeShare.ShareScreenshot("Share Message");
        }

        private void ShowLeaderboard()
        {
            Leaderboard.LeaderboardManager.GetInstance().Init().ShowLeaderboard();
        }
        
    }
}
