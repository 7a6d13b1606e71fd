/*
 * Holds the parts of one car-list item; UpdateValue fills its image and back color from the car
 * info and shows the lock when the car is not owned.
 */
using Script.App.Src.System;
using UnityEngine;
using UnityEngine.UI;

namespace App.Src.Views.UI
{
    public class CarItemHolder : MonoBehaviour
    {

        public RectTransform Rect;
        public GameObject LockImage;
        public Image Car;
        public Image BackImage;
        public Button ClickDelegate;

        public void UpdateValue(CarInfo info, bool isOwn)
        {
            Car.sprite = info.Res.Get();
            LockImage.SetActive(!isOwn);
            BackImage.color = info.BackColor;
        }

    }
}
