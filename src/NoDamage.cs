/*
 * An item, usable both before and after the turn's action, that sets Data.player.isNoDamage. Use
 * consumes it through BaseUse and starts a coroutine that sets the flag and keeps isUsing true
 * until a click or a MIX or MAGIC key press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoDamage : Item
{
    public override string itemName
    {
        get
        {
            return "イホロケン";
        }
    }
    public override string itemKey
    {
        get
        {
            return "NoDamage";
        }
    }

    public override string explanation
    {
        get
        {
            return "次に受けるダメージが0になります";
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
            message += "ダメージを受けなくなった";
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
            USE use = USE.BOTH;
            // While the flag is already set, the item is offered at no time, so uses cannot stack.
            if( Data.player.isNoDamage )
            {
                use = USE.NONE;
            }

            return use;
        }
    }

    private bool isUse = false;

    private IEnumerator UseItem()
    {
        isUse = true;
        Data.player.isNoDamage = true;

        // Waits frame by frame; the flag itself stays set after the wait ends.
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
