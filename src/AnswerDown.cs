/*
 * An item, usable before the turn's action while Data.puzzle.answer is above zero, that trades one
 * of the player's answers for one HP and one MP. Use consumes it through BaseUse and starts a
 * coroutine. The coroutine applies the change, records the actual HP and MP gains for
 * useExplanation, and keeps isUsing true until the player clicks or presses MIX or MAGIC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnswerDown : Item
{
    public override string itemName
    {
        get
        {
            return "ポージュ";
        }
    }
    public override string itemKey
    {
        get
        {
            return "APDown";
        }
    }

    public override string explanation
    {
        get
        {
            return "このターンの攻撃回数が1減る代わりにHPとMPが1ずつ増えます";
        }
    }

    public override bool isUsing
    {
        get
        {
            return isUse;
        }
    }

    public override string useExplanation
    {
        get
        {
            string message = baseMessage;
            message += "APが減った\n";
            // hp holds the measured gain, so zero selects the HP-full message instead of a gain
            // amount.
            if( hp != 0 )
            {
                message += string.Format( "HPが{0}上がった\n", hp );
            }
            else
            {
                message += "HPは満タンだ\n";
            }

            if( mp != 0 )
            {
                message += string.Format( "MPが{0}上がった", mp );
            }
            else
            {
                message += "MPは満タンだ";
            }

            return message;
        }
    }

    public override void Use()
    {
        BaseUse();
        StartCoroutine( UseItem() );
    }

    public override USE useTime
    {
        get
        {
            USE use = USE.BEFORE;
            if( Data.puzzle.answer <= 0 )
            {
                use = USE.NONE;
            }

            return use;
        }
    }

    private IEnumerator UseItem()
    {
        isUse = true;
        // Gains are taken as after-minus-before rather than assumed to be 1. For example, HP going
        // from 4 to 5 stores 1, and a value that did not move stores 0.
        hp = Data.player.hp;
        mp = Data.player.mp;

        Data.player.answerNum--;
        Data.player.hp++;
        Data.player.mp++;

        hp = Data.player.hp - hp;
        mp = Data.player.mp - mp;

        // Polled once per frame; isUse stays true meanwhile, so isUsing reports the item busy
        // until the dismissal input.
        while( true )
        {
            if( Input.GetMouseButtonDown( 0 ) ||
                Data.key.GetKeyDown( KeyData.KEY.MIX ) ||
                Data.key.GetKeyDown( KeyData.KEY.MAGIC ) )
            {
                break;
            }
            yield return null;
        }

        isUse = false;
    }


    private int hp = 0;
    private int mp = 0;
    private bool isUse = false;
}
