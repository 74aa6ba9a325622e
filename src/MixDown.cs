/*
 * An item, usable before the turn's action, that adds amount to Data.player.time_mix. Use consumes
 * it through BaseUse and starts a coroutine that records the real change of time_mix for
 * useExplanation. The coroutine then keeps isUsing true until a click or a MIX or MAGIC key press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MixDown : Item
{
    public override string itemName
    {
        get
        {
            return "タイギー";
        }
    }
    public override string itemKey
    {
        get
        {
            return "MixDown";
        }
    }

    public override string explanation
    {
        get
        {
            return "このターンの敵の移動回数が減ります";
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
            // rotCount is the measured change, so zero selects the no-further-reduction message.
            if( rotCount == 0 )
            {
                message += "敵の行動力はもう減らない";
            }
            else
            {
                message += "敵の行動力が減った";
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
            return USE.BEFORE;
        }
    }

    /// <summary>
    /// Amount added to time_mix per use; 3 unless set in the Inspector.
    /// </summary>
    [SerializeField]
    private int amount = 3;

    private int rotCount = 0;
    private bool isUse = false;

    private IEnumerator UseItem()
    {
        isUse = true;
        rotCount = Data.player.time_mix;
        Data.player.time_mix += amount;

        // Taken as after-minus-before: 5 becoming 8 with amount 3 stores 3.
        rotCount = Data.player.time_mix - rotCount;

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

}
