using UnityEngine;
using Script.App.Src.System;

namespace App.Src.Road
{
    public class CarBlock : MonoBehaviour
    {
        [Inject]
        public CarService carService { get; set; }
        public SpriteRenderer CarUpSprite;
        public SpriteRenderer CarDownSprite;

        void Start()
        {
            // Injection must run before carService is used below.
            Kit.Singleton<Logic.Components.GameManager>.Instance.Inject(this, false);
            // Car ids 1 to 6; one id for both sprites so the two halves show the same car.
            var r = Random.Range(1, 7);
            CarUpSprite.sprite = carService.GetCar(r).Res.Get();
            CarDownSprite.sprite = carService.GetCar(r).Res.Get();
        }
    }
}
