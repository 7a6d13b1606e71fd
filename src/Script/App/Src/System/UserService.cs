/*
 * Holds the player's saved profile (best mileage, coins and bought cars) and the car currently in
 * use. The constructor grants the first car and selects it, and its injection call fills
 * carService. Init must run afterwards to load any saved profile from preferences. Purchases and
 * score updates write the whole profile back as JSON, while the selected car is kept only in
 * memory.
 */
using System.Collections.Generic;
using Kit.XDebug;
using Logic;
using Logic.Components;
using Script.Kit.Utils;

namespace Script.App.Src.System
{
    public class UserInfo
    {
        public long BestMileage;
        public long Coins;
        public List<int> OwnCars;
    }

    public class UserService
    {
        public UserInfo Me { get; private set; }
        [Inject]
        public CarService carService { get; set; }

        /// <summary>
        /// Owned car ids: the first car, plus each id that is bought or restored.
        /// </summary>
        private HashSet<int> userCar;
        private int currentCarId;
        public UserService()
        {
            Me = new UserInfo();
            userCar = new HashSet<int>();
            userCar.Add(CarInfo.Car1.Id);
            currentCarId = CarInfo.Car1.Id;
            GameManager.Instance.Inject(this);
        }

        public void Init()
        {
            RestoreUserInfo();
        }

        public bool IsOwnCar(int id)
        {
            return userCar.Contains(id);
        }

        /// <summary>
        /// Checks price before ownership, so an owned car the player can't afford logs the money
        /// error. Example: with 600 coins, buying car 2 (500) leaves 100, while car 4 (1000) is
        /// refused.
        /// </summary>
        public void BuyCar(int id)
        {
            // An unknown id throws here, before any check.
            var car = carService.GetCar(id);
            if(car.Price > Me.Coins){
                XLogger.Error("no enough money");
                return;
            }
            if(userCar.Contains(id))
            {
                XLogger.Error("can't buy own car");
                return ;
            }
            userCar.Add(id);
            if(Me.OwnCars == null)
            {
                Me.OwnCars = new List<int>();
            }
            Me.OwnCars.Add(id);
            Me.Coins -= car.Price;
            SaveUserInfo();
        }

        public void SetCurrentCar(int carId)
        {
            if(!IsOwnCar(carId))
            {
                XLogger.Error("not own car: "+carId);
                return;
            }
            currentCarId = carId;
        }

        public CarInfo CurrentCar()
        {
            return carService.GetCar(currentCarId);
        }

        public void AddCoin(long AddCoins)
        {
            // Passes mileage 0, which never beats a stored best of 0 or more, so only the coins
            // change.
            UpdateMileage(0,AddCoins);
        }

        public void UpdateMileage(long mileage,long AddCoins)
        {
            // Saves only if the best mileage rose or coins were added; zero or negative coin
            // amounts are ignored.
            bool updated = false;
            if(mileage > Me.BestMileage)
            {
                Me.BestMileage = mileage;
                updated = true;
            }

            if(AddCoins > 0){
                Me.Coins += AddCoins;
                updated = true;
            }
            if(updated){
                 SaveUserInfo();
            }            
        }

        private void RestoreUserInfo()
        {
            var userInfo = PrefUtil.GetJsonData<UserInfo>("pref_user_info");
            if(userInfo == null)
            {
                XLogger.Debug("no user info saved");
                return ;
            }
            // Replaces the profile as a whole, then merges the saved car ids into the owned set,
            // which still keeps the first car.
            Me = userInfo;
            if(userInfo.OwnCars != null)
            {
                foreach(var carId in userInfo.OwnCars)
                {
                    userCar.Add(carId);
                }
            }
        }

        private void SaveUserInfo()
        {
            PrefUtil.SetJsonData("pref_user_info",Me);
        }

    }
}
