/*
 * Tracks one run's state: car status and coin count as observable values, and mileage as a plain
 * float. It also keeps a table that maps fixed mileage marks to road widths, and fetches the user
 * and setting services from the game's injection binder when built.
 */
using System.Collections.Generic;
using Logic.Components;
using Script.Kit.Utils;
using Logic;

namespace Script.App.Src.System
{
    public class DriverMonitor:XComponent
    {
        public readonly ObserData<CarStatue> CarStatus = new ObserData<CarStatue>(CarStatue.Stop);
        public float Mileage;
        public readonly ObserData<long> CoinPicked = new ObserData<long>(0);

        public readonly UserService userService;
        public readonly SettingService settingService;

        private Dictionary<long,float> pointsMap;    

        public DriverMonitor()
        {
            pointsMap = new  Dictionary<long, float>();
            // The arrays are field initializers, so they are filled before this loop runs, and
            // both must have the same length. 50 maps to 2.1, 500 to 1.85 and 10000 to 1.6.
            for(int i = 0;i < MileagePoint.Length;i++)
            {
                pointsMap.Add(MileagePoint[i],WidthPoint[i]);
            }
            userService = GameManager.Instance.injectionBinder.GetInstance<UserService>();
            settingService = GameManager.Instance.injectionBinder.GetInstance<SettingService>();
        }
        public bool HasMileagePoint(long value)
        {
            // Exact match only: 500 is a mark, but 499 is not.
            return pointsMap.ContainsKey(value);
        }
        public void AddMileage(float value)
        {
            Mileage += value;
        }

        public void AddCoin(long value)
        {
            CoinPicked.SetValue(CoinPicked.Value + value);
        }

        /// <summary>
        /// Clears mileage and coins but leaves CarStatus unchanged.
        /// </summary>
        public void Reset()
        {
            Mileage = 0;
            CoinPicked.Reset();
        }

        public float GetRoadWdith(long Mileage)
        {
            // Throws KeyNotFoundException for a value that is not a mark, so check HasMileagePoint
            // first.
            return pointsMap[Mileage];
        }
    
        private readonly long[] MileagePoint = {50,100,200,500,1000,1800,3000,5000,10000};
        private readonly float[] WidthPoint = {2.1F,2.0F,1.95F,1.85F,1.8F,1.75F,1.7F,1.65F,1.6F};
    }
}
