/*
 * Enemy variant with an empty name and no drop message. Its type is NONE whether or not it has
 * been hit, and Hit only destroys it and returns false.
 */
using UnityEngine;
using Puzzle;

public class EnemyTest : Enemy
{

    public override string enemyName
    {
        get { return string.Empty; }
    }

    public override TYPE enemyType
    {
        get
        {
            TYPE tmp = TYPE.NONE;
            if (isHit)
            {
                tmp = TYPE.NONE;
            }
            return tmp;
        }
    }

    public override string dropMessage
    {
        get
        {
            return string.Empty;
        }
    }

    public override bool Hit()
    {
        Destroy();

        return false;
    }
}
