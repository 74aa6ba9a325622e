/*
 * Basic enemy variant that reports NORMAL until hit and shows no drop message. Its Hit only
 * destroys it and returns false.
 */
using UnityEngine;
using Puzzle;

public class EnemyNormal : Enemy
{

    public override string enemyName
    {
        get { return "マト"; }
    }

    public override TYPE enemyType
    {
        get
        {
            TYPE tmp = TYPE.NORMAL;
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
