/*
 * Enemy variant that reports LEADER until hit and shows no drop message. Its Hit destroys it and
 * returns true, where the normal, HP and MP variants return false.
 */
using UnityEngine;
using Puzzle;

public class EnemyLeader : Enemy
{

    public override string enemyName
    {
        get { return "リーダー"; }
    }

    public override TYPE enemyType
    {
        get
        {
            TYPE tmp = TYPE.LEADER;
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

        return true;
    }
}
