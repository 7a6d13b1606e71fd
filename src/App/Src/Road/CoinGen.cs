/*
 * Picks coin positions for one road piece from its begin, middle and end points, and refills
 * CoinPos on every GenCoin call. Award pieces always get a row of three coins. Other pieces get
 * coins only by chance: centred on turns, and shifted to one side on straight pieces. The side
 * shift is half the road width, perpendicular to travel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Src.Road
{
    public class CoinGen
    {
        public List<Vector2> CoinPos;
        private Vector2 begin, end, mid;

        /// <summary>
        /// Overwritten with width / 2 on every GenCoin call, so the 0.5 only lasts until the first
        /// call.
        /// </summary>
        private float OFF_FACTOR = 0.5f;

        public CoinGen()
        {
            CoinPos = new List<Vector2>();
        }

        public void GenCoin(Vector2 begin, Vector2 end, Vector2 mid, RoadGen.Forward forward, bool isAward, float width)
        {
            CoinPos.Clear();
            this.begin = begin;
            this.mid = mid;
            this.end = end;
            OFF_FACTOR = width / 2;
            if (isAward)
            {
                // The shift is perpendicular to the road: up or down for LEFT and RIGHT pieces,
                // and left or right for UP and, in this branch, for turns as well.
                switch (forward)
                {
                    case RoadGen.Forward.RIGHT:
                    case RoadGen.Forward.LEFT:
                        GenAward(Vector2.up * OFF_FACTOR);
                        break;
                    default:
                        GenAward(Vector2.right * OFF_FACTOR);
                        break;
                }
            }
            else
            {
                switch (forward)
                {
                    case RoadGen.Forward.LEFT_UP:
                    case RoadGen.Forward.RIGHT_UP:
                    case RoadGen.Forward.UP_LEFT:
                    case RoadGen.Forward.UP_RIGHT:
                        GenTurn();
                        break;
                    case RoadGen.Forward.LEFT:
                    case RoadGen.Forward.RIGHT:
                        GenForward(Vector2.up * OFF_FACTOR);
                        break;
                    default:
                        GenForward(Vector2.right * OFF_FACTOR);
                        break;
                }
            }
        }

        private void GenTurn()
        {
            // Two of the eight rolls place coins, which matches the 1/4 note. A roll of 0 gives
            // one coin at mid, and 1 gives two at the midpoints of begin–mid and mid–end. Turn
            // coins are not shifted sideways.
            var isGen = Random.Range(0, 8); // 1/4
            if (isGen == 0)
            {
                CoinPos.Add(mid);
            }
            else if (isGen == 1)
            {
                CoinPos.Add((begin + mid) / 2);
                CoinPos.Add((end + mid) / 2);                
            }
        }

        private void GenForward(Vector2 off)
        {
            // Picks a random side; for a RIGHT piece of width 2, off becomes either (0, 1) or (0,
            // -1).
            var lori = Random.Range(0, 2);
            if (lori == 0)
            {
                off = -off;
            }

            // Rolls 0, 1 and 3 place one, two or three coins, so three pieces in eight get any
            // coins.
            var isGen = Random.Range(0, 8);
            if (isGen == 0)
            {
                CoinPos.Add(mid + off);
            }
            else if (isGen == 1)
            {
                CoinPos.Add((begin + mid) / 2 + off);
                CoinPos.Add((end + mid) / 2 + off);
            }
            else if (isGen == 3)
            {
                CoinPos.Add(mid + off);
                CoinPos.Add((begin + mid) / 2 + off);
                CoinPos.Add((end + mid) / 2 + off);                
            }
        }

        private void GenAward(Vector2 off)
        {
            // 判断左右
            var lori = Random.Range(0, 2);
            if (lori == 0)
            {
                off = -off;
            }

            // Uses the same three points as the fullest straight-road row, but they are always
            // placed.
            CoinPos.Add(mid + off);
            CoinPos.Add((begin + mid) / 2 + off);
            CoinPos.Add((end + mid) / 2 + off);           
        }
    }
}
