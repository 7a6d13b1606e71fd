/*
 * Holds the tag names the car's triggers filter on for road edges, flags and blocks.
 */
namespace App.Src
{ 
    public class Tags{
        public const string RoadEdge  = "RoadEdge";
        public const string RoadFlag = "RoadFlag";
        public const string RoadBlock = "RoadBlock";
    }
}
