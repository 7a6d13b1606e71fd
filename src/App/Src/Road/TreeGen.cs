/*
 * Places roadside trees one at a time, alternating between the left and right road edges.
 * GenNextTree stores the two edge points it is given, then fills the public Pos, Rotate and
 * TreeRes fields from the side and the road's heading. Callers read those three fields after each
 * call. An internal counter picks the side, so the first tree goes left and each later call
 * switches sides.
 */
using UnityEngine;
using DG.Tweening;
using Kit.Utils;

namespace App.Src.Road
{
	public class TreeGen
	{
		/// <summary>
		/// Counts the trees generated so far; an even count means the next tree goes on the left.
		/// </summary>
		private int treeCount = 0;
		public Vector2 Pos;
		public float Rotate;
		public PrefabResource TreeRes;
		private Vector2 LeftPos,RightPos;
		/// <summary>
		/// Straight offsets are one unit long and diagonal ones are 0.6 per axis. These instance
		/// initializers can read the static factors because static fields are set before any
		/// instance is built.
		/// </summary>
		private readonly Vector2 OFFSET_LEFT = new Vector2(-1,0) * FACTOR_1;
		private readonly Vector2 OFFSET_RIGHT = new Vector2(1,0) * FACTOR_1;
		private readonly Vector2 OFFSET_UP = new Vector2(0,1) *  FACTOR_1;
		private readonly Vector2 OFFSET_DOWN = new Vector2(0,-1) * FACTOR_1;
		private readonly Vector2 OFFSET_LEFT_DOWN_1 = new Vector2(-1,-1) * FACTOR_2;
		private readonly Vector2 OFFSET_RIGTH_DOWN_1 = new Vector2(1,-1) * FACTOR_2;
		private readonly Vector2 OFFSET_LEFT_UP_1 = new Vector2(-1,1) * FACTOR_2;
		private readonly Vector2 OFFSET_RIGTH_UP_1 = new Vector2(1,1)  * FACTOR_2;
		static float FACTOR_1 = 1;
		static float FACTOR_2 = 0.6F;
		/// <summary>
		/// Stretches some diagonal offsets in genTreePos: 0.6 × 1.9 gives 1.14 units per axis.
		/// </summary>
		static float FACTOR_3 = 1.9F;


		/// <summary>
		/// The edge points must be stored before genTreePos reads them. The counter is bumped last,
		/// so this call and the next land on opposite sides.
		/// </summary>
		public void GenNextTree(Vector2 left,Vector2 right,RoadGen.Forward forward)
		{
			var isLeft = treeCount % 2 == 0;
			LeftPos = left;
			RightPos = right;
			genTreePos(isLeft,forward);
			genTreeRotate(forward);
			genTreeRes(isLeft,forward);
			treeCount++;
		}

		/// <summary>
		/// Sets the tree angle in degrees from the heading. LEFT and RIGHT share 90, and any
		/// heading not listed gets 0.
		/// </summary>
		void genTreeRotate(RoadGen.Forward forward)
		{
            switch (forward)
            {
                case RoadGen.Forward.LEFT:
                    Rotate = 90;
                    break;
                case RoadGen.Forward.RIGHT:
                    Rotate = 90;
                    break;
                case RoadGen.Forward.LEFT_UP:
                    Rotate = 190;
                    break;
                case RoadGen.Forward.RIGHT_UP:
                    Rotate = 280;
                    break;
                case RoadGen.Forward.UP_LEFT:
                    Rotate = 10;
                    break;
                case RoadGen.Forward.UP_RIGHT:
                    Rotate = 100;
                    break;
                default:
                    Rotate = 0;
                    break;
            }
		}

		/// <summary>
		/// Chooses the prefab by side and heading. For each diagonal pair, the two sides get the
		/// inner and outer variants swapped, and any other heading uses TreeForward on both sides.
		/// </summary>
		void genTreeRes(bool isLeft,RoadGen.Forward forward)
		{
			if(isLeft)
			{
				switch (forward)
                {
                    case RoadGen.Forward.LEFT_UP:
                    case RoadGen.Forward.UP_RIGHT:
                        TreeRes = Res.TreeOut;
                        break;
                    case RoadGen.Forward.RIGHT_UP:
                    case RoadGen.Forward.UP_LEFT:
                        TreeRes = Res.TreeInner;
                        break;
                    default:
                        TreeRes = Res.TreeForward;
                        break;
                }
			}
			else
			{
				switch (forward)
                {
                    case RoadGen.Forward.LEFT_UP:
                    case RoadGen.Forward.UP_RIGHT:
                        TreeRes = Res.TreeInner;
                        break;
                    case RoadGen.Forward.RIGHT_UP:
                    case RoadGen.Forward.UP_LEFT:
                        TreeRes = Res.TreeOut;
                        break;
                    default:
                        TreeRes = Res.TreeForward;
                        break;
                }
			}
		}

		/// <summary>
		/// Offsets the chosen edge point by heading, and the right-side cases mirror the left ones.
		/// </summary>
		void genTreePos(bool isLeft,RoadGen.Forward forward)
		{
			if(isLeft)
			{
				switch (forward)
                {
                    case RoadGen.Forward.LEFT:
                        Pos = LeftPos + OFFSET_DOWN;
                        break;
                    case RoadGen.Forward.RIGHT:
                        Pos = LeftPos + OFFSET_UP;
                        break;
                    case RoadGen.Forward.LEFT_UP:
                        Pos = LeftPos + OFFSET_LEFT_DOWN_1;
                        break;
                    case RoadGen.Forward.UP_LEFT:
                        // Example: with LeftPos (0, 5), Pos becomes (0 − 1.14, 5 − 1.14) = (−1.14,
                        // 3.86).
                        Pos = LeftPos + OFFSET_LEFT_DOWN_1 * FACTOR_3;
                        break;
                    case RoadGen.Forward.RIGHT_UP:
                        Pos = LeftPos + OFFSET_LEFT_UP_1 * FACTOR_3;
                        break;
                    case RoadGen.Forward.UP_RIGHT:
                        Pos = LeftPos + OFFSET_LEFT_UP_1;
                        break;
                    default:
                        // Headings not listed move the tree one unit along −x from the left edge.
                        Pos = LeftPos + OFFSET_LEFT;
                        break;
                }
			}
			else
			{
				switch (forward)
                {
                    case RoadGen.Forward.LEFT:
                        Pos = RightPos + OFFSET_UP;
                        break;
                    case RoadGen.Forward.RIGHT:
                        Pos = RightPos + OFFSET_DOWN;
                        break;
                    case RoadGen.Forward.LEFT_UP:
                        Pos = RightPos + OFFSET_RIGTH_UP_1 * FACTOR_3;
                        break;
                    case RoadGen.Forward.UP_LEFT:
                        Pos = RightPos + OFFSET_RIGTH_UP_1;
                        break;
                    case RoadGen.Forward.RIGHT_UP:
                        Pos = RightPos + OFFSET_RIGTH_DOWN_1;
                        break;
                    case RoadGen.Forward.UP_RIGHT:
                        Pos = RightPos + OFFSET_RIGTH_DOWN_1 * FACTOR_3;
                        break;
                    default:
                        Pos = RightPos + OFFSET_RIGHT;
                        break;
                }
			}
		}

		
	}
}
