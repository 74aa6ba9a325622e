/*
 * An item, usable after the turn's action, that adds one to Data.player.answerNum. Use consumes it
 * through BaseUse and runs a coroutine that stores how much Data.puzzle.answer changed across that
 * increment, which useExplanation uses to pick its message. The coroutine then holds isUsing true
 * until a click or a MIX or MAGIC key press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnswerPlus : Item
{
    public override string itemName
    {
        get
        {
            return "パップ";
        }
    }
    public override string itemKey
    {
        get
        {
            return "APUP";
        }
    }

    public override string explanation
    {
        get
        {
            return "このターンの攻撃回数が1増えます";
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
            // A zero change means the increment did not raise Data.puzzle.answer, so the
            // not-increased message is shown.
            if( answer == 0 )
            {
                message += "攻撃回数はこれ以上増えなかった";
            }
            else
            {
                message += "攻撃回数が増えた";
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
            return USE.AFTER;
        }
    }

    private IEnumerator UseItem()
    {
        isUse = true;
        answer = Data.puzzle.answer;

        Data.player.answerNum++;

        // Stored as a difference: 2 before and 3 after gives 1, and no movement gives 0.
        answer = Data.puzzle.answer - answer;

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


    private int answer = 0;
    private bool isUse = false;
}
