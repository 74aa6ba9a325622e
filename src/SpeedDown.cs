/*
 * An item used before the turn that raises Data.player.speed_rank by one. It measures the effect
 * by reading Data.puzzle.rotSpeedRank before and after. useExplanation picks its message from that
 * difference, and isUsing stays true until a click, MIX or MAGIC press.
 */
using UnityEngine;
using System.Collections;

public class SpeedDown : Item {

    private int speedRank;
    private bool isUse;

    public override string itemName
    {
        get { return "ニーブイ"; }
    }

    public override string itemKey
    {
        get { return "Slow"; }
    }

    public override string explanation
    {
        get { return "このターンの敵の動きが遅くなります"; }
    }

    public override bool isUsing
    {
        get { return isUse; }
    }

    public override string useExplanation
    {
        get
        {
            string s = baseMessage;
            if (speedRank == 0)
            {
                s += "敵はこれ以上遅くならなかった";
            }
            else
            {
                s += "敵の動きが遅くなった";
            }
            return s;
        }
    }

    public override void Use()
    {
        BaseUse();
        StartCoroutine(UseItem());
    }

    public override USE useTime
    {
        get { return USE.BEFORE; }
    }

    private IEnumerator UseItem()
    {
        isUse = true;
        // speedRank first holds the old rank and then the change. If the rank reads the same after
        // the increment, the change is 0 and the first message is shown.
        speedRank = Data.puzzle.rotSpeedRank;
        Data.player.speed_rank++;
        speedRank = Data.puzzle.rotSpeedRank - speedRank;
        while (true)
        {
            // Polled once per frame. The yield below keeps the coroutine from blocking the game.
            if (Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || Data.key.GetKeyDown(KeyData.KEY.MAGIC))
            {
                break;
            }
            yield return null;
        }
        isUse = false;
    }
}
