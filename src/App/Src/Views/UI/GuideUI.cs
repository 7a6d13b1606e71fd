/*
 * Shows the guide dialog; its button starts the car in the driving scene and closes the guide.
 */
using Kit.View;
using UnityEngine;
using UnityEngine.UI;
using App.Src.Views.Game;

namespace App.Src.Views.UI
{
    [PrefabItem("UI/GuideUI")]
    public class GuideUI : RootView
    {
        [ChildItem("Dialog/KnowBtn")]
        public Button KonwBtn;


        protected void Start()
        {
            base.Start();
            KonwBtn.onClick.AddListener(OnKonwBtn);
        }

        private void OnKonwBtn()
        {
            // The car starts only after the guide is acknowledged.
            FindRootView<DriverScene>().StartCar();
            Exit();
        }
        
        
    }
}
