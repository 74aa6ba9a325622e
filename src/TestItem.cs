/*
 * A minimal item with an empty name and explanation and use time NONE. Use calls BaseUse and
 * starts a coroutine that keeps isUsing true until a click, MIX or MAGIC press.
 */
using UnityEngine;
using System.Collections;

public class TestItem : Item
{
    private bool isClick;
    private bool isUse;

    public override string itemName
    {
        get { return string.Empty; }
    }

    public override string itemKey
    {
        get { return "Test"; }
    }

    public override string explanation
    {
        get { return string.Empty; }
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
            if (isClick)
            {
                s += string.Empty;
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
        get { return USE.NONE; }
    }

    private IEnumerator UseItem()
    {
        isUse = true;
        isClick = false;
        // After the press the loop yields once more, so isUsing turns false on the following
        // frame.
        while (!isClick)
        {
            if (Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || Data.key.GetKeyDown(KeyData.KEY.MAGIC))
            {
                isClick = true;
            }
            yield return null;
        }
        isUse = false;
    }
}
