/*
 * Builds a road one piece at a time as a random walk that heads up, left or right and never turns
 * back on itself. Init sets the start point, direction vector and width. Each GenRoad call then
 * picks the next move, stores it in Change, advances NextPos through GenNextPos and updates
 * NextForwardVec through GenNextForward. The private currret field holds the straight heading
 * between calls, so Init must run before the first GenRoad and the calls must stay in order.
 */
using UnityEngine;

public class RoadGen
{
    /// <summary>
    /// 向上, 向左, 向右, 左转上, 右转上, 上转左, 上转右
    /// </summary>
    public enum Forward
    {
        UP,
        LEFT, RIGHT,
        LEFT_UP,
        RIGHT_UP,
        UP_LEFT,
        UP_RIGHT
    }

    /// <summary>
    /// Holds the last random pick made by GenRoad: 0 for up, 1 for left, 2 for right.
    /// </summary>
    private int i;
    public Vector2 NextPos, NextForwardVec;
    public float NextWidth;
    public int RoundLenght;
    public int RoundFactor;
    public Forward Change;

    private Forward currret;
    /// <summary>
    /// GenNextPos fixes RoundLenght at 5, so this value is 2 * (5 + 3) = 16.
    /// </summary>
    public int TurnCount { get { return 2 * (RoundLenght + 3); } }

    /// <summary>
    /// 普通路段: 1, 拐角路段: turnCount
    /// </summary>
    public int Count;

    public void Init(Vector2 pos, Vector2 foward, float width)
    {
        NextPos = pos;
        NextForwardVec = foward;
        NextWidth = width;
        // The heading always starts as UP, whatever vector foward holds; the two are not checked
        // against each other.
        currret = Forward.UP;
    }

    public void GenNextPos(Forward change)
    {
        // Reset on every call, so any value set on the field from outside is replaced before use.
        RoundLenght = 5;
        switch (change)
        {
            case Forward.UP:
                NextPos = NextPos + new Vector2(0, RoundLenght);
                Count = 1;
                break;
            case Forward.RIGHT:
                NextPos = NextPos + new Vector2(RoundLenght, 0);
                Count = 1;
                break;
            case Forward.LEFT:
                NextPos = NextPos + new Vector2(-RoundLenght, 0);
                Count = 1;
                break;
            // Turns move the point diagonally, so LEFT_UP from (0, 0) gives (-5, 5). They also
            // count the piece as TurnCount segments instead of 1.
            case Forward.LEFT_UP:
                NextPos = NextPos + new Vector2(-RoundLenght, RoundLenght);
                Count = TurnCount;
                break;
            case Forward.RIGHT_UP:
                NextPos = NextPos + new Vector2(RoundLenght, RoundLenght);
                Count = TurnCount;
                break;
            case Forward.UP_LEFT:
                NextPos = NextPos + new Vector2(-RoundLenght, RoundLenght);
                Count = TurnCount;
                break;
            case Forward.UP_RIGHT:
                NextPos = NextPos + new Vector2(RoundLenght, RoundLenght);
                Count = TurnCount;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turn values fall to default and leave the vector unchanged. GenRoad only passes currret,
    /// which it keeps to UP, LEFT or RIGHT.
    /// </summary>
    public void GenNextForward(Forward cur)
    {
        switch (cur)
        {
            case Forward.UP:
                NextForwardVec = new Vector2(0, 1);
                break;
            case Forward.RIGHT:
                NextForwardVec = new Vector2(1, 0);
                break;
            case Forward.LEFT:
                NextForwardVec = new Vector2(-1, 0);
                break;
            default:
                break;
        }
    }

    public void GenRoad(bool forceForward = false)
    {
        // Repeats the current heading; currret is always straight, so this gives a straight piece
        // with Count 1.
        if (forceForward)
        {
            Change = currret;
            GenNextPos(Change);
            GenNextForward(currret);
            return;
        }

        Forward change = Forward.UP;
        // Each of the three picks has a 1/3 chance.
        i = Random.Range(0, 3);
        switch (i)
        {
            // Going up from a sideways heading needs a turn piece that names the old heading
            // first, such as LEFT_UP.
            case 0: // 向上
                switch (currret)
                {
                    case Forward.LEFT:
                        change = Forward.LEFT_UP;
                        break;
                    case Forward.RIGHT:
                        change = Forward.RIGHT_UP;
                        break;
                    default:
                        change = Forward.UP;
                        break;
                }
                currret = Forward.UP;
                break;
            case 1: // 向左
                switch (currret)
                {
                    case Forward.LEFT:
                        change = Forward.LEFT;
                        currret = Forward.LEFT;
                        break;
                    // A left pick while heading right does not reverse the road; it turns up
                    // instead, through RIGHT_UP, and the heading becomes UP. Case 2 mirrors this
                    // for LEFT.
                    case Forward.RIGHT:
                        change = Forward.RIGHT_UP;
                        currret = Forward.UP;
                        break;
                    default:
                        // From UP, a left pick starts an UP_LEFT turn piece and the heading
                        // becomes LEFT.
                        change = Forward.UP_LEFT;
                        currret = Forward.LEFT;
                        break;
                }
                break;
            case 2: // 向右
                switch (currret)
                {
                    case Forward.LEFT:
                        change = Forward.LEFT_UP;
                        currret = Forward.UP;
                        break;
                    case Forward.RIGHT:
                        change = Forward.RIGHT;
                        currret = Forward.RIGHT;
                        break;
                    default:
                        change = Forward.UP_RIGHT;
                        currret = Forward.RIGHT;
                        break;
                }
                break;
            default:
                change = currret;
                break;
        }

        // Change records the move taken for this piece, turn or straight, while currret keeps only
        // the heading that follows it.
        Change = change;
        GenNextPos(change);
        GenNextForward(currret);
    }
}
