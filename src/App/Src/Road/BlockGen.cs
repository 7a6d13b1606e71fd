/*
 * Decides for one road piece whether to place a car obstacle and, if so, where and at what angle.
 * GenBlock writes its result into the public fields: HasGen says whether a block was chosen, and
 * pos, Rotate and blockRes are set only in that case, so callers should check HasGen before
 * reading them. The chance of a block grows with the road length passed in, and turn pieces never
 * get one.
 */
using Kit.Utils;
using UnityEngine;

namespace App.Src.Road
{
    public class BlockGen
    {
        public PrefabResource blockRes;
        public Vector2 pos;
        public float Rotate;
        public bool HasGen;

        public void GenBlock(RoadPiece piece, RoadGen.Forward forward, long roadLenght)
        {
            // Reset on every call so that a true left by an earlier piece does not carry over to
            // this one.
            HasGen = false;
            // Early road, up to length 100, stays empty; HasGen is already false, so the caller
            // sees no block.
            if (roadLenght <= 100)
            {
                return;
            }

            switch (forward)
            {
                // 转弯处不生成
                case RoadGen.Forward.LEFT_UP:
                case RoadGen.Forward.RIGHT_UP:
                case RoadGen.Forward.UP_LEFT:
                case RoadGen.Forward.UP_RIGHT:
                    return;
                default:
                    // rand shrinks as the length grows, and a roll of 0 or 1 makes a block, so the
                    // chance is 2/rand: 1/3 at lengths 101 to 200, 2/5 above 200, 1/2 above 500
                    // and 2/3 above 1000.
                    var rand = 6; // [0, rand) 随机 
                    if (roadLenght > 1000)
                    {
                        rand = 3;
                    }
                    else if (roadLenght > 500)
                    {
                        rand = 4;
                    }
                    else if (roadLenght > 200)
                    {
                        rand = 5;
                    }
                    var isGen = Random.Range(0, rand);
                    if (isGen > 1)
                    {
                        return;
                    }

                    HasGen = true;
                    var lori = Random.Range(0, 2);
                    pos = lori == 0 ? piece.MidPosLeft : piece.MidPosRight; //随机选择左或右车道
                    blockRes = Res.CarBlock; //生成的是汽车
                    // Each lane shifts the car sideways by off and tilts it 15 degrees from the
                    // road's axis; for example, the left lane on an UP piece gives pos =
                    // MidPosLeft + (0.4, 0) and Rotate = 15.
                    var rotateVal = -15;
                    var off = 0.4f;
                    if (lori == 0) 
                    {
                        switch (forward)
                        {
                            // Only the straight headings reach this point, and the base angles 0,
                            // 90 and -90 belong to UP, LEFT and RIGHT.
                            case RoadGen.Forward.UP:
                                pos = piece.MidPosLeft + new Vector2(off, 0);
                                Rotate = -rotateVal;
                                break;
                            case RoadGen.Forward.LEFT:
                                pos = piece.MidPosLeft + new Vector2(0, off);
                                Rotate = 90 - rotateVal;
                                break;
                            case RoadGen.Forward.RIGHT:
                                pos = piece.MidPosLeft + new Vector2(0, -off);
                                Rotate = -90 - rotateVal;
                                break;
                        }
                    }
                    else
                    {
                        // The right lane mirrors the left, with the shift and tilt signs reversed;
                        // for example, RIGHT gives MidPosRight + (0, 0.4) and Rotate = -90 + (-15)
                        // = -105.
                        switch (forward)
                        {
                            case RoadGen.Forward.UP:
                                pos = piece.MidPosRight + new Vector2(-off, 0);
                                Rotate = rotateVal;
                                break;
                            case RoadGen.Forward.LEFT:
                                pos = piece.MidPosRight + new Vector2(0, -off);
                                Rotate = 90 + rotateVal;
                                break;
                            case RoadGen.Forward.RIGHT:
                                pos = piece.MidPosRight + new Vector2(0, off);
                                Rotate = -90 + rotateVal;
                                break;
                        }
                    }

                    break;
            }
        }
    }
}
