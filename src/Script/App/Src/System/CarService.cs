/*
 * Defines a fixed catalogue of six cars, each with an id, sprite, price and background colour, and
 * a service that indexes them by id. Lookups go straight to the dictionary, so an unknown id
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Linq;
using Kit.Utils;
using Script.Kit.Utils;

namespace Script.App.Src.System
{
    public class CarInfo
    {
        /// <summary>
        /// Ids 1 to 6 must stay unique, because the CarService constructor adds them with
        /// Dictionary.Add, which throws on a duplicate key.
        /// </summary>
        public static readonly CarInfo Car1 = new CarInfo(1, global::App.Src.Res.Car1, 500,
            ColorUtil.Color32(216, 216, 216)); 
        public static readonly CarInfo Car2 = new CarInfo(2,global::App.Src.Res.Car2,500,
            ColorUtil.Color32(224, 188, 29)); 
        public static readonly CarInfo Car3 = new CarInfo(3,global::App.Src.Res.Car3,500,
            ColorUtil.Color32(255, 126, 121)); 
        public static readonly CarInfo Car4 = new CarInfo(4,global::App.Src.Res.Car4,1000, 
            ColorUtil.Color32(155, 59, 223));
        public static readonly CarInfo Car5 = new CarInfo(5,global::App.Src.Res.Car5,2000,
            ColorUtil.Color32(255, 147, 0));
        public static readonly CarInfo Car6 = new CarInfo(6,global::App.Src.Res.Car6,5000, 
            ColorUtil.Color32(122, 129, 255));
        


        public readonly int Id;
        public readonly SpriteResource Res;
        /// <summary>
        /// Prices range from 500 for the first three cars to 5000 for the sixth.
        /// </summary>
        public readonly int Price;
        public readonly UnityEngine.Color BackColor;

        public CarInfo(int id,SpriteResource res,int price,UnityEngine.Color color)
        {
            Id = id;
            Res = res;
            Price = price;
            BackColor = color;
        }
    }

    public class CarService
    {
        private Dictionary<int,CarInfo> Cars;
        
        public CarService()
        {
            Cars = new Dictionary<int,CarInfo>();
            Cars.Add(CarInfo.Car1.Id,CarInfo.Car1);
            Cars.Add(CarInfo.Car2.Id,CarInfo.Car2);
            Cars.Add(CarInfo.Car3.Id,CarInfo.Car3);
            Cars.Add(CarInfo.Car4.Id,CarInfo.Car4);
            Cars.Add(CarInfo.Car5.Id,CarInfo.Car5);
            Cars.Add(CarInfo.Car6.Id,CarInfo.Car6);
        }

        /// <summary>
        /// Builds a new list on each call, so callers can change it without touching the catalogue.
        /// </summary>
        public List<CarInfo> GetCars()
        {
            return Cars.Values.ToList();
        }

        public CarInfo GetCar(int id)
        {
            // Throws KeyNotFoundException when the id is not one of the six.
            return Cars[id];
        }
        
    }
}
