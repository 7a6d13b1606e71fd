/*
 * Debug dialog that adds a Slider context view named "test" once the base dialog setup has run.
 */
using App.Src.Component;
using Script.App.Src.System;
using DG.Tweening;
using Kit;
using Kit.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Src.Views.UI
{
    [PrefabItem("UI/Dialog")]
    public class DebugSettingDialog : Dialog
    {

        private void Start()
        {
            base.Start();
            AddContextView<Slider>("test");
            

        }
        
        
       
    }
}
